/*
 * Runs a scripted sequence of messages on four wall text panels, writing each one only while its
 * wall is out of view, so text changes behind the player. The _Story coroutine chains helper
 * coroutines with yield return StartCoroutine, so each step finishes before the next begins. The
 * helpers poll Visibility's flags through WaitUntil. Once the first riddle cycle completes, Escape
 * opens the quit window instead of quitting at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Story : MonoBehaviour
{
    private enum direction
    {
        north,
        east,
        south,
        west
    }

    /// <summary>
    /// This is set only after the first full riddle cycle. It decides what Escape does in Update.
    /// </summary>
    private bool win = false;

    public GameObject winwindow;
    public GameObject quitwindow;

    public Text north;
    public Text east;
    public Text south;
    public Text west;

    /// <summary>
    /// This switches from the quit window to the win window, so only the win window stays shown.
    /// </summary>
    public void ShowWinWindow()
    {
        quitwindow.SetActive(false);
        winwindow.SetActive(true);
    }

    public void ShowQuitWindow()
    {
        quitwindow.SetActive(true);
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// The default branch falls back to the north panel and cannot be reached with the four defined
    /// values.
    /// </summary>
    private Text GetText(direction dir)
    {
        switch (dir)
        {
            case direction.north:
                return north;
            case direction.east:
                return east;
            case direction.south:
                return south;
            case direction.west:
                return west;
            default:
                return north;
        }
    }

    private bool GetVisibility(direction dir)
    {
        switch (dir)
        {
            case direction.north:
                return Visibility.north;
            case direction.east:
                return Visibility.east;
            case direction.south:
                return Visibility.south;
            case direction.west:
                return Visibility.west;
            default:
                return Visibility.north;
        }
    }

    void SetText(string n, string e, string s, string w)
    {
        SetText(north, n);
        SetText(east, e);
        SetText(south, s);
        SetText(west, w);
    }

    /// <summary>
    /// A null Text or a null string leaves the panel unchanged, while string.Empty clears it.
    /// </summary>
    void SetText(Text t, string s)
    {
        if (t != null && s != null)
            t.text = s;
    }

    /// <summary>
    /// The method waits until the wall is unseen, then writes the text. With waitForAttention, it
    /// also waits until the player turns back to see it.
    /// </summary>
    IEnumerator DisplayWhenUnseen(string text, direction dir, bool waitForAttention = false)
    {
        yield return new WaitUntil(() => { return !GetVisibility(dir); });

        SetText(GetText(dir), text);

        if (waitForAttention)
            yield return StartCoroutine(WaitForAttention(dir));
    }

    IEnumerator WaitForAttention(direction dir)
    {
        yield return new WaitUntil(() => { return GetVisibility(dir); });
    }

    /// <summary>
    /// The method clears a panel, but only once it is out of view, so the player never sees text
    /// vanish.
    /// </summary>
    IEnumerator EraseWhenUnseen(direction dir)
    {
        yield return new WaitUntil(() => { return !GetVisibility(dir); });
        SetText(GetText(dir), string.Empty);
    }

    IEnumerator _Story()
    {
        // The story starts after a five-second delay.
        yield return new WaitForSeconds(5);

        // Hello
        yield return StartCoroutine(DisplayWhenUnseen("Hello", direction.north, true));
        yield return new WaitForSeconds(1f);

        // The player had to face north to see the greeting, so the reply is placed behind them to
        // the south.
        yield return StartCoroutine(DisplayWhenUnseen("Still here?", direction.south, true));
        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(DisplayWhenUnseen("After all this time?", direction.north, true));
        yield return new WaitForSeconds(1f);

        // South is erased first because the player has just been made to look north, leaving south
        // out of view.
        yield return StartCoroutine(EraseWhenUnseen(direction.south));
        yield return StartCoroutine(EraseWhenUnseen(direction.north));
        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(DisplayWhenUnseen("I always though you'd find a way out.", direction.west, true));
        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(DisplayWhenUnseen("Eventually...", direction.east, true));

        // The same order applies here: the wall just looked at (east) is erased after the one
        // behind the player.
        yield return StartCoroutine(EraseWhenUnseen(direction.west));
        yield return StartCoroutine(EraseWhenUnseen(direction.east));
        yield return new WaitForSeconds(1f);

        // Riddles (forever)
        while(true)
        {
            // Each riddle waits for its own wall to leave view, so the player must turn around the
            // room to have all four written.
            yield return StartCoroutine(DisplayWhenUnseen("How to escape a room without doors?", direction.north));
            yield return StartCoroutine(DisplayWhenUnseen("How to win a game with no rules?", direction.west));
            yield return StartCoroutine(DisplayWhenUnseen("How to fight somebody that isn't really there?", direction.south));
            yield return StartCoroutine(DisplayWhenUnseen("How to find something that has never been lost?", direction.east));
            yield return new WaitForSeconds(1f);

            // The player must then look at each wall in this exact order before any erasing
            // begins.
            yield return StartCoroutine(WaitForAttention(direction.south));
            yield return StartCoroutine(WaitForAttention(direction.west));
            yield return StartCoroutine(WaitForAttention(direction.east));
            yield return StartCoroutine(WaitForAttention(direction.north));

            yield return StartCoroutine(EraseWhenUnseen(direction.south));
            yield return StartCoroutine(EraseWhenUnseen(direction.north));
            yield return StartCoroutine(EraseWhenUnseen(direction.west));
            yield return StartCoroutine(EraseWhenUnseen(direction.east));

            yield return StartCoroutine(DisplayWhenUnseen("Why try to escape a room without doors?", direction.north));
            yield return StartCoroutine(DisplayWhenUnseen("Why try to win a game with no rules?", direction.west));
            yield return StartCoroutine(DisplayWhenUnseen("Why try to fight somebody that isn't really there?", direction.south));
            yield return StartCoroutine(DisplayWhenUnseen("Why try to find something that has never been lost?", direction.east));
            yield return new WaitForSeconds(1f);

            yield return StartCoroutine(WaitForAttention(direction.south));
            yield return StartCoroutine(WaitForAttention(direction.west));
            yield return StartCoroutine(WaitForAttention(direction.east));
            yield return StartCoroutine(WaitForAttention(direction.north));

            yield return StartCoroutine(EraseWhenUnseen(direction.south));
            yield return StartCoroutine(EraseWhenUnseen(direction.north));
            yield return StartCoroutine(EraseWhenUnseen(direction.west));
            yield return StartCoroutine(EraseWhenUnseen(direction.east));

            // The flag is set at the end of the first cycle and never reset. The loop keeps
            // repeating the riddles.
            win = true;
        }
    }

    void Start()
    {
        // Both windows are hidden and all panels blanked before the story coroutine starts.
        quitwindow.SetActive(false);
        winwindow.SetActive(false);
        SetText(string.Empty, string.Empty, string.Empty, string.Empty);
        StartCoroutine(_Story());
    }

    void Update()
    {
        // Before the win, Escape quits immediately. After it, Escape only shows the quit window.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(win)
                ShowQuitWindow();
            else
                Quit();
        }
    }
}
