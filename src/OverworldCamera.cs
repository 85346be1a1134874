using UnityEngine;
using UnityEngine.UI;

public class OverworldCamera : MonoBehaviour {

	public ParallaxBackground background;

    //Singleton Camera control for making sure that there is only one world camera can control it easily
    public static OverworldCamera current;
    const float ORTHO_SIZE = 230;

    Camera cam;

    //Speed of camera lerp
    public float lerpSpeed = 0.04f;
    float actualLerpSpeed = 0;
    bool delay = true;
    public float delayTime = 1;

    //Setting target position to pan camera to
    Vector3 SelectedTarget;

    float z;

    public Image[] islands;
    Vector3[] islandPos;

    void Awake()
    {
        // The first camera wins, and the static SetTarget always drives that one.
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogWarning("Attempted to instantiate a second cameracontrol");
        }
        background.Init(1280,transform);
        cam = GetComponent<Camera>();
    }


    void Start(){
        // The starting depth is kept so SetTarget never moves the camera along z.
        current.z = transform.position[2];

        islandPos = new Vector3[islands.Length];
        for (int i = 0; i < islands.Length; i++)
        {
            islandPos[i] = islands[i].rectTransform.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Panning waits delayTime seconds before it starts.
        if(delay){
            delayTime -= Time.deltaTime;
            if(delayTime <= 0){
                delay = false;
            }
        }else{
            // The pan speed ramps from 0 toward lerpSpeed so the first pan eases in. The step is
            // per frame, so the result depends on frame rate.
            actualLerpSpeed = Mathf.Lerp(actualLerpSpeed, lerpSpeed, 0.005f);
            transform.position = Vector3.Lerp(current.transform.position, current.SelectedTarget, actualLerpSpeed);
            cam.orthographicSize =Mathf.Lerp(cam.orthographicSize, ORTHO_SIZE,actualLerpSpeed);
        }
        /*Make islands parralax while Camera Shakes*/
        for (int i = 0; i < islands.Length; i++)
        {

            // Each island moves 7.5% of the camera's offset in the opposite direction from where
            // it started.
            float parra = -(0.075f);
            islands[i].rectTransform.position = Vector3.LerpUnclamped(islandPos[i], this.transform.position, parra);

            
        }
        
        background.Update2DBackground();
    }

    //This would set the target used for lerping
    public static void SetTarget(Vector3 position)
    {
        current.SelectedTarget = position;
        current.SelectedTarget[2] = current.z;

    }
}
