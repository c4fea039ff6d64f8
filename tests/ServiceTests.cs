using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The service jobs, played through the start's scene with the stand-ins in place of the services.</summary>
public class ServiceTests : GameTest
{
    [Fact]
    public void FinishedAdGivesTenSecondsOfBoostedTapsThenTheNextAdIsCachedLater()
    {
        Assert.Contains("ad +2 timer 1.00", Start());
        Do("ad");
        Assert.Contains("Ads: rewarded video shown", Output);
        // With the ad's boost running, a tap takes two, leaving 8 of level 0's 10.
        Assert.Contains("score 8", Do("tap"));
        Do("ad");
        // An ad asked for during the boost is not shown, so the output holds only one showing.
        Assert.Single(Output.Split("Ads: rewarded video shown")[1..]);

        // About 3.5 of the boost's 10 seconds have passed, so the timer reads near 1 - 3.5 / 10 =
        // 0.65.
        Assert.Contains("ad +2 timer 0.6", Do("wait 3.5"));
        Assert.Contains("ad hidden", Do("wait 7"));
        Assert.Contains("ad hidden", Do("wait 29"));
        // The ad stays hidden for more than half a minute after the boost ends and is offered
        // again within the next 90 seconds.
        Assert.Contains("ad +2", Do("wait 90"));
    }

    [Fact]
    public void RatedFromLevelSixOnGivesTheAdBoost()
    {
        Start(6, 1, 0f);
        Evolve();
        Assert.Contains("Rate dialog: Need a boost? / Rate us", Output);

        // Rating starts a +5 boost with a full timer, so the first tap after it leaves 55.
        Assert.Contains("ad +5 timer 1.00", Do("rate rated"));
        Assert.Contains("score 55", Do("tap"));
        Assert.Contains("GameAnalytics: design EVENT_RATE_US:RATED 1", Output);
        Assert.Contains("CATEGORY_OTHER EVENT_RATE_US: RATED", Output);
    }

    [Fact]
    public void RemindAndDeclinedChangeNothingInPlay()
    {
        Start(6, 2, 0f);
        string status = Evolve();
        // Remind leaves the status exactly as the evolution left it, and the next unboosted tap
        // takes only one, leaving 59.
        Assert.Equal(status, Do("rate remind"));
        Assert.Contains("score 59", Do("tap"));

        Evolve();
        status = Host.Status(scene);
        Assert.Equal(status, Do("rate declined"));
        Assert.Contains("EVENT_RATE_US:REMIND 1", Output);
        Assert.Contains("EVENT_RATE_US: DECLINED", Output);
        // After declined the dialog is closed, so a further answer is refused with this message.
        Assert.Equal("no rate dialog is open", Do("rate rated"));
    }

    [Fact]
    public void ShareSendsTheCharactersNameWithAScreenCapture()
    {
        Start();
        Assert.Equal("the Share button is not on the screen", Do("share"));
        Evolve();
        Do("share");
        // The image size is the stub screenshot's fixed 720 x 1280, and the name is that of the
        // character just reached.
        Assert.Contains("image 720x1280): I passed the level and discovered new species Squirmer", Output);
        Assert.Contains("GameAnalytics: design EVENT_SHARE 1", Output);
        Assert.Contains("CATEGORY_OTHER EVENT_SHARE 1", Output);
    }

    [Fact]
    public void EachCharacterShownUnlocksItsAchievement()
    {
        Start();
        Evolve();
        Do("achievements");
        // One evolution shows characters 0 and 1, so achievements 01 and 02 are unlocked, each id
        // one above the character number.
        Assert.Contains("Google Play: achievements unlocked: ACHIEVEMENT_ID_01, ACHIEVEMENT_ID_02", Output);
    }

    [Fact]
    public void AchievementsFollowTheCharacterNumberAndCanBeUnlockedById()
    {
        Start(6, 3);
        Assert.Contains("unlocked ACHIEVEMENT_ID_15", Output);
        Start(7, 3);
        Assert.DoesNotContain("ACHIEVEMENT_ID_16", Output);

        BGPlayServices.Instance.UnlockAchievementById("ACHIEVEMENT_ID_09");
        Assert.Contains("unlocked ACHIEVEMENT_ID_09", Output);
    }

