using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of ../shared/GAME.md, through the scene and the game's own scripts.</summary>
public class JobTests : SceneTest
{
    static string Sprite(string name) => Find(name).GetComponent<Image>().sprite.name;
    static string Label(string name) => Find(name).GetComponent<Text>().text;

    [Fact]
    public void Launch_ShowsTheLogoThenTheTitle()
    {
        Run(0.1f);
        Assert.Equal(0, Stage);
        Assert.True(Find("LogoPanel").activeSelf);
        Assert.True(RunUntil(() => Stage == 1));
        Assert.True(Time.time >= 2f);
        Engine.RunFrame();
        Assert.False(Find("LogoPanel").activeSelf);
        Assert.True(Find("TitleBackground").activeSelf);
    }

    [Fact]
    public void Rope_GrowsToTheBobbingJanitorThenThePlayButtonShows()
    {
        Assert.True(RunUntil(() => Stage == 2));
        var rope = RopeScript.instance;
        Assert.True(rope.nodes.Count > 3);
        Assert.True(Vector2.Distance(rope.lastNode.transform.position, Janitor.transform.position) <= rope.nodeSpacing * GameData.scaleFactor);
        Assert.Equal(2, rope.ropeStage);
        Assert.True(Find("PlayButton").activeSelf);
        Assert.True(Math.Abs(Janitor.transform.position.y + 1f) > 0.05f);
    }

    [Fact]
    public void Play_FadesTheTitleAndCountsDownToTheLaunch()
    {
        Assert.True(RunUntil(() => Stage == 2));
        Assert.True(SceneBuilder.Click("play"));
        Assert.False(Find("PlayButton").activeSelf);
        Engine.RunFrame();
        Assert.Equal(3, Stage);
        Assert.True(RunUntil(() => Stage == 4));
        Assert.False(Find("TitleBackground").activeSelf);
        Engine.RunFrame();
        Assert.True(Find("LaunchText").activeSelf);
        Assert.True(RunUntil(() => Find("TwoText").activeSelf, 1.1f));
        Assert.True(RunUntil(() => Find("OneText").activeSelf, 1.1f));
        Assert.True(RunUntil(() => Stage == 5, 1.1f));
        Assert.False(Find("LaunchText").activeSelf);
    }

    [Fact]
    public void Rocket_GoesThroughItsStagesWithRocketSparksAndBooster()
    {
        Assert.True(RunUntil(() => Stage == 2));
        SceneBuilder.Click("play");
        var gc = GameControl.instance;
        gc.boosterWaitTime1 = gc.boosterWaitTime0 / 2;
        Assert.True(RunUntil(() => Stage == 5));
        Assert.Equal(-1, gc.rocketStage);
        Assert.True(RunUntil(() => gc.rocketStage == 0 && gc.rocket.activeSelf));
        Assert.True(gc.boosterSparks.activeSelf);
        Assert.True(RunUntil(() => gc.rocketStage == 1 && !gc.rocket.activeSelf));
        Run(gc.boosterWaitTime0 / 2);
        Assert.Equal(1, gc.rocketStage);
        Assert.True(RunUntil(() => gc.rocketStage == 2 && gc.rocket.activeSelf));
        Assert.True(gc.booster.activeSelf);
        Assert.False(gc.boosterSparks.activeSelf);
    }

    [Fact]
    public void Blast_FliesTheJanitorOutOnAStretchedRopeThenPlayStarts()
    {
        Assert.True(RunUntil(() => Stage == 2));
        SceneBuilder.Click("play");
        Assert.True(RunUntil(() => Stage == 6));
        var target = Janitor.GetBlastedScaledPosition();
        Assert.True(Vector2.Distance(Janitor.transform.position, target) <= 0.3f);
        var rope = RopeScript.instance;
        Assert.True(Vector2.Distance(rope.lastNode.transform.position, Janitor.transform.position) <= rope.nodeSpacing * GameData.scaleFactor);
        Engine.RunFrame();
        Assert.Equal(3, rope.ropeStage);
        Assert.True((DateTime.Now - GameControl.instance.startTime).TotalSeconds < 5);
        Assert.True(GameControl.instance.manageAdsScript.TimeLeftToShowAd() > 4f);
    }

