// Plays the engine's part: builds what the scene holds, the room's camera and its story, and runs
// frames from the commands typed on standard input, one a line.
using System;
using UnityEngine;
using UnityEngine.UI;

public class Room
{
    /// <summary>
    /// One frame advances Engine.time by this step, and "wait" divides by the same value to turn
    /// seconds into frames.
    /// </summary>
    const float FrameTime = 1 / 60f;
    public readonly CamMovement camera = new();
    public readonly Story story = new();

    public Room()
    {
        Screen.width = 800;
        Screen.height = 600;
        // The mouse from the left edge to the right turns the heading from -135 through 0 (north) to 135.
        camera.A = Anchor(-0.5f, 0, -135);
        // All three anchors sit at eye height 1.7; B is half a unit along z from the room's
        // centre.
        camera.B = Anchor(0, 0.5f, 0);
        camera.C = Anchor(0.5f, 0, 135);
        // A GameObject starts with activeSelf true, so both windows read as shown until something
        // calls SetActive(false).
        story.north = new Text();
        story.east = new Text();
        story.south = new Text();
        story.west = new Text();
        story.quitwindow = new GameObject();
        story.winwindow = new GameObject();
    }

    /// <summary>
    /// Builds a transform at height 1.7 over the floor point (x, z), turned by heading degrees
    /// about the vertical axis.
    /// </summary>
    static Transform Anchor(float x, float z, float heading) =>
        new() { position = new Vector3(x, 1.7f, z), rotation = Quaternion.Euler(0, heading, 0) };

    /// <summary>
    /// On the first call each behaviour gets Start, then every call gives Update and then one
    /// coroutine step.
    /// </summary>
    public void Frame() => Engine.RunFrame(FrameTime, camera, story);

    // The walls seen, as N, E, S and W, with - for each that is not.
    public static string Seen() =>
        $"{(Visibility.north ? 'N' : '-')}{(Visibility.east ? 'E' : '-')}{(Visibility.south ? 'S' : '-')}{(Visibility.west ? 'W' : '-')}";

    public string Run(string command)
    {
        // RemoveEmptyEntries lets extra spaces pass; a blank line leaves no words, so words[0]
        // throws IndexOutOfRangeException and the help text is returned.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    Frame();
                    break;
                case "wait":
                    // For example "wait 1.1" runs 1.1 / (1/60) = 66 frames; zero or negative
                    // seconds run none.
                    for (int frames = (int)Math.Round(float.Parse(words[1]) / FrameTime); frames > 0; frames--)
                        Frame();
                    break;
                case "esc":
                    Input.PressKey(KeyCode.Escape);
                    Frame();
                    break;
                // These call the story directly and run no frame, so game time does not move.
                case "win":
                    story.ShowWinWindow();
                    break;
                case "quit":
                    story.Quit();
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
        {
            return "commands: mouse X Y, wait S, esc, win, quit";
        }
        // Checked before the status line, so after a quit the host prints the end line and Main
        // reads no more.
        if (Application.quitRequested)
            return "Application.Quit was called: the program ends.";
        // DeltaAngle from 0 turns the 0..360 yaw into -180..180, so a yaw of 340 prints as -20.
        return $"t={Engine.time:0.00}s heading={Mathf.DeltaAngle(0, camera.transform.localEulerAngles.y):0} seen={Seen()}"
            + $" north='{story.north.text}' east='{story.east.text}' south='{story.south.text}' west='{story.west.text}'"
            + $" quitwindow={(story.quitwindow.activeSelf ? "shown" : "hidden")} winwindow={(story.winwindow.activeSelf ? "shown" : "hidden")}";
    }

    public static void Main()
    {
        var room = new Room();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Console.WriteLine(room.Run(line));
    }
}
