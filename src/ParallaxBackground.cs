using UnityEngine;

//repeats the background layers based on the camera in an infinite loop
[System.Serializable]
public class ParallaxBackground
{    
    Transform camera;

    float sizeAcross;
    float sizeHeight;

    public BackgroundLayer[] backgroundLayers;

    // Use this for initialization
    public void Init (float size, Transform _camera) 
	{
        sizeAcross = size;
        // Vertical wrap height is fixed at 720 and not taken from the size argument.
        sizeHeight = 9 * 80;

        camera = _camera;
	}

    public void Update2DBackground()
    {
        for (int i = 0; i < backgroundLayers.Length; i++)
        {
            if (backgroundLayers[i].layer)
            {
                // Mathf.Repeat wraps the offset into 0 to sizeAcross, so the layer jumps back one
                // tile width and loops without end.
                float across = Mathf.Repeat(camera.position.x * backgroundLayers[i].scrollFactor, sizeAcross);
                float height = Mathf.Repeat(camera.position.y * -backgroundLayers[i].scrollFactor, sizeHeight);

                //the layer that is being changed
                GameObject layer = backgroundLayers[i].layer;
                
                //the original view space to change
                Vector3 pos = new Vector3(camera.position.x, 64+camera.position.y, layer.transform.position.z);

                //applies to the camera x
                layer.transform.position = pos + Vector3.left * across + Vector3.up * height;
            }
        }
    }

    public void Update1DBackground()
    {
        for (int i = 0; i < backgroundLayers.Length; i++)
        {
            if (backgroundLayers[i].layer)
            {               
                //the layer that is being changed
                GameObject layer = backgroundLayers[i].layer;

                //the original view space to change
                Vector3 pos = new Vector3(camera.position.x, 64 + camera.position.y * (1 - backgroundLayers[i].scrollFactor), layer.transform.position.z);

                //applies to the camera x
                float across = Mathf.Repeat(camera.position.x * backgroundLayers[i].scrollFactor, sizeAcross);
                
                layer.transform.position = pos + Vector3.left * across;
            }
        }
    }
}
