/*
 * Drives whole Scenes through Run as a player would and checks the managers' values, the UI text
 * fields and the console lines the stubs write for sounds, ads and opened links. Each test starts
 * with no prefs file and with console output captured, then builds its own Scene, which clears the
 * previous test's objects. Tests run in sequence because the object list, the managers reached
 * through Managers, EventSystem.current, the console and the prefs file are shared by all.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    StringWriter output = new StringWriter();

    public GameTests()
    {
        // File.Delete does nothing when the file is missing, so every test begins from the
        // defaults the first Scene writes.
        File.Delete(PlayerPrefs.path);
        Console.SetOut(output);
    }

    static string Label(Scene scene, int tile)
    {
        return scene.tiles[tile - 1].GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// Leaves tile 1 the only tile not cleared, holding the current number, and taps it.
    /// </summary>
    static void Win(Scene scene)
    {
        // A fresh all-zero array replaces the tiles and tile 1 gets the current number, so tapping
        // it leaves |v - v| = 0: current 6 gives tiles 6, 0, …, 0 and then all 0.
        scene.game.buttonValues = new int[8];
        scene.game.buttonValues[0] = scene.game.values[0];
        Assert.Null(scene.Run("tap 1"));
    }

    [Fact]
    public void FirstStartWritesTheDefaultsAndTheNextStartLoadsTheSettings()
    {
        Scene scene = new Scene();

        Assert.True(PlayerPrefs.HasKey("save"));
        Assert.Equal("MENU  level 1  Normal Mode  top 20  sound on", scene.Show());
        scene.Run("mode");
        scene.Run("top");
        scene.Run("sound");
        // Quit gives OnApplicationQuit to every script before the second Scene reads the prefs
        // file again.
        scene.Quit();
        Scene reloaded = new Scene();
        Assert.Equal("MENU  level 1  Easy Mode  top 15  sound muted", reloaded.Show());
        Assert.True(reloaded.game.sound1.mute && reloaded.game.sound6.mute);
    }

    [Fact]
    public void MenuSwitchesCycleWithTheirLabels()
    {
        Scene scene = new Scene();

        scene.Run("mode");
        Assert.Contains("Easy Mode", scene.Show());
        scene.Run("mode");
        Assert.Contains("Normal Mode", scene.Show());
        // The top setting goes 20, 15, 10 and back to 20.
        foreach (string top in new[] { "15", "10", "20" })
        {
            scene.Run("top");
            Assert.Contains("top " + top, scene.Show());
        }
        scene.Run("sound");
        Assert.True(scene.game.sound1.mute && scene.game.sound6.mute);
        Assert.Contains("sound muted", scene.Show());
        scene.Run("sound");
        Assert.False(scene.game.sound1.mute || scene.game.sound6.mute);
        Assert.Contains("sound on", scene.Show());
    }

    [Fact]
    public void MusicMutesTheBackgroundSoundAndRateOpensTheStorePage()
    {
        Scene scene = new Scene();

        scene.Run("music");
        Assert.True(scene.game.backgroundSound.mute);
        Assert.False(scene.game.isBackgroundSoundOn);
        scene.Run("music");
        Assert.False(scene.game.backgroundSound.mute);
        Assert.True(scene.game.isBackgroundSoundOn);
        scene.Run("rate");
        Assert.Contains("open: market://details?id=" + Application.identifier, output.ToString());
    }

    [Fact]
    public void PlayDealsEightTilesAndTheLevelsMoves()
    {
        Scene scene = new Scene();
        // Top 15 is chosen so every dealt tile must fall in 1 to 14 and the highest text reads 14.
        scene.Run("top");
        scene.Run("play");

        Assert.Equal("game", scene.Screen());
        for (int tile = 1; tile <= 8; tile++)
        {
            Assert.InRange(scene.game.buttonValues[tile - 1], 1, 14);
            Assert.Equal("" + scene.game.buttonValues[tile - 1], Label(scene, tile));
        }
        // Level 1 gives 120 moves, and remaining starts equal to them.
        Assert.Equal("120", scene.inGameUI.iterationText.text);
        Assert.Equal("120", scene.inGameUI.remainingText.text);
        Assert.Equal("" + scene.game.values[0], scene.inGameUI.currentValueText.text);
        Assert.Equal("" + scene.game.values[1], scene.inGameUI.nextValueText.text);
        Assert.Equal("14", scene.inGameUI.highestNumberText.text);
        Assert.Equal("" + scene.game.buttonValues.Min(), scene.inGameUI.lowestNumberText.text);
        // A tile past 8 and a word from another screen both give hints, and remaining still at 120
        // shows neither used a move.
        Assert.NotNull(scene.Run("tap 9"));
        Assert.NotNull(scene.Run("next"));
        Assert.Equal(120, scene.game.remaining);
    }

    [Fact]
    public void TapTakesTheCurrentNumberOffTheTileAndBlocksItUntilAnotherIsTapped()
    {
        Scene scene = new Scene();
        scene.Run("play");
        int tile = scene.game.buttonValues[2];
        int current = scene.game.values[0];
        int next = scene.game.values[1];

        // Example: tile 9 and current 4 leave 5 on tile 3; the next number moves up to current and
        // one move is used.
        scene.Run("tap 3");
        Assert.Equal(Math.Abs(tile - current), scene.game.buttonValues[2]);
        Assert.Equal("" + scene.game.buttonValues[2], Label(scene, 3));
        Assert.Equal("119", scene.inGameUI.remainingText.text);
        Assert.Equal("" + next, scene.inGameUI.currentValueText.text);
        // The tile just tapped is blocked, so a second tap is refused and remaining stays 119.
        Assert.NotNull(scene.Run("tap 3"));
        Assert.Equal(119, scene.game.remaining);

        // Tile 4 gets the current number so its tap leaves 0, which shows the Zero marker (child
        // 1), and tile 3 is free again.
        scene.game.buttonValues[3] = scene.game.values[0];
        scene.Run("tap 4");
        Assert.True(scene.game.buttons[2].interactable);
        Assert.False(scene.game.buttons[3].interactable);
        Assert.Equal("0", Label(scene, 4));
        Assert.True(scene.tiles[3].transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void WinningLevelsUpAndTheNextRoundHasTheNewLevelsMoves()
    {
        Scene scene = new Scene();
        scene.Run("play");

        Win(scene);
        Assert.Equal("success", scene.Screen());
        // The level is raised on the win itself, before next is typed.
        Assert.Equal(2, Managers.Level.level);
        scene.Run("next");
        Assert.Equal("game", scene.Screen());
        Assert.Equal("2", scene.inGameUI.levelText.text);
        Assert.Equal(100, scene.game.remaining);
    }

    [Fact]
    public void WinningTheLastLevelPlaysItAgain()
    {
        Scene scene = new Scene();
        // Set after construction but before play, so the round is dealt as level 10.
        Managers.Level.level = 10;
        scene.Run("play");

        Win(scene);
        Assert.Equal(10, Managers.Level.level);
        scene.Run("next");
        Assert.Equal(10, scene.game.remaining);
    }

    [Fact]
    public void LosingShowsAFreshInterstitialAndRetryStartsTheRoundAgain()
    {
        Scene scene = new Scene();
        scene.Run("play");
        // One move left, so the next tap ends the round.
        scene.game.remaining = 1;
        int[] tiles = (int[])scene.game.buttonValues.Clone();

        scene.Run("tap 1");
        Assert.Equal("fail", scene.Screen());
        // The losing tap leaves every tile as it was.
        Assert.Equal(tiles, scene.game.buttonValues);
        Assert.Contains("ad shown: InterstitialAd ca-app-pub-3940256099942544/1033173712", output.ToString());
        // The stub's Show uses the ad up, so IsLoaded being true means a new one was loaded after
        // it closed.
        Assert.True(Managers.Ad.interstitial.IsLoaded());
        scene.Run("retry");
        Assert.Equal("game", scene.Screen());
        Assert.Equal(120, scene.game.remaining);
    }

    [Fact]
    public void ShuffleAndRefreshWorkOnceARoundUntilTheRewardedAdGivesThemBack()
    {
        Scene scene = new Scene();
        scene.Run("play");
        // A zero tile shows that refresh leaves it alone while redealing the others in 1 to 19
        // under the default top of 20.
        scene.game.buttonValues[4] = 0;

        scene.Run("refresh");
        Assert.Equal(0, scene.game.buttonValues[4]);
        Assert.All(scene.game.buttonValues.Where((value, i) => i != 4), value => Assert.InRange(value, 1, 19));
        int[] tiles = (int[])scene.game.buttonValues.Clone();
        // A second refresh in the same round changes nothing.
        scene.Run("refresh");
        Assert.Equal(tiles, scene.game.buttonValues);

        int next = scene.game.values[1];
        scene.Run("shuffle");
        Assert.Equal(next, scene.game.values[0]);
        Assert.DoesNotContain("RewardedAd", output.ToString());
        GoogleMobileAds.Api.RewardedAd loaded = Managers.Ad.rewardedAd;
        // With an ad that never loaded, shuffle gives nothing back and both used flags stay set.
        Managers.Ad.rewardedAd = new GoogleMobileAds.Api.RewardedAd("not loaded");
        scene.Run("shuffle");
        Assert.True(scene.game.isShuffled && scene.game.isRefreshed);
        Managers.Ad.rewardedAd = loaded;
        // With the loaded ad, shuffle shows it; the stub grants an amount of 1 and a new ad is
        // loaded at once.
        scene.Run("shuffle");
        Assert.Contains("ad shown: RewardedAd ca-app-pub-3940256099942544/5224354917", output.ToString());
        Assert.True(Managers.Ad.isRewarded);
        Assert.Equal(1, Managers.Ad.rewardAmount);
        Assert.True(Managers.Ad.rewardedAd.IsLoaded());
        next = scene.game.values[1];
        scene.Run("shuffle");
        Assert.Equal(next, scene.game.values[0]);
    }

    [Fact]
    public void ResumeReturnsToTheRoundLeftAndResetGoesBackToLevelOne()
    {
        Scene scene = new Scene();
        scene.Run("play");
        Win(scene);
        scene.Run("next");
        scene.Run("tap 2");
        int[] tiles = (int[])scene.game.buttonValues.Clone();

        scene.Run("menu");
        Assert.Contains("level 2", scene.Show());
        scene.Run("resume");
        Assert.Equal(tiles, scene.game.buttonValues);
        // Level 2's 100 moves less the one tap.
        Assert.Equal("99", scene.inGameUI.remainingText.text);
        scene.Run("menu");
        scene.Run("reset");
        Assert.Contains("level 1", scene.Show());
    }

    [Fact]
    public void ZeroTilesAreLeftOutOfTheSmallestAndCountInTheLargest()
    {
        Scene scene = new Scene();
        scene.Run("mode");
        scene.Run("play");

        // Zeros are skipped by the smallest search (3 from 7, 3, 9, 5, 4), while the largest comes
        // out one above the biggest value (9 gives 10).
        scene.game.buttonValues = new[] { 0, 7, 3, 0, 9, 5, 0, 4 };
        Assert.Equal(3, scene.game.FindSmallestNumber());
        Assert.Equal(10, scene.game.FindLargestNumber());
        scene.inGameUI.UpdateHighToLowText();
        Assert.Equal("9", scene.inGameUI.highestNumberText.text);
        Assert.Equal("1", scene.inGameUI.lowestNumberText.text);
        // With every tile zero the two give 20 and 1.
        scene.game.buttonValues = new int[8];
        Assert.Equal(20, scene.game.FindSmallestNumber());
        Assert.Equal(1, scene.game.FindLargestNumber());
    }

    [Fact]
    public void ALevelBelowOneIsClampedOnLoad()
    {
        // Only level and top are set; the other SaveState fields keep their defaults, which load
        // as sound muted.
        PlayerPrefs.SetString("save", new SaveState { level = -3, highestNumber = 10 }.Serialize());
        Scene scene = new Scene();

        Assert.Equal(1, Managers.Level.level);
        Assert.Equal(1, scene.game.currentLevel);
        Assert.Equal("MENU  level 1  Normal Mode  top 10  sound muted", scene.Show());
    }
}