    [Fact]
    public void Steering_HoldSinksAndReleaseRisesWithinTheBounds()
    {
        ToPlay();
        Input.SetMouseButton(0, true);
        Run(4f);
        float low = Janitor.transform.position.y;
        Assert.True(low <= Janitor.yMin + 0.1f && low >= Janitor.yMin - 0.1f);
        Input.SetMouseButton(0, false);
        Run(4f);
        var upper = Janitor.upperBoundary.transform;
        float yMax = upper.position.y - upper.localScale.y / 2f - Janitor.transform.localScale.y / 2f;
        Assert.InRange(Janitor.transform.position.y, yMax - 0.1f, yMax + 0.1f);
    }

    [Fact]
    public void Score_ShowsElapsedSecondsInThreeDigits()
    {
        ToPlay();
        GameControl.instance.startTime = DateTime.Now.AddSeconds(-123.5);
        Engine.RunFrame();
        Assert.True(Find("ScoreText").activeSelf);
        Assert.Equal(new[] { "digit 1", "digit 2", "digit 3" }, new[] { "ScoreDigit1", "ScoreDigit2", "ScoreDigit3" }.Select(Sprite));
    }

    [Fact]
    public void Asteroids_SpawnFromTheProfileMoveLeftAndLeaveTheScreen()
    {
        ToPlay(asteroids: true);
        var pool = ObjectPoolerScript.current;
        GameObject Active() => pool.smallAsteroids.Concat(pool.mediumAsteroids).Concat(pool.largeAsteroids).FirstOrDefault(a => a.activeSelf);
        Assert.True(RunUntil(() => Active() != null, 3f));
        var asteroid = Active();
        var config = ConfigurationDataScript.instance;
        Assert.InRange(asteroid.GetComponent<AsteroidControl>().speed, config.speedMinValueArray.Cast<float>().Min(), config.speedMaxValueArray.Cast<float>().Max());
        Assert.StartsWith("Asteroid Spawn Freq: ", Label("AsteroidFrequencyText"));
        float x = asteroid.transform.position.x;
        Engine.RunFrame();
        Assert.True(asteroid.transform.position.x < x);
        Assert.True(RunUntil(() => !asteroid.activeSelf || Janitor.JanitorState(), 10f));
    }

    [Fact]
    public void Shield_PickupCrossesInALaneAndShowsTheBubbleWhenTaken()
    {
        ToPlay();
        var shield = Find("Shield").transform;
        float startX = shield.position.x;
        Assert.True(RunUntil(() => shield.position.x < startX - 0.5f, 16f));
        Assert.InRange(shield.position.y, -GameControl.instance.screenHeight / 2, GameControl.instance.screenHeight / 2);
        Assert.True(Find("ShieldPickup").activeSelf);
        shield.position = Janitor.transform.position;
        Engine.RunFrame();
        Assert.True(Janitor.withShield);
        Assert.False(Find("ShieldPickup").activeSelf);
        Assert.True(Find("ShieldBubble").activeSelf);
    }

    [Fact]
    public void Death_EndsTheRunShipLeavesRopeBreaksAndScoreIsSubmitted()
    {
        ToPlay();
        Input.SetMouseButton(0, true);
        Run(1f);
        HitJanitor();
        Assert.True(Janitor.JanitorState());
        Assert.Equal(3, GameControl.instance.rocketStage);
        Assert.True(RunUntil(() => Stage == 7, 5f));
        Assert.True(GameControl.instance.ship.position.x > 14f);
        Assert.True(GameControl.instance.endGame);
        Assert.True(Find("StartButton").activeSelf);
        Assert.Contains("google play: score", output.ToString());
        Run(0.1f);
        Assert.Contains(RopeScript.instance.nodes, n => !n.activeSelf);
        Assert.DoesNotContain(Find("SpaceMen").GetComponent<SpaceManControl>().spaceManObject, w => w.activeSelf);
        float speed = Find("Starfields").GetComponent<Rigidbody2D>().velocity.x;
        Run(1f);
        Assert.True(Find("Starfields").GetComponent<Rigidbody2D>().velocity.x > speed);
    }

