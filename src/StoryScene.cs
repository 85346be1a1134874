using UnityEngine;
using UnityEngine.UI;

public class StoryScene : MonoBehaviour
{

    public Image foreground; // THIS IS A .png IMAGE OVER THE ENTIRE SCREEN, SET ALPHA TO 1F AND FADE IN NEW PHOTO AS CLIPBOARD FLIPS PAGES
    // AND SET FOREGROUND ALPHA TO 0F

    public bool CycleImages; // DO WE HAVE MULTIPLE IMAGES OF THE CHARACTER WE WANT TO FLIP THROUGH?

    public Animator OpeningScenes; // The animator to cycle through images (IF USED)

    public Image displayPicture; // The sprite of who we will see on screen SHOULD BE THE ENTIRETY OF THAT PARTICULAR IMAGE

    public string[] textBoxes; // The array of all text we want to say

    /// <summary>
    /// textBoxes[0] is shown in Start, so counting begins at 1.
    /// </summary>
    private int counter = 1; // Start from the beginning or after the first sentence.

    private string[] animations = {"first","second","fourth"}; // These are the separate animations

    public Text displayText; // Text box we are going to display

    private bool endLore;

    // Use this for initialization
    void Start()
    {
        foreground.canvasRenderer.SetAlpha(1);
        displayText.text = textBoxes[0];
    }

    void Update()
    {
        if (Input.GetButtonDown("Submit"))
        {
            if (counter < textBoxes.Length)
            {
                displayText.text = textBoxes[counter];
                // Each new line makes the foreground opaque again so the new picture fades in.
                foreground.canvasRenderer.SetAlpha(1);
                if(CycleImages){
                    // Line counter plays animations[counter - 1]. With three names, CycleImages
                    // supports at most four text boxes.
                    OpeningScenes.Play(animations[counter - 1]);
                }
                counter++;
            }
            else
            {
                endLore = true;
            }
        }
        // The foreground fades 0.01 per frame, about 100 frames. After the last line it fades back
        // in, and Tutorial loads once alpha passes 0.99.
        if(foreground.canvasRenderer.GetAlpha()>0 && !endLore){
            foreground.canvasRenderer.SetAlpha(foreground.canvasRenderer.GetAlpha()-0.01f);
        }else{
            foreground.canvasRenderer.SetAlpha(foreground.canvasRenderer.GetAlpha() + 0.01f);
        }
        if(endLore && foreground.canvasRenderer.GetAlpha() > 0.99){
            Application.LoadLevel("Tutorial");
        }

    }
}
