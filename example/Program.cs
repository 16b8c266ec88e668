/*
 * Drives the game headlessly from text commands: picks a data folder, resets the engine and loads
 * the scene SceneBuilder builds, then turns each input line into simulated input, a run of frames
 * or a printout. Only wait and back advance frames; hold and release only set the mouse button,
 * which stays down across later waits until released.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part and no more. Loads the scene from SceneBuilder, then reads one
/// command a line from standard input until quit, the end of input or Application.Quit:
/// wait SECONDS, hold, release, back, click play|options|close|music|start|leaderboard|ad, show, quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // GAME_DATA_DIR wins when it is set; otherwise a space-game folder under local application
        // data is used.
        string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "space-game");
        Engine.Reset(data);
        Engine.LoadScene(SceneBuilder.Build);

        string line;
        // quitRequested is tested before reading, so a quit raised during a command's frames ends
        // the loop without waiting for another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + string.Join(" ", words));
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes 0.5 parse the same under any locale; a missing or
                    // bad number prints the usage and runs no frames.
                    if (words.Length > 1 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds)) Wait(seconds);
                    else Console.WriteLine("usage: wait SECONDS");
                    break;
                case "hold": Input.SetMouseButton(0, true); break;
                case "release": Input.SetMouseButton(0, false); break;
                case "back":
                    // Escape is down for exactly one frame and then released, so the game sees a
                    // single press.
                    Input.SetKey(KeyCode.Escape, true);
                    Engine.RunFrame();
                    Input.SetKey(KeyCode.Escape, false);
                    break;
                case "click":
                    if (words.Length < 2 || !SceneBuilder.Click(words[1])) Console.WriteLine("no such button on the screen");
                    break;
                case "show": Show(); break;
                // Returns at once, so "application quit" is printed only when the game itself
                // asked to quit.
                case "quit": return;
                default: Console.WriteLine("commands: wait SECONDS, hold, release, back, click BUTTON, show, quit"); break;
            }
        }
        if (Application.quitRequested) Console.WriteLine("application quit");
    }

    /// <summary>Runs frames in real time, so the score clock, which reads the wall clock, counts true seconds.</summary>
    static void Wait(double seconds)
    {
        var clock = Stopwatch.StartNew();
        // The frame count is seconds divided by the step, rounded: with a 0.02 s step, wait 1.5
        // runs 75 frames, and zero or negative seconds run none.
        for (int frame = 1; frame <= Math.Round(seconds / Engine.Step) && !Application.quitRequested; frame++)
        {
            Engine.RunFrame();
            // Milliseconds by which the frames run so far lead the wall clock: frame 10 at a 0.02
            // s step is 200 ms, so after 150 ms elapsed it sleeps 50; when behind it does not
            // sleep and catches up.
            int ahead = (int)(frame * Engine.Step * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
    }

    static void Show()
    {
        Console.WriteLine("stage " + GameStatus.instance.gameStage + ", rocket stage " + GameControl.instance.rocketStage);
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string what = Describe(o);
            if (what != null) Console.WriteLine("  " + o.name + " " + (Vector2)o.transform.position + " " + what);
        }
    }

    static string Describe(GameObject o)
    {
        var text = o.GetComponent<Text>();
        if (text != null) return "\"" + text.text + "\"";
        var image = o.GetComponent<Image>();
        if (image != null) return "image " + image.sprite?.name + (image.color.a < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", image.color.a) : "");
        var sr = o.GetComponent<SpriteRenderer>();
        if (sr == null || !sr.enabled) return null;
        var offset = sr.sharedMaterial.GetTextureOffset("_MainTex");
        return "sprite " + sr.sprite?.name + (sr.color.a < 1 ? " (faded)" : "") + (offset.x != 0 ? " offset " + offset : "");
    }
}
