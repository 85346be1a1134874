/*
 * Builds the Lore and Credits scenes by hand and plays them through input and time. Lore pages
 * through four text lines, one per Submit, with the foreground fading and the picture animator
 * moving on. Credits scroll, fade the goodbye and return to the Title either on their own or on
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TitleScene;

public class StoryTests : StandIn
{
    static StoryScene BuildLore()
    {
        StoryScene story = Make<StoryScene>("Story");
        story.foreground = Make<Image>("Foreground", story.transform);
        story.OpeningScenes = Make<Animator>("Pictures", story.transform);
        story.CycleImages = true;
        story.displayText = Make<Text>("Text", story.transform);
        story.textBoxes = new[] { "In the beginning", "the serpent woke", "and heroes gathered", "to sail north" };
        return story;
    }

    [Fact]
    public void SubmitPagesThroughTheLinesThenTheTutorialLoads()
    {
        StoryScene story = Load("Lore", BuildLore);
        Assert.Equal("In the beginning", story.displayText.text);
        Host.Run(2);
        Assert.True(story.foreground.canvasRenderer.GetAlpha() < 0.05f);
        Tap("Submit");
        Assert.Equal("the serpent woke", story.displayText.text);
        // Each Submit brings the foreground back to nearly opaque and moves the pictures to the
        // next animator state.
        Assert.True(story.foreground.canvasRenderer.GetAlpha() > 0.9f);
        Assert.Equal("first", Host.Playing(story.OpeningScenes));
        Tap("Submit");
        Assert.Equal(("and heroes gathered", "second"), (story.displayText.text, Host.Playing(story.OpeningScenes)));
        Tap("Submit");
        Assert.Equal(("to sail north", "fourth"), (story.displayText.text, Host.Playing(story.OpeningScenes)));
        Host.Run(2);
        // Submit on the last line starts the change of scene: the scene is still Lore at once and
        // becomes Tutorial 2 s later.
        Tap("Submit");
        Assert.Equal("Lore", Application.loadedLevelName);
        Host.Run(2);
        Assert.Equal("Tutorial", Application.loadedLevelName);
    }

    static CreditsManager BuildCredits()
    {
        CreditsManager credits = Make<CreditsManager>("Credits");
        credits.cred = Make<Text>("Names", credits.transform);
        credits.cred.rectTransform.localPosition = new Vector3(0, 100, 0);
        credits.goodbye = Make<Text>("Goodbye", credits.transform);
        credits.fadeSpeed = 0.05f;
        ContinueArrow arrow = Make<ContinueArrow>("Continue", credits.transform);
        arrow.arrow = arrow.gameObject.AddComponent<Image>();
        arrow.transform.position = new Vector3(0, 10, 0);
        arrow.speed = 4;
        IconFloat icon = Make<IconFloat>("Icon", credits.transform);
        icon.magnitude = 2;
        icon.speed = 3;
        return credits;
    }

    [Fact]
    public void CreditsScrollThenTheGoodbyeFadesInAndOutToTheTitle()
    {
        CreditsManager credits = Load("Credits", BuildCredits);
        Host.Run(100 / 60f);
        // The names rose from y 100 to 420, which is 320 units in 100/60 s.
        Assert.Equal(420, credits.cred.rectTransform.localPosition.y, 3);
        Assert.True(credits.goodbye.canvasRenderer.GetColor().a > 0.5f);
        // IconFloat's y follows magnitude 2 times the cosine of speed 3 times the time since load.
        Assert.Equal(2 * Mathf.Cos(3 * Time.timeSinceLevelLoad), Object.FindObjectOfType<IconFloat>().transform.position.y, 3);
        // The arrow started at y 10 with speed 4 and is expected between 5 and 9.9.
        Assert.InRange(Object.FindObjectOfType<ContinueArrow>().transform.position.y, 5f, 9.9f);
        Host.Run(1);
        Assert.Equal("Title", Application.loadedLevelName);

        Load("Credits", BuildCredits);
        // Start skips the scroll and goes to the Title at once.
        Tap("Start");
        Assert.Equal("Title", Application.loadedLevelName);
    }
}