    [Fact]
    public void Restart_ReloadsKeepsGameStatusSkipsPlayAndShowsTheInterstitial()
    {
        ToPlay();
        Run(5.5f);
        HitJanitor();
        Assert.True(RunUntil(() => Stage == 7, 5f));
        var status = GameStatus.instance;
        Assert.True(SceneBuilder.Click("start"));
        Engine.RunFrame();
        Assert.Contains("ad: interstitial shown", output.ToString());
        Assert.Same(status, GameStatus.instance);
        Assert.True(status.isRestart);
        Assert.True(RunUntil(() => Stage == 3, 2f));
        Assert.True(SceneBuilder.Click("ad"));
        Assert.True(RunUntil(() => Stage == 5, 6f));
        Assert.False(Find("PlayButton").activeSelf);
    }

    [Fact]
    public void Options_OpenAndCloseAndPauseTheScoreAndTheRocket()
    {
        Assert.True(RunUntil(() => Stage == 2));
        SceneBuilder.Click("play");
        Assert.True(RunUntil(() => Stage == 5));
        GameControl.instance.ShowOptionPanel();
        Assert.False(Find("OptionButton").activeSelf);
        Run(2f);
        Assert.Equal(-1, GameControl.instance.rocketStage);
        Assert.True(SceneBuilder.Click("close"));
        Assert.True(Find("OptionButton").activeSelf);
        Assert.True(RunUntil(() => GameControl.instance.rocketStage == 0, 1f));
        Assert.True(RunUntil(() => Stage == 6));
        Run(1.1f);
        Input.SetMouseButton(0, true);
        Engine.RunFrame();
        GameControl.instance.ShowOptionPanel();
        GameControl.instance.startTime = DateTime.Now.AddSeconds(-42);
        float y = Janitor.transform.position.y;
        Run(1f);
        Assert.Equal("digit 0", Sprite("ScoreDigit3"));
        Assert.Equal(y, Janitor.transform.position.y, 2);
        GameControl.instance.HideOptionPanel();
        Engine.RunFrame();
        Assert.Equal("digit 2", Sprite("ScoreDigit3"));
    }

