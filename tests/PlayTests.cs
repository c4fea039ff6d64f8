/*
 * Plays the game's main jobs in the scene that GameTest builds: tapping and its boost, evolving to
 * the next level, the branch pick at level six, the last level, and quitting with the back key.
 * Each test drives play with Host commands or pointer events. It then checks the status line, the
 * printed output, or the transforms and images in the scene against the game's own level and
 * character numbers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The play jobs, each played through the start's scene.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void StartShowsLevelZeroAtFullScoreWithTheAdBoostOnceAnAdIsReady()
    {
        Assert.StartsWith("level 0 #0 Blob | score 10 bar 0.00 | boost x1", Start());
        Assert.Contains("ad +2", Host.Status(scene));
        Assert.EndsWith("screen play", Host.Status(scene));
    }

    [Fact]
    public void TapLowersScoreDropsAFallingDnaPieceShakesAndFillsTheBoost()
    {
        Start();
        Host.PointerDown(scene.clickArea.gameObject);
        // While the pointer is down, the character is squeezed to 0.9 of its size; the wait below
        // lets it spring back to 1.
        Assert.Equal(0.9f, scene.view.characterParent.localScale.x, 3);

        string status = Do("wait 0.1");
        // One tap takes one from level 0's full score of 10, and the bar shows the share used up:
        // 1 of 10, or 0.10.
        Assert.Contains("score 9 bar 0.10", status);
        Assert.Contains("dna 1", status);
        Assert.Equal(1f, scene.view.characterParent.localScale.x, 3);
        Assert.True(scene.view.boostBar.fillAmount > 0.1f);
        // The piece dropped by the tap is still falling inside this height band a tenth of a
        // second later; a second after that it is gone.
        Assert.InRange(scene.dnaParent.GetChild(0).position.y, -3.5f, 2f);

        Assert.Contains("dna 0", Do("wait 1"));
    }

    [Fact]
    public void QuickTapsClimbToBoostTiersThatTakeExtraScoreAndFallBackWithoutTaps()
    {
        Start(8, 1);
        string status = Do("tap 20");
        Assert.Contains("boost x2", status);
        // Twenty plain taps from level 8's full 70 would leave 50, so a lower score shows that the
        // boost tiers took extra with each tap.
        Assert.True(float.Parse(scene.view.scoreText.text) < 70 - 20);

        Assert.Contains("boost x3", Do("tap 15"));
        Assert.Contains("boost x1", Do("wait 5"));
    }

    [Fact]
    public void UsedUpScoreEvolvesToTheNextLevelThroughTheEvolutionView()
    {
        Start();
        Assert.Contains("screen play + evolve overlay", UseUpScore());

        string status = Do("grey");
        Assert.Contains("screen evolution view | smoke animation_smoke_1_idle2", status);
        Assert.Contains("rows preview_00 / preview_01 / closed", Do("wait 1"));

        status = Do("wait 6");
        Assert.StartsWith("level 1 #1 Squirmer | score 15 bar 0.00", status);
        Assert.Contains("screen play | smoke", status);
        Assert.DoesNotContain("Rate dialog", Output);
    }

    [Fact]
    public void LevelSixOffersThreeBranchesAndTheFirstPickSetsThePath()
    {
        // A saved score of exactly 0 leaves the level one tap away from its evolve overlay.
        Start(5, 0, 0f);
        UseUpScore();
        Do("grey");
        string status = Do("wait 1");
        Assert.Contains("branch 123 / button elk,button shark,button cat", status);
        Assert.Contains("toast \"Choose your destiny\"", status);

        // The first pick, branch 2, fixes the path; picking branch 3 afterwards leaves the same
        // buttons, so the second pick is ignored.
        Assert.Contains("button elk,button preview_10,button cat", Do("pick 2"));
        Assert.Contains("button elk,button preview_10,button cat", Do("pick 3"));
        Assert.StartsWith("level 6 #10 Reef Shark | score 50", Do("wait 2"));

        Do("rate declined");
        UseUpScore();
        Do("grey");
        // After the pick only the chosen column stays open, with the next level's preview_11 below
        // preview_10.
        Assert.Contains("closed,preview_10,closed / closed,preview_11,closed", Do("wait 1"));
        Assert.StartsWith("level 7 #11 Hammerhead", Do("wait 6"));
    }

    [Fact]
    public void LastLevelShowsComingSoonRefillsTheScoreAndRestartsAtLevelZero()
    {
        string status = Start(9, 3, 0f);
        Assert.StartsWith("level 9 #17 Sabertooth", status);
        Assert.Contains("coming soon", status);

        status = Do("tap");
        Assert.Contains("score 80", status);
        Assert.DoesNotContain("evolve overlay", status);

        status = Do("restart");
        Assert.StartsWith("level 0 #0 Blob | score 10", status);
        Assert.DoesNotContain("coming soon", status);
    }

    [Fact]
    public void BackTwiceWithinTwoSecondsQuitsAndSaves()
    {
        Start();
        Do("tap");
        // The first back only shows the toast; after a three-second wait, past the two-second
        // window, the next back shows the toast again instead of quitting.
        Assert.Contains("toast \"Press once again to exit\"", Do("back"));
        Do("wait 3");
        Assert.Contains("toast \"Press once again to exit\"", Do("back"));
        Assert.False(Engine.HasQuit);

        Do("back");
        Assert.True(Engine.HasQuit);
        // Quitting saves the score left by the single tap, 10 - 1 = 9, to the prefs file.
        Assert.Contains("PLAYER_PREFS_SCORE\tfloat\t9", System.IO.File.ReadAllText(PlayerPrefs.FilePath));
    }

    [Fact]
    public void BranchButtonScalesItsPreviewWhilePressedAndFlashesOnClick()
    {
        Start(5, 0, 0f);
        UseUpScore();
        Do("grey");
        Do("wait 1");
        GameObject button = Host.BranchButtons(scene).First();
        Transform preview = button.transform.GetChild(2);

        Host.PointerDown(button);
        // 0.3 s is Math.Round(0.3 / (1/60)) = 18 frames of the engine loop.
        Engine.Seconds(0.3f);
        Assert.Equal(0.9f, preview.localScale.x, 3);
        Host.PointerUp(button);
        Engine.Seconds(0.3f);
        Assert.Equal(1f, preview.localScale.x, 3);

        Host.PointerClick(button);
        Image image = button.GetComponent<Image>();
        // A click turns the button to the flash colour at once; half a second later its green
        // channel has come back to that of 9FE136FF.
        Assert.Equal(BGColor.HexToColor("EF4E89FF"), image.color);
        Engine.Seconds(0.5f);
        Assert.Equal(BGColor.HexToColor("9FE136FF").g, image.color.g, 2);
    }
}
