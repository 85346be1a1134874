/*
 * Provides Walk, which the campfire tests also use, and one test of the party dying: a dead hero's
 * clip end hands control to the next living hero, and the last death logs an analytics hit, fades
 * out and loads GameOver, from which Submit goes to town.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TitleScene;

public class DeathTests : StandIn
{
    /// <summary>Holds the move axis for that time.</summary>
    public static void Walk(float axis, float seconds)
    {
        // Releasing the axis afterward keeps the hero still on later frames.
        Host.SetAxis("Horizontal", axis);
        Host.Run(seconds);
        Host.SetAxis("Horizontal", 0);
    }

    [Fact]
    public void TheNextLivingHeroTakesOverAndTheLastDeathFadesToGameOverThenTown()
    {
        Level.Parts level = Load("Midgard1", () => Level.Build(Level.Foe<Enemy>("Goblin")));
        Host.RegisterScene("GameOver", () => Make<GameOver>("GameOver"));
        CharacterClass[] party = PartyManager.GetParty();
        // At 5 health the goblin's touch kills the first two heroes; the third is already dead.
        party[0].SetHealth(5);
        party[1].SetHealth(5);
        party[2].SetHealth(0);
        Walk(1, 1.5f); // into the goblin's touch
        Assert.Equal((true, "Death", false), (party[0].IsDead, Host.Playing(party[0].anim), party[0].GetComponent<BoxCollider2D>().enabled));

        party[0].EndDeath(); // the clip's last frame
        Assert.Same(party[1], PartyManager.GetCurrentChar()); // the Warrior lies dead already: the Elf comes
        Assert.True(party[1].gameObject.activeSelf && party[0].gameObject.activeSelf && !party[0].enabled);
        // The next hero takes over where the dead one fell.
        Assert.Equal(party[0].transform.position, party[1].transform.position);
        Host.Step();
        // One frame later, the HUD slot for the first hero shows 0.
        Assert.Equal(0f, level.Hud.charHUD[0].getHP());

        Walk(1, 1.5f); // past the goblin, and back once it can be hurt
        Host.Run(1);
        Walk(-1, 1.5f);
        Assert.True(party[1].IsDead);
        party[1].EndDeath();
        // The last death records an analytics hit with the level name.
        EventHitBuilder hit = (EventHitBuilder)Object.FindObjectOfType<GoogleAnalyticsV3>().hits.Last();
        Assert.Equal(("Death", "Midgard1"), (hit.action, hit.dimensions[1]));
        Host.Run(1);
        // One second after the death, input is blocked and the fade panel shows; one more second
        // loads GameOver and unblocks input.
        Assert.True(InputManager.blocked && level.Hud.fadePanel.gameObject.activeSelf);
        Host.Run(1);
        Assert.Equal("GameOver", Application.loadedLevelName);
        Assert.False(InputManager.blocked);

        Tap("Submit");
        Assert.True(Application.loadedLevelName == "Town" && PartyManager.current == null);
    }
}
