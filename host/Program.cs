// The start: plays Unity's part for the game in src/. It builds the scenes, runs the frame loop and takes
// the player's input as typed commands, printing what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game
{
    readonly StringBuilder output = new StringBuilder();

    public bool Ended { get { return Engine.QuitRequested; } }

    /// <summary>Starts Boot, which loads Battle, and runs frames until the loading screen is gone.</summary>
    public Game()
    {
        // Fixing the invariant culture makes float parsing and the "0.##" output use '.' on any
        // machine, so the same script gives the same text everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Scenes.Register();
        Engine.Scenes["Boot"]();
        // Stepping goes on while the loading menu is still active or the main menu is not yet
        // active. It stops after 100 frames (2 s at 0.02 s a frame) either way, so a scene that
        // never settles cannot hang the constructor.
        for (int i = 0; i < 100 && (Find("mUGUILoadingMenu") != null || Find("mUGUIMainMenu") == null); i++) Engine.Frame();
    }

    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        var game = new Game();
        string line;
        // Ended is tested before reading, so no line after a quit is read.
        while (!game.Ended && (line = input.ReadLine()) != null)
        {
            Console.Write(game.Run(line));
            Console.Out.Flush();
        }
        return 0;
    }

    /// <summary>Carries out one command, then runs a frame; returns what it printed.</summary>
    public string Run(string line)
    {
        // The builder is shared by every Run call, so it is cleared here to hold only this
        // command's lines.
        output.Clear();
        line = line.Trim();
        // Blank and '#' lines return without running a frame, so comments in a script never move
        // game time.
        if (line.Length == 0 || line.StartsWith("#")) return "";
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        // Empty entries are dropped, so "mouse 10   20" still gives the two words "10" and "20".
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // What the player does on the UI reaches it within the next frame, after Start has run
        // for the menus that just came up, as Unity's event system does.
        Action uiEvents = null;
        switch (verb)
        {
            case "click":
                uiEvents = () =>
                {
                    // Buttons lists in drawing order, so LastOrDefault takes the topmost match; a
                    // button matches by its object name or by its label text.
                    Button button = Buttons().LastOrDefault(b => b.name == rest || Label(b) == rest);
                    if (button == null) Say("no active button " + rest);
                    else button.onClick.Invoke();
                };
                break;
            case "hold":
                // The last word is the duration and the name is everything before the last space,
                // so "hold Left Arrow 0.5" holds "Left Arrow".
                string name = rest.Substring(0, rest.LastIndexOf(' '));
                GameObject held = Find(name) ?? Buttons().Where(b => Label(b) == name).Select(b => b.gameObject).FirstOrDefault();
                if (held == null) { Say("no active " + name); break; }
                // For "hold X 0.5", Seconds gives 25: this frame sends pointer-down, Frames runs
                // 24 more, and Run's closing frame sends pointer-up, 25 frames (0.5 s) after the
                // down. The trigger list is copied because handlers may add or remove components.
                Engine.Frame(() => { foreach (var t in held.components.OfType<EventTrigger>().ToArray()) t.OnPointerDown(new PointerEventData()); });
                Frames(Seconds(words.Last()) - 1);
                uiEvents = () => { foreach (var t in held.components.OfType<EventTrigger>().ToArray()) t.OnPointerUp(new PointerEventData()); };
                break;
            case "type":
                // The first word names the field and the remainder after it is the text, so "type
                // mName Player One" sets "Player One".
                string field = words[0], text = rest.Substring(field.Length).Trim();
                uiEvents = () =>
                {
                    InputField inputField = Active<InputField>().FirstOrDefault(f => f.name == field);
                    if (inputField == null) { Say("no active input " + field); return; }
                    inputField.text = text;
                    // After setting the text, onEndEdit is raised with it, so listeners see the
                    // edit as finished.
                    inputField.onEndEdit.Invoke(text);
                };
                break;
            case "mouse": Input.mouse = new Vector3(Number(words[0]), Number(words[1]), 0); break;
            // Takes world coordinates and projects them through the main camera, so the mouse
            // rests over that point of the battlefield.
            case "at": Input.mouse = Arc.CameraControl.MainCam.WorldToScreenPoint(new Vector3(Number(words[0]), Number(words[1]), 0)); break;
            case "over":
                GameObject target = Find(rest);
                if (target == null) { Say("no active " + rest); break; }
                // Objects on these layers are projected through the UI camera, all others through
                // the main camera; the MiniMap prefab built in Scenes is on layer 15.
                bool ui = target.layer == 10 || target.layer == 14 || target.layer == 15;
                Input.mouse = (ui ? Arc.UICommand.UICam : Arc.CameraControl.MainCam).WorldToScreenPoint(target.transform.position);
                break;
            case "down": Input.Press(Key(rest)); break;
            case "up": Input.Release(Key(rest)); break;
            case "key":
                Input.Press(Key(rest));
                // The key is down for exactly one frame and is up again for Run's closing frame.
                Engine.Frame();
                Input.Release(Key(rest));
                break;
            case "scroll": Input.scroll = Number(rest); break;
            case "focus": Engine.SendMessage("OnApplicationFocus", rest == "1"); break;
            // One frame fewer because Run adds a closing frame: "wait 1" gives Seconds 50, so 49
            // frames here plus that one.
            case "wait": Frames(Seconds(rest) - 1); break;
            case "show": Show(); break;
            case "count": Say(Objects().Count(o => o.name == rest).ToString()); break;
            case "where":
                foreach (var o in Objects().Where(o => o.name == rest))
                    Say(o.transform.position.x.ToString("0.##") + " " + o.transform.position.y.ToString("0.##"));
                break;
            // Returns before the closing frame, so a quit runs no further frame.
            case "quit": Engine.QuitRequested = true; return output.ToString();
            default: Say("unknown command " + verb); break;
        }
        // Skipped when the command or the frames it ran ended the game.
        if (!Ended) Engine.Frame(uiEvents);
        return output.ToString();
    }

    void Say(string s) { output.Append(s).Append('\n'); }
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Rounds to the nearest whole frame: 0.5 s / 0.02 gives 25 frames.
    /// </summary>
    static int Seconds(string s) { return (int)Math.Round(Number(s) / Engine.FrameTime); }
    /// <summary>
    /// A single digit names a mouse button, so "3" becomes "mouse3"; any other key name is
    /// lower-cased, so "Space" becomes "space".
    /// </summary>
    static string Key(string s) { return s.Length == 1 && char.IsDigit(s[0]) ? "mouse" + s : s.ToLowerInvariant(); }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
    }

    static IEnumerable<GameObject> Objects() { return Engine.Objects.Where(o => o.activeInHierarchy).ToList(); }
    static GameObject Find(string name) { return Objects().FirstOrDefault(o => o.name == name); }

    static IEnumerable<T> Active<T>() where T : Component
    {
        return Objects().SelectMany(o => o.components.OfType<T>()).ToList();
    }

    /// <summary>Active buttons in drawing order, so the last of several that match is the one on top.</summary>
    static IEnumerable<Button> Buttons()
    {
        // Only roots that are active themselves are walked, and Subtree leaves out inactive
        // children. Because the walk is preorder, each child comes after its parent and later
        // siblings after earlier ones.
        return Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf)
            .SelectMany(o => Subtree(o.transform)).Select(t => t.GetComponent<Button>()).Where(b => b != null).ToList();
    }

    static IEnumerable<Transform> Subtree(Transform t)
    {
        yield return t;
        // Iterates over a copy of the children, so a caller acting on the yielded transforms may
        // change the hierarchy.
        foreach (var child in t.children.ToArray())
            if (child.gameObject.activeSelf)
                foreach (var d in Subtree(child)) yield return d;
    }

    static string Label(Component c)
    {
        // The label is the first Text in preorder, which may be on the button itself; a button
        // without any Text gives "".
        Text text = Subtree(c.transform).Select(t => t.GetComponent<Text>()).FirstOrDefault(x => x != null);
        return text == null ? "" : text.text;
    }

    /// <summary>Prints the screen: the menus that are up, the game's own texts, the music and what was heard.</summary>
    void Show()
    {
        GameObject root = Find("Canvas");
        if (root != null)
            foreach (Transform menu in root.transform.children.Where(c => c.gameObject.activeSelf))
            {
                Say("menu " + menu.name);
                // Skip(1) leaves out the menu itself. A button prints as a list row or as a named
                // button with its label, and a Text whose parent or grandparent is a button is
                // left out, having been printed already as that label.
                foreach (Transform t in Subtree(menu).Skip(1))
                {
                    if (t.GetComponent<Button>() != null)
                    {
                        // Buttons under mPrefabRoot are list rows; "(selected)" shows only while
                        // an active mSelectedImage lies beneath the row, since Subtree yields only
                        // active children.
                        if (t.parent.name == "mPrefabRoot")
                            Say("  row " + Label(t) + (Subtree(t).Any(s => s.name == "mSelectedImage") ? " (selected)" : ""));
                        else Say("  button " + t.name + ": " + Label(t));
                    }
                    else if (t.GetComponent<InputField>() != null) Say("  input " + t.name + ": " + t.GetComponent<InputField>().text);
                    else if (t.GetComponent<Text>() != null && !t.parent.GetComponent<Button>() && t.parent.parent.GetComponent<Button>() == null)
                        Say("  text " + t.name + ": " + t.GetComponent<Text>().text.Replace("\n", " / "));
                }
            }
        // GUIText objects are printed with their parent's name when they have one, and line breaks
        // become " / ".
        foreach (GUIText text in Active<GUIText>())
            Say("gui " + text.name + (text.transform.parent != null ? " in " + text.transform.parent.name : "") + ": " + text.text.Replace("\n", " / "));
        foreach (AudioSource source in Active<AudioSource>().Where(s => s.isPlaying && s.clip != null))
            Say("music \"" + source.clip.name + "\" volume " + source.volume.ToString("0.00"));
        foreach (string heard in Engine.Log) Say(heard);
        // Cleared after printing, so each sound or event is shown by only one show.
        Engine.Log.Clear();
    }
}
