/*
 * Drives the SoundManager through a change of scene and checks the volume, pitch and stereo pan it
 * gives each channel. AnalyticsTests checks that MyAnalytics turns party, death, level end and
 * purchase calls into Google Analytics hits only while data sharing is on. Both tests build their
 * scenes with the shared StandIn helpers.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TitleScene;

public class SoundTests : StandIn
{
    /// <summary>
    /// Finds the channels on the current SoundManager that are playing the given clip; the callers
    /// use Single() on the result to assert that exactly one channel plays it.
    /// </summary>
    static AudioSource[] Playing(AudioClip clip)
    {
        return SoundManager.current.GetComponents<AudioSource>().Where(s => s.isPlaying && s.clip == clip).ToArray();
    }

    [Fact]
    public void MusicCarriesIntoTheLevelAndEffectsTakeTurnsOnFourChannels()
    {
        AudioClip title = new AudioClip { name = "title" }, level = new AudioClip { name = "level" };
        Load("Title", () => { BuildManagers(); return 0; });
        SoundManager.PlayBGM(title);
        SoundManager.SetMasterVol(0.5f);
        SoundManager.SetSFXVol(0.8f);
        SoundManager.SetBGMVol(2);

        // The level holds its own SoundManager too: the first one keeps its music and channels.
        CameraControl cam = Load("Midgard1", () => OneHeroLevel.Build(new Vector3(1000, 352, 0)));
        // Five sources: one music channel and the four effect channels named in the test.
        Assert.Equal(5, SoundManager.current.GetComponents<AudioSource>().Length);
        Assert.Equal(0.5f, Playing(title).Single().volume);
        SoundManager.PlayBGM(level);
        Assert.Empty(Playing(title));
        Assert.True(Playing(level).Single().loop);

        AudioClip hit = new AudioClip(), jump = new AudioClip(), growl = new AudioClip(), far = new AudioClip(), left = new AudioClip(), step = new AudioClip();
        SoundManager.PlaySound(hit);
        AudioSource hitChannel = Playing(hit).Single();
        // The expected 0.4 is master 0.5 times effects 0.8.
        Assert.Equal(0.4f, hitChannel.volume, 4);
        SoundManager.PitchShiftSound(jump, 0.1f, 0.1f);
        Assert.Equal(1.1f, Playing(jump).Single().pitch, 4);
        Transform there = Make<Transform>("Growl");
        // At 640 right of the camera the pan is fully right, since 640 over 640 is 1.
        there.position = cam.transform.position + new Vector3(640, 0, 0);
        SoundManager.Play3DSound(growl, there);
        Assert.Equal((1f, 0.2f), (Playing(growl).Single().panStereo, Playing(growl).Single().volume)); // half volume at 640
        there.position += new Vector3(400, 0, 0);
        SoundManager.Play3DSound(far, there); // past 960: skipped, no channel taken
        Assert.Empty(Playing(far));
        // At -320 the pan is -0.5 (-320 over 640) and the volume stays at the full 0.4.
        there.position = cam.transform.position + new Vector3(-320, 0, 0);
        SoundManager.Play3DSound(left, there);
        Assert.Equal((-0.5f, 0.4f), (Playing(left).Single().panStereo, Playing(left).Single().volume));
        SoundManager.PlaySound(step); // a fifth sound cuts off the first
        // hit, jump, growl and left filled the four effect channels (far took none), so step lands
        // on the oldest one, hit's.
        Assert.Equal(step, hitChannel.clip);
    }
}

public class AnalyticsTests : StandIn
{
    [Fact]
    public void PartyDeathLevelEndAndPurchasesAreSentOnlyWhileAllowed()
    {
        Load("Midgard1", () => { BuildManagers(); return Make<PartyManager>("PartyManager"); });
        GoogleAnalyticsV3 ga = Object.FindObjectOfType<GoogleAnalyticsV3>();
        MyAnalytics.current.SetAnalytics(true);
        GameStatsManager.setParty(new[] { 3, 0, 1 });
        PartyManager.AddGold(40);
        PartyManager.AddFood();
        PartyManager.AddTiles();
        town.Buyable sword = new town.Buyable { Upgradetext = "Sword", Index = 1, UpgradeCost = new[] { 100, 250 } };

        // Each send returns true when a hit was queued; the hits land in ga.hits in call order, 0
        // to 3.
        Assert.True(MyAnalytics.SendParty(2));
        Assert.True(MyAnalytics.SendDeath());
        Assert.True(MyAnalytics.SendEndLevel());
        Assert.True(MyAnalytics.BuyUpgrade(sword));
        EventHitBuilder party = (EventHitBuilder)ga.hits[0], death = (EventHitBuilder)ga.hits[1], end = (EventHitBuilder)ga.hits[2];
        Assert.Equal(("Load", "Midgard1", "124"), (party.category, party.action, party.metrics[4]));
        Assert.Equal(new[] { 3, 0, 1 }, GameStatsManager.getPartyIndex()); // the chosen order stays
        // The 40 matches the gold added above.
        Assert.Equal(("End", "Death", "Midgard1", "40", "1"), (death.category, death.action, death.dimensions[1], death.metrics[1], death.metrics[2]));
        // Runes have a metric of their own, apart from the party's.
        Assert.Equal("1", death.metrics[5]);
        Assert.Equal("Complete", end.action);
        TransactionHitBuilder buy = (TransactionHitBuilder)ga.hits[3];
        // The transaction ID joins Upgradetext and Index, and 250 is UpgradeCost at Index 1.
        Assert.Equal(("Sword1", "Blacksmith", 250.0), (buy.transactionID, buy.affiliation, buy.revenue));

        MyAnalytics.current.SetAnalytics(false); // the Title's data sharing toggle
        Assert.Equal(0, PlayerPrefs.GetInt("AllowData"));
        Assert.False(ga.enabled);
        Assert.False(MyAnalytics.SendParty(2) || MyAnalytics.SendDeath() || MyAnalytics.SendEndLevel() || MyAnalytics.BuyUpgrade(sword));
        // Still four hits: the sends made while disabled added none.
        Assert.Equal(4, ga.hits.Count);
        // The static flag outlives this test, so it is set back before the next test runs.
        MyAnalytics.allowAnalytics = true; // as a fresh start has it
    }
}