    [Fact]
    public void Music_ToggleFlipsTheSettingTheLabelAndTheMusic()
    {
        Assert.True(SceneBuilder.Click("options"));
        Engine.RunFrame();
        Assert.Equal("Music : On", Label("MusicText"));
        var music = GameStatus.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.True(SceneBuilder.Click("music"));
        Engine.RunFrame();
        Assert.Equal("Music : Off", Label("MusicText"));
        Assert.False(GameData.playBGaudio);
        Assert.False(music.isPlaying);
        SceneBuilder.Click("music");
        Engine.RunFrame();
        Assert.Equal("Music : On", Label("MusicText"));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void ClickSound_PlaysOnEachButtonOnlyWhileEffectsAreOn()
    {
        SceneBuilder.Click("options");
        Assert.Contains("sound: Click", output.ToString());
        GameData.SetPlayEffectAudio(false);
        output.GetStringBuilder().Clear();
        SceneBuilder.Click("close");
        Assert.DoesNotContain("sound: Click", output.ToString());
    }

    [Fact]
    public void Ads_BannerRaisesTheBoundRemovingAdsDropsItBackDismissesOnBack()
    {
        Engine.RunFrame();
        var lower = GameControl.instance.lowerbound;
        Assert.True(GameStatus.instance.showingAds);
        Assert.Equal("ShowingAds = True", Label("ShowingAdsText"));
        float raised = lower.localPosition.y;
        GameData.SetRemoveAds(true);
        Engine.RunFrame();
        Assert.False(GameStatus.instance.showingAds);
        Assert.Contains("ad: banner hidden", output.ToString());
        Assert.Equal(raised - GameControl.instance.bannerHeight * GameData.scaleFactor, lower.localPosition.y, 4);
        Heyzap.HZInterstitialAd.Show();
        Assert.True(GameStatus.instance.showingInterstitialAd);
        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFrame();
        Assert.False(GameStatus.instance.showingInterstitialAd);
        Assert.Contains("ad: interstitial closed", output.ToString());
        output.GetStringBuilder().Clear();
        Engine.RunFrame();
        Assert.DoesNotContain("ad: banner hidden", output.ToString());
    }

    [Fact]
    public void Back_Quits()
    {
        Engine.RunFrame();
        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFrame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void GooglePlay_ConnectsSubmitsAndShowsTheLeaderboardScore()
    {
        Assert.Contains("status bar: Player Connected", output.ToString());
        Assert.True(SceneBuilder.Click("leaderboard"));
        Engine.RunFrame();
        Assert.Contains("status bar: Loading Leader Boards Data...", output.ToString());
        Assert.Contains("status bar: leaderboard_best_distance  score  EMPTY", output.ToString());
        GameControl.instance.playServiceScript.submitScore(42);
        Assert.True(SceneBuilder.Click("leaderboard"));
        Assert.Contains("status bar: leaderboard_best_distance  score  42", output.ToString());
        Assert.Contains("popup: leaderboard_best_distance  score | 42", output.ToString());
    }

    [Fact]
    public void ScreenFit_ScalesTheBackgroundToTheCameraAndPlacesBoundsAndStarfields()
    {
        float scale = 10f / 1080 * 1920 / 16;
        Assert.Equal(scale, GameData.scaleFactor, 4);
        Assert.Equal((10 - 10 * scale) / 2, GameData.yOffset, 4);
        Assert.Equal(scale, Find("Background").transform.localScale.x, 4);
        Assert.Equal(5 + 0.1f * scale, Find("UpperBound").transform.position.y, 3);
        Assert.Equal(-5 - 0.1f * scale, Find("LowerBound").transform.position.y, 3);
        Assert.Equal(16f, Find("Starfield2").transform.localPosition.x, 4);
        Assert.Equal(16f, GameControl.instance.starfieldSpriteWidth, 4);
    }

    [Fact]
    public void Scrolling_StarfieldsLeapfrogAndTheTextureOffsetMoves()
    {
        var starfield1 = Find("Starfield1").transform;
        Assert.True(RunUntil(() => starfield1.localPosition.x > 16f, 15f));
        Assert.Equal(32f, starfield1.localPosition.x, 3);
        ToPlay();
        Run(0.5f);
        Assert.NotEqual(0f, Find("Background").GetComponent<SpriteRenderer>().sharedMaterial.GetTextureOffset("_MainTex").x);
    }

    [Fact]
    public void Walkers_LightAPairOfWindowsAndWalkAcross()
    {
        ToPlay();
        var walkers = Find("SpaceMen").GetComponent<SpaceManControl>();
        Assert.True(RunUntil(() => walkers.spaceManObject.Any(w => w.activeSelf), 5f));
        var lit = Enumerable.Range(0, 4).Where(i => Find("Window" + i).GetComponent<SpriteRenderer>().sprite.name == "window on").ToArray();
        Assert.True(lit.SequenceEqual(new[] { 0, 1 }) || lit.SequenceEqual(new[] { 2, 3 }));
        float x = walkers.transform.localPosition.x;
        Assert.True(RunUntil(() => walkers.transform.localPosition.x != x, 2f));
        Assert.True(RunUntil(() => !walkers.spaceManObject.Any(w => w.activeSelf), 8f));
    }

    [Fact]
    public void FrameRate_TheFpsLabelShowsWhatFpsScriptMeasures()
    {
        Run(0.1f);
        Assert.Equal(GameControl.instance.fpsScript.GetFPS().ToString(), Label("FPSText"));
        Assert.Equal(50f, float.Parse(Label("FPSText")), 2);
    }

    [Fact]
    public void Settings_PersistAcrossLaunches()
    {
        GameData.SetplayBGaudio(false);
        GameData.SetRemoveAds(true);
        GameData.SetNewScreen("options");
        Launch();
        Assert.False(GameData.playBGaudio);
        Assert.True(GameData.removeAds);
        Assert.Equal("options", GameData.newScreen);
        Assert.Equal(10f / 1080 * 1920 / 16, GameData.scaleFactor, 4);
    }

    [Fact]
    public void AsteroidLog_AppendsALineForEachNewAsteroidToAFileInTheDataFolder()
    {
        ToPlay(asteroids: true);
        string log = Path.Combine(data, "AsteroidControl.txt");
        Assert.True(RunUntil(() => File.Exists(log) && File.ReadAllLines(log).Length >= 2, 8f));
        Assert.All(File.ReadAllLines(log), line => Assert.Matches("^Asteroid(Small|Medium|Large)\\(Clone\\) speed ", line));
    }
}