    [Fact]
    public void BothTrackersReceiveTheLevelBoostAdAndTapEvents()
    {
        Start();
        Do("ad");
        Do("tap 3");
        Evolve();
        Do("pause");
        string[] expected =
        {
            "GameAnalytics: design EVENT_ADS_SHOW:0 1", "CATEGORY_BOOST EVENT_ADS_SHOW: LEVEL: 0",
            "GameAnalytics: design EVENT_BOOST_CLICK:0 1", "CATEGORY_BOOST EVENT_BOOST_CLICK: LEVEL: 0",
            "GameAnalytics: design EVENT_ADS_COMPLETE:0 1", "CATEGORY_BOOST EVENT_ADS_COMPLETE: LEVEL: 0",
            "GameAnalytics: progression Complete LEVEL: 0", "CATEGORY_PROGRESSION ACTION_END LEVEL: 0",
            "GameAnalytics: progression Start LEVEL: 1", "CATEGORY_PROGRESSION ACTION_START LEVEL: 1",
        };
        foreach (string line in expected) Assert.Contains(line, Output);
        // The tap count covers the three taps and those that UseUpScore spends during Evolve, so
        // only its range is checked.
        Assert.Matches("EVENT_TAP_COUNT: ([4-9]|1[0-9])\n", Output);
        Assert.Matches("EVENT_TAP_COUNT: DATA_RESULT:([4-9]|1[0-9])\n", Output);
    }

    [Fact]
    public void BothTrackersReceiveTheSelectedAnimalAndTheFinishedGame()
    {
        Start(5, 0, 0f);
        Evolve();
        Do("pick 3");
        Do("wait 2");
        Assert.Contains("GameAnalytics: design EVENT_SELECT_ANIMAL:Kitten 1", Output);
        Assert.Contains("CATEGORY_PROGRESSION EVENT_SELECT_ANIMAL Kitten", Output);

        Start(8, 3, 0f);
        Evolve();
        // Evolving from level 8 reaches the last level, and both trackers record a finished game
        // with a number.
        Assert.Matches("GameAnalytics: design EVENT_FINISH_GAME [0-9.]+\n", Output);
        Assert.Matches("CATEGORY_PROGRESSION EVENT_FINISH_GAME DATA_RESULT:[0-9.]+\n", Output);
    }

    [Fact]
    public void PauseAndQuitSaveProgressThatResumeAndANewStartGoOnFrom()
    {
        Start(2);
        Do("tap 3");
        Do("pause");
        // Three taps from level 2's full score of 20 leave 17, and pausing saves that score.
        Assert.Equal(17f, PlayerPrefs.GetFloat("PLAYER_PREFS_SCORE", -1f), 0);
        Assert.Contains("EVENT_TAP_COUNT: 3", Output);

        PlayerPrefs.SetFloat("PLAYER_PREFS_SCORE", 12f);
        // Resume reads the saved score again, so the 12 written while paused is what play goes on
        // from.
        Assert.StartsWith("level 2 #2 Finling | score 12", Do("resume"));
        Do("wait 2");
        Do("quit");
        Assert.Equal(2, PlayerPrefs.GetInt("PLAYER_PREFS_LEVEL", 0));
        Assert.Equal(2.33f, PlayerPrefs.GetFloat("PLAYER_PREFS_PLAYED_TIME", 0f), 2);
        Assert.Contains("PLAYER_PREFS_LEVEL\tint\t2", File.ReadAllText(PlayerPrefs.FilePath));

        scene = Host.Build();
        // A scene built again without Start goes on from the level and score saved at quit.
        Assert.StartsWith("level 2 #2 Finling | score 12", Do("wait 0.1"));

        // Quitting in the branch view before a pick: the new start plays level 6's own character.
        Start(5, 0, 0f);
        UseUpScore();
        Do("grey");
        Do("quit");
        scene = Host.Build();
        Assert.StartsWith("level 6 #6 Fawn | score 50 bar 0.00", Do("wait 0.1"));
    }
}
