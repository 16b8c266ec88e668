using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scene through the example's SceneBuilder in a fresh data folder and runs frames
/// without waiting. Standard output (sounds, popups, status bar) is captured; Debug.Log is dropped.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

    protected SceneTest()
    {
        Console.SetOut(output);
        Console.SetError(TextWriter.Null);
        Launch();
    }

    protected void Launch(Action afterBuild = null)
    {
        Engine.Reset(data);
        Engine.LoadScene(() => { SceneBuilder.Build(); afterBuild?.Invoke(); });
    }

    public void Dispose()
    {
        Engine.Reset(data);
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    protected static int Stage => GameStatus.instance.gameStage;
    protected static GameObject Find(string name) => SceneBuilder.Find(name);
    protected static JanitorControl Janitor => JanitorControl.instance;

    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += Engine.Step) Engine.RunFrame();
    }

    protected static bool RunUntil(Func<bool> done, float maxSeconds = 20)
    {
        for (float t = 0; !done() && t < maxSeconds; t += Engine.Step) Engine.RunFrame();
        return done();
    }

    /// <summary>
    /// Plays to stage 6 and on for a second; the asteroid spawner is switched off unless asked for.
    /// </summary>
    protected static void ToPlay(bool asteroids = false)
    {
        Assert.True(RunUntil(() => Stage == 2));
        Assert.True(SceneBuilder.Click("play"));
        Assert.True(RunUntil(() => Stage == 6));
        Find("AsteroidSpawner").SetActive(asteroids);
        Run(1.1f);
    }

    /// <summary>Puts a still asteroid from the pool on the janitor.</summary>
    protected static GameObject HitJanitor()
    {
        var asteroid = ObjectPoolerScript.current.GetLargeAsteroid();
        asteroid.transform.position = Janitor.transform.position;
        asteroid.GetComponent<AsteroidControl>().speed = 0;
        asteroid.SetActive(true);
        Engine.RunFrame();
        return asteroid;
    }
}
