/*
 * Drives a fresh Room through the same Run commands the example reads, and checks camera placement
 * and tilt, which walls are reported seen, the order of the story's texts, the escape key and the
 * two windows. Play sweeps the mouse in fixed phases until a condition holds, recording every new
 * text and asserting that each change lands on a wall that is unseen after that frame. xUnit
 * builds a new instance for each test, so room and written start empty every time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The room as the example builds it. One class, so no two tests run at once: Visibility and the
// stand-in's Input and Application are static.
public class GameTests
{
    /// <summary>
    /// The exact string Room.Run returns once Application.quitRequested is set.
    /// </summary>
    const string QuitLine = "Application.Quit was called: the program ends.";
    readonly Room room = new();
    readonly List<string> written = new();

    /// <summary>
    /// The static quit flag outlives an instance, so a test that quit must not end the next one
    /// early.
    /// </summary>
    public GameTests() => Application.quitRequested = false;

    /// <summary>
    /// Ordered N, E, S, W like the letters of Room.Seen, so index wall lines up with Seen()[wall].
    /// </summary>
    string[] Texts() => new[] { room.story.north.text, room.story.east.text, room.story.south.text, room.story.west.text };

    // Turns the view from the left edge to the centre, the right edge and back, 1.5 s at each,
    // until the condition holds; checks every frame that no wall's text changes while it is seen
    // and records each text written.
    void Play(Func<bool> until)
    {
        string[] mouseX = { "0", "400", "800", "400" };
        // Each mouse position lasts 90 frames of 1/60 s, so 1.5 s: frame 200 gives 200 / 90 = 2,
        // so mouseX[2] is "800".
        for (int frame = 0; !until(); frame++)
        {
            // 36000 frames is ten minutes of game time.
            Assert.True(frame < 60 * 600, "the story stalled");
            string[] before = Texts();
            room.Run($"mouse {mouseX[frame / 90 % 4]} 300");
            string[] after = Texts();
            for (int wall = 0; wall < 4; wall++)
                if (after[wall] != before[wall])
                {
                    Assert.Equal('-', Room.Seen()[wall]);
                    // Cleared texts change a wall but are not counted as written.
                    if (after[wall] != "")
                        written.Add(after[wall]);
                }
        }
    }

    [Fact]
    public void MouseMovesTheCameraAlongItsAnchorsTiltsItAndSetsTheWallsSeen()
    {
        Transform camera = room.camera.transform;
        room.Run("mouse 0 300");
        Assert.Equal(room.camera.A.position, camera.position);
        Assert.Equal("--SW", Room.Seen());
        room.Run("mouse 800 300");
        Assert.Equal(room.camera.C.position, camera.position);
        Assert.Equal("-ES-", Room.Seen());
        room.Run("mouse 400 300");
        Assert.True(System.Numerics.Vector3.Distance(new Vector3(0, 1.7f, 0.25f), camera.position) < 1e-4);
        Assert.Equal("NE-W", Room.Seen());
        room.Run("mouse 400 600");
        // localEulerAngles.x is the arcsine of minus forward's height, so looking up 20 degrees
        // reads 340: the top edge tilts up and the bottom edge down, both by 20, checked to one
        // decimal place.
        Assert.Equal(340, camera.localEulerAngles.x, 1);
        room.Run("mouse 400 0");
        Assert.Equal(20, camera.localEulerAngles.x, 1);
        Assert.Equal("NE-W", Room.Seen());
    }

    [Fact]
    public void WallsWithin120DegreesEitherSideOfTheHeadingAreSeen()
    {
        // At exactly 120 north still counts as seen and at 121 it does not.
        Visibility.SetPlayerRotation(120);
        Assert.Equal("NES-", Room.Seen());
        Visibility.SetPlayerRotation(121);
        Assert.Equal("-ES-", Room.Seen());
        Visibility.SetPlayerRotation(340);
        Assert.Equal("NE-W", Room.Seen());
    }

    [Fact]
    public void TheStoryWritesOnUnseenWallsWaitsToBeReadAndGoesOnInOrder()
    {
        room.Run("mouse 0 300");
        // With south and west seen, 4.9 s plus the mouse frame writes nothing yet.
        room.Run("wait 4.9");
        Assert.Equal(new[] { "", "", "", "" }, Texts());
        room.Run("wait 10");
        Assert.Equal(new[] { "Hello", "", "", "" }, Texts());
        // South is unseen at once, but the story waits a second after Hello is first looked at.
        room.Run("mouse 400 300");
        Assert.Equal(new[] { "Hello", "", "", "" }, Texts());
        room.Run("wait 1.1");
        Assert.Equal(new[] { "Hello", "", "Still here?", "" }, Texts());
        // Play tests the condition before each frame, so it stops on the frame that writes the
        // eleventh text.
        Play(() => written.Count == 11);
        Assert.Equal(new[]
        {
            "After all this time?", "I always though you'd find a way out.", "Eventually...",
            "How to escape a room without doors?", "How to win a game with no rules?",
            "How to fight somebody that isn't really there?", "How to find something that has never been lost?",
            "Why try to escape a room without doors?", "Why try to win a game with no rules?",
            "Why try to fight somebody that isn't really there?", "Why try to find something that has never been lost?",
        }, written);
    }

    [Fact]
    public void EscapeQuitsUntilTheFirstRoundOfRiddlesIsOverThenOpensTheQuitWindow()
    {
        // Before the riddles, escape ends the run at once.
        Assert.Equal(QuitLine, room.Run("esc"));
        Application.quitRequested = false;
        // 14 is three texts beyond the eleven listed in the story test.
        Play(() => written.Count == 14);
        room.Run("esc");
        Assert.False(Application.quitRequested);
        Assert.True(room.story.quitwindow.activeSelf);
    }

    [Fact]
    public void TheWindowsButtonsShowTheWinWindowAndQuit()
    {
        room.Run("mouse 400 300");
        // The mouse frame first lets any Start method run before the window is shown.
        room.story.ShowQuitWindow();
        room.Run("win");
        Assert.True(room.story.winwindow.activeSelf);
        Assert.False(room.story.quitwindow.activeSelf);
        Assert.Equal(QuitLine, room.Run("quit"));
    }
}
