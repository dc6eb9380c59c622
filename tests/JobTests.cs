/*
 * Plays each job of the game through the loaded scene. Taps, frames and button presses go through
 * the Play base class, and the tests read the printed screen, the console output and the static
 * Config and Game state. The base constructor deletes the saved settings and loads a fresh scene
 * before each test, so some tests set Config fields first to start from another state. Two tests
 * instead run the built program in a folder of their own and read what it prints for the typed
 * commands.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/DESIGN.md, played through the scene as the program runs it.
/// </summary>
public class JobTests : Play {
    [Fact]
    public void TheProgramOpensOnTheMainMenu() {
        // A new temporary folder holds no PlayerPrefs.txt, so the program starts with default
        // settings, and the screen command prints each sprite with its position.
        string screen = program(Directory.CreateTempSubdirectory().FullName, "screen\n");

        Assert.Contains("play at 320 640", screen);
        Assert.Contains("shape-4 at", screen);
        Assert.Contains("music-on at", screen);
        Assert.Contains("remove-ads at", screen);
    }

    [Fact]
    public void ARoundTurnsTheShapeAndScoresAMatchingBar() {
        press("play");
        Scene.run(5f);
        // After five seconds the first round shows its tutorial, and a tap at the centre closes
        // it, as the tutorial test checks.
        Scene.tap(320, 480);
        Recty first = bars[0];
        while (!output.ToString().Contains("sound: hit")) Scene.run(Scene.FRAME);

        string screen = Scene.screen();
        Assert.Contains("music plays: background-loop", output.ToString());
        Assert.NotEqual("background 0.12", screen.Substring(0, 15));
        // The three numbers at the top of the screen are checked at their exact pixel positions
        // once the first bar has been hit.
        Assert.Contains("number 4 at 320 935", screen);
        Assert.Contains("number 1 at 76 921", screen);
        Assert.Contains("number 5 at 564 921", screen);

        // A tap on the left half turns the square one step to 90 degrees, and a tap on the right
        // half turns it back to 0; 0.2 s is enough for each turn to finish.
        Scene.tap(100, 480);
        Scene.run(0.2f);
        Assert.Contains("shape 4 corners at 90", Scene.screen());
        Scene.tap(540, 480);
        Scene.run(0.2f);
        Assert.Contains("shape 4 corners at 0", Scene.screen());
        Scene.run(0.6f);
        // A destroyed object compares equal to null, so this checks that the first bar is gone 0.6
        // s later.
        Assert.True(first == null);
    }

    [Fact]
    public void AMissEndsTheRoundWithTheScore() {
        press("play");
        Scene.run(3.5f);
        Scene.tap(100, 480);
        Scene.run(1.5f);
        Scene.tap(320, 480);
        Scene.run(3f);

        string screen = Scene.screen(), said = output.ToString();
        Assert.Contains("music stops\nsound: gameover", said);
        Assert.StartsWith("background 0.39 0.00 0.00", screen);
        Assert.Contains("score at", screen);
        // The end panel shows the score, the second value and the best from top to bottom, at 600,
        // 500 and 400, as the finishGame rule test also shows.
        Assert.Contains("number 5 at 320 600\nnumber 1 at 320 500\nnumber 5 at 320 400", screen);
        Assert.Equal(5, Config.highScore);
        Assert.Contains("social: score 5 to LEADERBOARD_ID_4", said);

        // A new round from the end panel hides the score and creates a new Game.
        press("play");
        Scene.run(1f);
        Assert.DoesNotContain("score at", Scene.screen());
        Assert.NotNull(Game.instance);
    }

    [Theory]
    [InlineData(4)]
    [InlineData(6)]
    [InlineData(8)]
    public void EveryFifthMatchRaisesTheLevelAndLevelSixUnlocksTheNextShape(int corners) {
        Config.initialCorners = corners;
        Config.tutorialStep = 1;
        press("play");
        Scene.run(1f);
        var points = new System.Collections.Generic.List<int>();
        var levels = new System.Collections.Generic.List<int>();
        // Picks the points counter by its object name among all numeric labels.
        NumericLabel label = UnityEngine.Object.FindObjectsOfType<NumericLabel>().First(l => l.gameObject.name == "Points");
        // Each time the count of connected bars grows, the counter and the level are recorded
        // once, so the lists have one entry for each match until level 6.
        playUntil(() => {
            if (Game.instance.connectedRecties > points.Count) {
                points.Add(label.value);
                levels.Add(Game.instance.level);
            }
            return Game.instance.level == 6;
        });

        // The counter runs down 4, 3, 2, 1 and shows 5 again on the fifth match, which already
        // belongs to level 2; five matches a level over levels 1 to 5 gives the 25 matches.
        Assert.Equal(new[] { 4, 3, 2, 1, 5, 4, 3, 2, 1, 5 }, points.Take(10));
        Assert.Equal(new[] { 1, 1, 1, 1, 2, 2, 2, 2, 2, 3 }, levels.Take(10));
        Assert.Equal(25, points.Count);
        string said = output.ToString();
        Assert.Contains("ACHIEVEMENT_ID_NO_ROOKIE_ANYMORE", said);
        Assert.Contains("ACHIEVEMENT_ID_" + corners + "_LEVEL_3", said);
        Assert.Contains("ACHIEVEMENT_ID_" + corners + "_LEVEL_6", said);
        // The square unlocks the hexagon, the hexagon unlocks the octagon, and the octagon unlocks
        // nothing.
        Assert.Equal(corners == 4, Config.hexagonUnlocked);
        Assert.Equal(corners == 6, Config.octagonUnlocked);
    }

    [Fact]
    public void TheTutorialFreezesTheFirstRoundOnceAndATapClosesIt() {
        press("play");
        Scene.run(5f);
        Assert.Contains("tutorial at", Scene.screen());
        // While the tutorial shows, every bar is full, has colour 0 and is not turned.
        Assert.All(bars, r => Assert.True(r.type == ERectyType.FULL && r.colorIndex == 0 && Scene.zAngle(r.transform.rotation) == 0));
        float[] scales = bars.Select(r => r.transform.localScale.x).ToArray();
        // The bar scales stay the same over a second, which shows that the round is frozen.
        Scene.run(1f);
        Assert.Equal(scales, bars.Select(r => r.transform.localScale.x));

        Scene.tap(320, 480);
        Scene.run(0.5f);
        Assert.DoesNotContain("tutorial at", Scene.screen());
        // The tap that closes the tutorial does not turn the shape.
        Assert.Equal(0f, shape.angle);

        // Reloading the scene keeps the saved settings, so the second round does not show the
        // tutorial again.
        Scene.load();
        press("play");
        Scene.run(6f);
        Assert.DoesNotContain("tutorial at", Scene.screen());
    }

    [Fact]
    public void TheBadgeOrTheBackgroundPausesAndResumeGoesOn() {
        press("play");
        Scene.run(5f);
        Scene.tap(320, 480);
        press("ui_level");
        // The level badge pauses the round, so the seconds counter stays the same for two seconds
        // and then counts one more second after resume.
        int seconds = Game.instance.seconds;
        Scene.run(2f);
        Assert.Equal(seconds, Game.instance.seconds);
        press("resume");
        Scene.run(1f);
        Assert.Equal(seconds + 1, Game.instance.seconds);
        Assert.DoesNotContain("resume at", Scene.screen());

        // Going to the background pauses too; from there the menu restores a time scale of 1 and
        // destroys the game and the shape.
        Scene.pause();
        Scene.run(Scene.FRAME);
        press("menu");
        Assert.Contains("play at", Scene.screen());
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Game.instance);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
    }

    [Fact]
    public void TheShapeButtonGoesThroughTheUnlockedShapes() {
        press("shape-4");
        Assert.Contains("shape-4 at", Scene.screen());
        Config.hexagonUnlocked = true;
        // With the hexagon unlocked the button goes from 4 to 6 and back to 4; with the octagon
        // unlocked as well it goes 4, 6, 8.
        press("shape-4");
        press("shape-6");
        Assert.Contains("shape-4 at", Scene.screen());
        Config.octagonUnlocked = true;
        press("shape-4");
        press("shape-6");

        Assert.Equal(8, Config.initialCorners);
        press("play");
        Scene.run(3.5f);
        Assert.Contains("shape 8 corners", Scene.screen());
        // The octagon turns 360 / 8 = 45 degrees a step.
        Assert.Equal(45f, shape.step);
    }

    [Fact]
    public void AMutedRoundPlaysNoMusic() {
        // Pressing the music button mutes the music and swaps the button for its off sprite.
        press("music-on");
        Assert.True(Config.muteMusic);
        Assert.Contains("music-off at", Scene.screen());
        press("play");
        Scene.run(1f);

        Assert.DoesNotContain("music plays", output.ToString());
    }

    [Fact]
    public void RemoveAdsWaitsForTheStoreWhichAnswersUnpaid() {
        press("remove-ads");
        // The store answers after a frame without a purchase, so the purchasing state turns back
        // into the buy button; restoring works the same way.
        press("buy");
        Assert.Contains("purchasing at", Scene.screen());
        Scene.run(0.1f);
        Assert.Contains("buy at", Scene.screen());

        press("restore");
        Assert.Contains("restoring at", Scene.screen());
        Scene.run(0.1f);
        press("back");
        Assert.Contains("remove-ads at", Scene.screen());
    }

    [Fact]
    public void SettingsSurviveARestart() {
        string folder = Directory.CreateTempSubdirectory().FullName;
        // The first run taps the music button at 320 360, and the second run in the same folder
        // reads the saved setting from there.
        program(folder, "tap 320 360\n");

        Assert.Contains("music-off at 320 360", program(folder, "screen\n"));
    }

    [Fact]
    public void TheGlowSwingsBetweenItsTwoColours() {
        GlowColorAnimation glow = Camera.main.GetComponent<GlowColorAnimation>();
        // The glow starts at colour A, reaches colour B a frame short of two seconds later and is
        // back at A after two more; the green channels are compared to one decimal place.
        Assert.Equal(glow.colorA.g, glow.glowMaterial.GetColor("_GlowColorMult").g, 1);
        Scene.run(2f - Scene.FRAME);
        Assert.Equal(glow.colorB.g, glow.glowMaterial.GetColor("_GlowColorMult").g, 1);
        Scene.run(2f);
        Assert.Equal(glow.colorA.g, glow.glowMaterial.GetColor("_GlowColorMult").g, 1);
    }

    [Fact]
    public void ThePlayerGetsTheAndroidClient() {
        Assert.IsType<GooglePlayGames.Android.AndroidClient>(PlayGamesClientFactory.GetPlatformPlayGamesClient());
    }
}
