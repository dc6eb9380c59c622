/*
 * Tests single rules that the game jobs depend on: bar matching, pattern turns, shape transforms,
 * pattern choice and leaderboard, buttons, numeric layout, edge colours, achievement reports, the
 * best score and pausing. Most tests set Config fields or private statics first and then act on
 * one object directly, either through the loaded scene or by creating the object on its own. The
 * Play base class gives each test a fresh scene with no saved settings, and its printed output
 * serves as evidence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : Play {
    [Theory]
    [InlineData(ERectyType.FULL, 4f, true)]
    [InlineData(ERectyType.FULL, 356f, true)]
    [InlineData(ERectyType.FULL, 6f, false)]
    [InlineData(ERectyType.HALF, 184f, true)]
    [InlineData(ERectyType.FULL, 180f, false)]
    public void ABarMatchesWithinFiveDegreesAndAHalfBarAlsoTurnedAround(ERectyType type, float degrees, bool hit) {
        // The first bar gets the given type and angle while the shape stays at 0 with no tap, so
        // after three seconds the outcome is either a hit or game over: 4 and 356 are within five
        // degrees, 6 is not, and a half bar also matches at 184, which is 180 + 4.
        Config.tutorialStep = 1;
        press("play");
        while (bars.Length == 0) Scene.run(Scene.FRAME);
        bars[0].type = type;
        bars[0].transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, degrees));
        Scene.run(3f);

        Assert.Equal(0f, shape.angle);
        Assert.Equal(hit, output.ToString().Contains("sound: hit"));
        Assert.Equal(!hit, output.ToString().Contains("sound: gameover"));
    }

    [Theory]
    [InlineData(Patterns.ETurn.LEFT, 60f)]
    [InlineData(Patterns.ETurn.RIGHT, 120f)]
    [InlineData(Patterns.ETurn.NONE, 0f)]
    public void APatternTurnsEachBarOneStepOrKeepsItStraight(Patterns.ETurn turn, float degrees) {
        Config.tutorialStep = 1;
        Config.initialCorners = 6;
        press("play");
        while (bars.Length == 0) Scene.run(Scene.FRAME);
        var step = new Patterns.Step(0, turn, Patterns.EActiveEdges.BOTH);
        var statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        // Replaces Recty's private pattern with two identical steps and sets its position to 0, so
        // two bars instantiated one after another differ by exactly one turn.
        typeof(Recty).GetField("pattern", statics).SetValue(null, new[] { step, step });
        typeof(Recty).GetField("step", statics).SetValue(null, 0);
        System.Func<float> spawn = () => Scene.zAngle((Object.Instantiate(Game.instance.recty) as Transform).rotation);
        float first = spawn();

        // The hexagon's bars repeat every 180 degrees.
        Assert.Equal(degrees, (spawn() - first + 360f) % 180f);
    }

    [Fact]
    public void TheShapeTransformsAgainIntoAnother() {
        // Waits 3.5 s after the square is created, then transforms it into an octagon and gives
        // the change three seconds to finish.
        Geos geos = Geos.create(4).GetComponent<Geos>();
        Scene.run(3.5f);
        geos.Transform(8);
        Scene.run(3f);

        Assert.False(geos.isTransforming);
        Assert.Equal(8, geos.cornerCount);
        Assert.Equal(45f, geos.step);
    }

    [Theory]
    [InlineData(4, new[] { 4 }, "LEADERBOARD_ID_4")]
    [InlineData(6, new[] { 4, 6 }, "LEADERBOARD_ID_6")]
    [InlineData(8, new[] { 8 }, "LEADERBOARD_ID_8")]
    [InlineData(5, new[] { 4 }, "LEADERBOARD_ID_8")]
    public void PatternsAndTheLeaderboardFollowTheShape(int corners, int[] lengths, string board) {
        Config.initialCorners = corners;

        // Across 60 random patterns, the distinct lengths show which patterns each corner count
        // uses; the count 5 gets length-4 patterns and the octagon's leaderboard.
        Assert.Equal(lengths, Enumerable.Range(0, 60).Select(i => Patterns.randomPattern().Length).Distinct().OrderBy(n => n));
        Assert.Equal(board, Config.leaderBoardId);
    }

    [Fact]
    public void AButtonPressesOnlyForATouchThatEndsInside() {
        Button button = Button.Create(Resources.Load<Sprite>("menu/play"), Resources.Load<Sprite>("menu/play-active")).GetComponent<Button>();
        SpriteRenderer sr = button.GetComponent<SpriteRenderer>();

        // A touch that begins inside does not press the button but shows the active sprite; one
        // that ends outside returns to the normal sprite; only a touch that ends inside, at 459
        // 480, presses.
        Assert.False(button.CheckTouch(320, 480, TouchPhase.Began));
        Assert.Same(button.activeSprite, sr.sprite);
        Assert.False(button.CheckTouch(10, 10, TouchPhase.Ended));
        Assert.Same(button.sprite, sr.sprite);
        Assert.True(button.CheckTouch(459, 480, TouchPhase.Ended));
    }

    [Theory]
    [InlineData(NumericLabel.EAlignment.LEFT, 6f, 21f)]
    [InlineData(NumericLabel.EAlignment.RIGHT, -15f, 0f)]
    [InlineData(NumericLabel.EAlignment.CENTER, -7.5f, 7.5f)]
    public void ANumberOfSeveralDigitsIsLaidOutByItsAlignment(NumericLabel.EAlignment alignment, float first, float last) {
        NumericLabel label = NumericLabel.Create(NumericLabel.ESize.MEDIUM, alignment, 12).GetComponent<NumericLabel>();

        // The two digits of 12 at medium size are 21 wide; right alignment shifts the left
        // positions 6 and 21 back by that width to −15 and 0.
        Assert.Equal(21f, label.width);
        Assert.Equal(new[] { first, last }, label.GetComponentsInChildren<SpriteRenderer>().Select(sr => sr.transform.localPosition.x));
    }

    [Fact]
    public void AnEdgeIgnoresAColourIndexOutOfRange() {
        Edge edge = (Object.Instantiate(Resources.Load("Edge")) as GameObject).GetComponent<Edge>();
        // Only 2 is a valid index, so both the count of colours and −1 leave it unchanged.
        edge.colorIndex = 2;
        edge.colorIndex = Config.colors.Length;
        edge.colorIndex = -1;

        Assert.Equal(2, edge.colorIndex);
    }

    [Fact]
    public void AnAchievementIsReportedUntilItSucceeds() {
        // The stub service reports success, so the second unlock sends nothing, and an unknown
        // achievement name throws.
        Config.unlockAchievement("4_level_3");
        Config.unlockAchievement("4_level_3");

        Assert.Single(Regex.Matches(output.ToString(), "ACHIEVEMENT_ID_4_LEVEL_3"));
        Assert.Throws<KeyNotFoundException>(() => Config.unlockAchievement("4_level_4"));
    }

    [Fact]
    public void TheBestIsSavedOnlyWhenBeaten() {
        // A score of 4 below the best of 9 leaves the best unchanged while the panel still shows
        // 4, 2 and 9; a score of 12 raises it.
        Config.highScore = 9;
        Menu.finishGame(4, 2);
        Assert.Equal(9, Config.highScore);
        Assert.Contains("number 4 at 320 600\nnumber 2 at 320 500\nnumber 9 at 320 400", Scene.screen());

        Menu.finishGame(12, 3);
        Assert.Equal(12, Config.highScore);
    }

    [Fact]
    public void OnlyARunningRoundPauses() {
        // Pausing from the menu, with no round running, leaves the time scale at 1 and shows no
        // resume button.
        Scene.pause();

        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("resume at", Scene.screen());
    }
}
