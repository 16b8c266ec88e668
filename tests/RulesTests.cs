/*
 * xUnit tests that check single game rules against a scene that SceneTest builds fresh for each
 * test and advances frame by frame through Engine. Each test pushes state directly (pool entries,
 * start time, positions, connection), runs frames, then asserts on fields, sprites or captured
 * console output. Many reach play through ToPlay, which leaves the asteroid spawner off so that
 * only HitJanitor's still asteroid can strike the janitor. Tests run one at a time because they
 * share static singletons such as GameControl.instance and ObjectPoolerScript.current.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RulesTests : SceneTest
{
    [Fact]
    public void GameData_GivesDefaultsForUnsetKeysAndReadsBackWhatIsSet()
    {
        // Resetting to an empty subfolder means no saved values exist, so every getter must fall
        // back to its default.
        Engine.Reset(Path.Combine(data, "fresh"));
        Assert.True(GameData.playBGaudio);
        Assert.True(GameData.playEffectAudio);
        Assert.False(GameData.removeAds);
        Assert.Equal(1f, GameData.scaleFactor);
        Assert.Equal(0f, GameData.yOffset);
        Assert.Equal("", GameData.lastScreen);
        GameData.SetPlayEffectAudio(false);
        GameData.SetScaleFactor(0.5f);
        GameData.SetyOffset(-1.25f);
        // Two screen changes in a row: after "title" then "play", the test expects "title" to be
        // moved into lastScreen and "play" to be the new screen.
        GameData.SetNewScreen("title");
        GameData.SetNewScreen("play");
        GameData.SetCurrentScreen("options");
        Assert.False(GameData.playEffectAudio);
        Assert.Equal(0.5f, GameData.scaleFactor);
        Assert.Equal(-1.25f, GameData.yOffset);
        Assert.Equal("title", GameData.lastScreen);
        Assert.Equal("play", GameData.newScreen);
        Assert.Equal("options", GameData.currentScreen);
    }

    [Fact]
    public void Pool_GrowsWhenAllAreOutAndGivesNoneWhenNotAllowedToGrow()
    {
        // One frame lets the pool fill its five small asteroids.
        Engine.RunFrame();
        var pool = ObjectPoolerScript.current;
        Assert.Equal(5, pool.smallAsteroids.Count);
        // With all five out, the next request must add a sixth, inactive one and return it.
        foreach (var a in pool.smallAsteroids) a.SetActive(true);
        var grown = pool.GetSmallAsteroid();
        Assert.False(grown.activeSelf);
        Assert.Equal(6, pool.smallAsteroids.Count);
        grown.SetActive(true);
        // With all six out and growth off, the pool gives null instead.
        pool.willGrow = false;
        Assert.Null(pool.GetSmallAsteroid());
        // Freeing entry 2 must make that same instance the one handed out.
        pool.smallAsteroids[2].SetActive(false);
        Assert.Same(pool.smallAsteroids[2], pool.GetSmallAsteroid());
    }

    [Fact]
    public void Score_ShowsTwoDigitsBelow100AndWrapsTheHundredsPast999()
    {
        ToPlay();
        string Digit(int i) => Find("ScoreDigit" + i).GetComponent<Image>().sprite.name;
        // A start 99.5 s ago gives a score of 99, which shows two digits with the first hidden.
        GameControl.instance.startTime = System.DateTime.Now.AddSeconds(-99.5);
        Engine.RunFrame();
        Assert.False(Find("ScoreDigit1").activeSelf);
        Assert.Equal(new[] { "digit 9", "digit 9" }, new[] { Digit(2), Digit(3) });
        // At 1234.5 s the score is 1234, and the digits read 2, 3, 4: the thousands are dropped.
        GameControl.instance.startTime = System.DateTime.Now.AddSeconds(-1234.5);
        Engine.RunFrame();
        Assert.Equal(new[] { "digit 2", "digit 3", "digit 4" }, new[] { Digit(1), Digit(2), Digit(3) });
    }

    [Fact]
    public void ShieldHit_CountsDownWhileFlashingThenTheShieldGoesAndTheNextComes()
    {
        ToPlay();
        var shield = Find("Shield").transform;
        // Taken while it crosses, so its wait for the next pass can't run out while it is held.
        Assert.True(RunUntil(() => shield.position.x < 10.4f, 16f));
        // Dropping the shield on the janitor picks it up on the next frame.
        shield.position = Janitor.transform.position;
        Engine.RunFrame();
        Run(2f);
        Assert.True(Janitor.withShield);
        HitJanitor();
        Assert.False(Janitor.JanitorState());
        var bubble = Find("ShieldBubble").GetComponent<SpriteRenderer>();
        var alphas = new HashSet<float>();
        // For 125 frames after the hit, the bubble alpha may only be 0 or 1, so it flashes while
        // the shield is still held.
        for (int i = 0; i < 125; i++) { Engine.RunFrame(); alphas.Add(bubble.color.a); }
        Assert.Equal(new HashSet<float> { 0f, 1f }, alphas);
        Assert.True(Janitor.withShield);
        // Within another 0.6 s the shield must be gone, with the bubble hidden and its alpha back
        // at 1.
        Assert.True(RunUntil(() => !Janitor.withShield, 0.6f));
        Assert.False(bubble.gameObject.activeSelf);
        Assert.Equal(1f, bubble.color.a);
        // The next pickup must show up and cross below x = 10 within 12 s.
        Assert.True(RunUntil(() => Find("ShieldPickup").activeSelf && shield.position.x < 10f, 12f));
    }

    [Fact]
    public void Interstitial_IsNotShownOnARestartBeforeTheAdTimerRanOut()
    {
        ToPlay();
        HitJanitor();
        Assert.True(RunUntil(() => Stage == 7, 5f));
        // The ad timer must still be running here, or the restart below could legitimately show
        // the ad.
        Assert.True(GameControl.instance.manageAdsScript.TimeLeftToShowAd() > 0);
        SceneBuilder.Click("start");
        Engine.RunFrame();
        Assert.DoesNotContain("interstitial shown", output.ToString());
        Assert.False(GameStatus.instance.showingInterstitialAd);
    }

    [Fact]
    public void Score_IsDroppedWhenThePlayerIsNotConnected()
    {
        // Disconnecting first makes submitScore skip both the log line and the leaderboard entry.
        GooglePlayConnection.Instance.Disconnect();
        GameControl.instance.playServiceScript.submitScore(42);
        Assert.DoesNotContain("google play: score", output.ToString());
        Assert.Null(GooglePlayManager.Instance.GetLeaderBoard(SceneBuilder.LeaderboardId).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL));
    }

    [Fact]
    public void Config_ReadsOneProfileFromTheShippedFileWhenReadFromFileIsSet()
    {
        // The flag is set right after the scene is built, inside the same load, so the config
        // comes from the file.
        Launch(() => Find("GameControl").GetComponent<ConfigurationDataScript>().readFromFile = true);
        var config = ConfigurationDataScript.instance;
        Assert.Equal(Path.Combine(Application.streamingAssetsPath, "AsteroidConfig.txt"), config.ConfigFilePath());
        Assert.Equal(1, config.asteroidProfileCount);
        Assert.Equal(3, config.numOfValues);
        Assert.Equal(1.5f, config.variationMinValueArray[0, 0]);
        Assert.Equal(0.4f, config.mediumAsteroidRatioArray[0, 2]);
        Assert.Equal(5f, config.shieldSpeedMaxValueArray[0, 2]);
    }
}
