using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew: the scene that example/ loads, no saved settings, no reports
/// yet; and keeps what it prints.
/// </summary>
public abstract class Play : IDisposable {
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play() {
        File.Delete("PlayerPrefs.txt");
        Config.achievementProgress.Clear();
        Console.SetOut(output);
        Scene.load();
    }

    public void Dispose() {
        Console.SetOut(console);
    }

    // Taps a sprite where the screen shows it.
    protected static void press(string sprite) {
        Match m = Regex.Match(Scene.screen(), "^" + sprite + " at (\\d+) (\\d+)$", RegexOptions.Multiline);
        Assert.True(m.Success, sprite + " is not on the screen");
        Scene.tap(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
    }

    protected static Geos shape {
        get { return GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<Geos>(); }
    }

    protected static Recty[] bars {
        get { return GameObject.FindGameObjectsWithTag("recty").Select(r => r.GetComponent<Recty>()).ToArray(); }
    }

    // Plays as a player would: turns the shape left until it meets the bar that counts next.
    protected static void playUntil(Func<bool> done) {
        var seen = new System.Collections.Generic.List<Recty>();
        for (int frame = 0; !done(); frame++) {
            Assert.True(frame < 20000, "the round did not get there");
            seen.AddRange(bars.Where(r => !seen.Contains(r)));
            Recty bar = seen.Skip(Game.instance.connectedRecties).FirstOrDefault();
            if (bar != null && !meets(bar)) {
                Scene.tap(100, 480);
            } else {
                Scene.run(Scene.FRAME);
            }
        }
    }

    static bool meets(Recty bar) {
        float d = ((Scene.zAngle(bar.transform.rotation) - shape.angle) % 360 + 360) % 360;
        return d < 1 || d > 359 || (bar.type == ERectyType.HALF && Math.Abs(d - 180) < 1);
    }

    // Starts the program itself in a folder of its own, types the commands, and gives what it printed.
    protected static string program(string folder, string commands) {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll")) {
            WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true
        };
        using (Process p = Process.Start(start)) {
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            string text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
        }
    }
}
