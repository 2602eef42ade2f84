/*
 * Main reads commands from standard input one line at a time, hands each to Command and prints
 * ShowScreen after it, stopping at end of input or once Engine.quit is set. Launch registers and
 * loads Scene1, then runs the first second of frames, so the opening screen already shows what
 * Awake and Start set up. Command looks up the GameController object afresh each time and checks
 * that the button's panel is shown. It then calls the matching Buttons method or engine input and
 * plays another second. ShowScreen only reads state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start: does Unity's part. It loads Scene1, runs frames, turns each typed command into the tap,
// click or key a player gives, and prints the screen. The saved data go to the folder given as the
// first argument, else to Application.persistentDataPath.
public static class Program
{
    const int FramesPerCommand = 60; // one second of play

    public static void Main(string[] args)
    {
        // Fixes '.' as the decimal mark for float.Parse in tilt and for every ToString format
        // below, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length > 0)
        {
            // Set before Launch so that saved data read during the first frames already come from
            // this folder.
            Application.persistentDataPath = args[0];
        }
        Launch();
        Console.WriteLine(ShowScreen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line.Trim());
            // Checked before printing, so nothing is shown after Application.Quit has been called.
            if (Engine.quit)
            {
                return;
            }
            Console.WriteLine(ShowScreen());
        }
    }

    public static void Launch()
    {
        // Clears a quit flag left from an earlier run, which would otherwise end RunFrames at
        // once.
        Engine.quit = false;
        Engine.RegisterScene("Scene1", Scene1.Build);
        Engine.LoadScene("Scene1");
        // Scene1.Build only creates objects; their Awake and Start first run inside Engine.Frame.
        RunFrames();
    }

    static void RunFrames()
    {
        // Stops early once something calls Application.Quit, so the remaining frames never run.
        for (int i = 0; i < FramesPerCommand && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    public static void Command(string line)
    {
        // Repeated spaces give no empty words, and a blank line gives none at all, so command is
        // empty and the default case lists the commands.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject gameControllerObject = GameObject.FindWithTag("GameController");
        Buttons buttons = gameControllerObject.GetComponent<Buttons>();
        string command = words.Length == 0 ? "" : words[0];
        Console.WriteLine("> " + line);
        // a button can be pressed only while its panel is shown: 0 the main menu, 2 the shop
        int panel = "start left right shop sound like rate share".Split(' ').Contains(command) ? 0 : "close original random song".Split(' ').Contains(command) ? 2 : -1;
        // Commands in neither list, such as tap, retry, back and tilt, get -1 and skip this check.
        if (panel >= 0 && !GameObject.FindWithTag("UI").transform.GetChild(panel).gameObject.activeInHierarchy)
        {
            Console.WriteLine("that button is not on the screen");
            return;
        }
        switch (command)
        {
            case "start": buttons.StartButton(); break;
            case "tap":
                // tap N gives N taps one second apart. For example, tap 3 taps and plays a second
                // twice in this loop, then taps once more, and that last second comes from
                // RunFrames at the end. A missing count, 1 or 0 each give one tap; a count that is
                // not a number throws.
                for (int i = 1; i < (words.Length > 1 ? int.Parse(words[1]) : 1); i++)
                {
                    // Tap only raises a flag that GetMouseButtonDown reads during the next Frame
                    // and that Frame then clears, so each tap needs frames after it.
                    Engine.Tap();
                    RunFrames();
                }
                Engine.Tap();
                break;
            case "left": buttons.changeGameModeLeftButton(); break;
            case "right": buttons.changeGameModeRightButton(); break;
            case "shop": buttons.showShop(); break;
            case "close": buttons.closeShop(); break;
            case "original": buttons.itemButton1(); break;
            case "random": buttons.itemButtonRundom(); break;
            case "song":
                // Selects the named item as a click would before calling itemButton.
                // GameObject.Find searches active objects only, so an item on a hidden panel
                // counts as absent; a missing name throws.
                EventSystem.current.currentSelectedGameObject = GameObject.Find(words[1]);
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    Console.WriteLine(words[1] + " is not on the screen");
                    return;
                }
                buttons.itemButton(words[1]);
                break;
            case "sound": buttons.SoundOnOff(); break;
            case "like": buttons.LikeUsButton(); break;
            case "rate": buttons.RateUsButton(); break;
            case "share": buttons.ShareButton(); break;
            case "retry": buttons.retryButton(); break;
            // The key counts as released during the next frame only.
            case "back": Engine.Press(KeyCode.Escape); break;
            case "tilt":
                gameControllerObject.GetComponent<GameController>().onlyBoard.transform.localEulerAngles = new Vector3(0f, 0f, float.Parse(words[1]));
                break;
            default:
                Console.WriteLine("commands: start, tap [N], left, right, shop, close, original, random, song NAME, sound, like, rate, share, retry, back, tilt DEGREES");
                // Returning here skips RunFrames, so an unknown command does not advance time.
                return;
        }
        RunFrames();
    }

    public static string ShowScreen()
    {
        GameController game = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        List<string> lines = new List<string>();
        // Names of the UI's direct children that are shown, e.g. "panels: MainMenuPanel" at the
        // start.
        lines.Add("panels: " + string.Join(", ", GameObject.FindWithTag("UI").transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject.name)));
        // Only Text on active objects is found, so labels on hidden panels are left out.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            lines.Add("  " + text.gameObject.name + ": " + text.text);
        }
        string[] shown = { "LeftArrow", "RightArrow", "Shop_button" };
        // Find gives null once the main menu is hidden, and the null-conditional then makes the
        // comparison false, so no note is added.
        lines.Add("buttons: " + string.Join(", ", shown.Where(name => GameObject.Find(name) != null)) + (GameObject.Find("Shop_button")?.GetComponent<Animator>().enabled == true ? " (shop button animates)" : ""));
        GameObject[] items = GameObject.FindGameObjectsWithTag("ItemButton");
        if (items.Length > 0)
        {
            // For each shown item, the name of its first active child among NotPaid, Paid and
            // Selected, in that order.
            lines.Add("shop: " + string.Join(", ", items.Select(item => item.name + " " + item.transform.Cast<Transform>().First(t => t.gameObject.activeInHierarchy).gameObject.name
                + (item.GetComponent<Button>().interactable ? "" : " (disabled)"))));
        }
        AudioSource source = GameObject.Find("SoundManager").GetComponent<AudioSource>();
        // A missing button or sprite adds nothing after "button".
        lines.Add("sound: " + (source.enabled ? "on" : "off") + ", button " + GameObject.Find("Sound_button")?.GetComponent<Image>().sprite?.name
            + ", playing " + (source.isPlaying ? source.clip.name : "nothing") + ", song " + game.song);
        Camera camera = Camera.main;
        lines.Add("camera: height " + camera.transform.position.y.ToString("0.000") + ", background " + Format(camera.backgroundColor));
        lines.Add("parts: " + string.Join(", ", game.GameParts.transform.Cast<Transform>().Select(t => t.gameObject.name).Concat(GameObject.FindGameObjectsWithTag("ParticleSystem").Select(o => o.name)))
            + "; board blocks " + (GameObject.FindGameObjectsWithTag("BoardBlock").Length + 2));
        GameObject[] standing = GameObject.FindGameObjectsWithTag("PreviousBlock");
        lines.Add("blocks standing: " + standing.Length + string.Concat(standing.Select(b => " x" + b.transform.position.x.ToString("0.00"))));
        GameObject moving = GameObject.FindWithTag("Block");
        lines.Add("moving block: " + (moving == null ? "none" : "x " + moving.transform.position.x.ToString("0.00") + ", y " + moving.transform.position.y.ToString("0.000")));
        lines.Add("cylinder: " + Format(game.nCylinder.GetComponent<Renderer>().material.color) + ", board tilt " + game.onlyBoard.transform.localEulerAngles.z);
        // The last text any behaviour passed to GUI.Label; null before the first.
        lines.Add("fps label: " + Engine.label);
        return string.Join(Environment.NewLine, lines);
    }

    static string Format(Color color)
    {
        // Each channel is rounded to two decimals, e.g. white prints as RGBA(1.00, 1.00, 1.00,
        // 1.00).
        return string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", color.r, color.g, color.b, color.a);
    }
}
