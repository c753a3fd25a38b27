// The start: launches the game as a phone would and turns typed lines into a player's touches and keys.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example;

/// <summary>
/// Drives the game from text. Start launches it once. Each Execute turns one command into input,
/// advances frames through Host, and reports problems on the console. Look reads back what the game
/// shows.
/// </summary>
public static class Game
{
    /// <summary>
    /// Printed whenever the first word is unknown or a known command gets arguments it cannot use,
    /// e.g. "hold up" without seconds or "drag far".
    /// </summary>
    public const string Commands =
        "commands: tap NAME | hold up|down|left|right SECONDS | key space|escape | drag PIXELS | type TEXT | wait SECONDS | look | quit";

    /// <summary>
    /// Must run before any Execute. Running it again in the same process rebuilds the main scene
    /// from scratch, because BuildMain clears the registries first.
    /// </summary>
    public static void Start(string saveDir)
    {
        Host.Reset();
        // A launch is a fresh process: the game's one static that outlives its objects starts over.
        typeof(IOSGameCenter).GetField("IsInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // A relative saveDir is resolved against the current directory once, here, and
        // persistentDataPath gets that absolute form.
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = Path.GetFullPath(saveDir);
        Application.isEditor = false;
        // These are the fixed screen size: Drag starts from its centre and the UI camera's
        // orthographic size is taken from its height.
        Screen.width = 1136;
        Screen.height = 640;
        // Scene builders are registered before the main scene is built and activated, so any load
        // by name from then on finds its builder.
        Scenes.Register();
        Scenes.BuildMain();
        // One second of game time passes before the first command is read.
        Host.Run(1f);
    }

    /// <summary>
    /// Returns false on "quit" or once Host.QuitRequested is set, even after a command that
    /// otherwise succeeded; the caller stops reading then.
    /// </summary>
    public static bool Execute(string line)
    {
        // The split yields at most two parts, so the argument keeps its inner spaces: "type hello
        // world" gives cmd "type" and arg "hello world". Only hold uses the finer split into args.
        string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string cmd = words.Length > 0 ? words[0] : "";
        string arg = words.Length > 1 ? words[1].Trim() : "";
        string[] args = arg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float n;
        string error = null;
        if (cmd == "quit")
        {
            return false;
        }
        else if (cmd == "tap" && arg != "")
        {
            error = Tap(arg) ? null : "no active button or toggle named " + arg;
        }
        else if (cmd == "hold" && args.Length == 2 && Number(args[1], out n))
        {
            error = Hold(args[0], n) ? null : "no active pad button " + args[0];
        }
        else if (cmd == "key" && arg != "")
        {
            error = Key(arg) ? null : "unknown key " + arg;
        }
        else if (cmd == "drag" && Number(arg, out n))
        {
            Drag(n);
        }
        else if (cmd == "type")
        {
            error = Type(arg) ? null : "no active text field";
        }
        else if (cmd == "wait" && Number(arg, out n))
        {
            // The seconds are handed to Host.Run as parsed, with no range check here.
            Host.Run(n);
        }
        else if (cmd == "look" && arg == "")
        {
            Console.Write(Look());
        }
        else if (cmd != "" && !cmd.StartsWith("#"))
        {
            error = Commands;
        }
        if (error != null)
        {
            Console.WriteLine(error);
        }
        return !Host.QuitRequested;
    }

    static bool Number(string s, out float n)
    {
        // Parsing uses the invariant culture, so "0.5" parses on every machine while "0,5" fails
        // and leads to the usage line.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out n);
    }

    // The first object of that name active in the hierarchy, or null.
    public static GameObject Find(string name)
    {
        // Scenes.Objects is in creation order, and destroyed entries compare equal to null and are
        // skipped. Names repeat: "Menu" is both the menu scene root and a score board button, and
        // the first active one wins.
        foreach (GameObject go in Scenes.Objects)
        {
            if (go != null && go.name == name && go.activeInHierarchy)
            {
                return go;
            }
        }
        return null;
    }

    // The active button or toggle of that name, or null.
    public static GameObject FindButton(string name)
    {
        // Only objects registered in Scenes.Handlers count. "Cat1" names both a cat selector unit
        // and the button under it, and only the button is returned. Slots "0" to "3" exist in all
        // four chapters, and only an active one matches.
        foreach (GameObject go in Scenes.Handlers.Keys)
        {
            if (go != null && go.name == name && go.activeInHierarchy)
            {
                return go;
            }
        }
        return null;
    }

    static Vector2 ScreenPoint(GameObject go)
    {
        // The object's origin is projected through the GUI's UI camera and depth is dropped, so
        // the touch lands on the origin rather than inside any bounds.
        Vector3 p = GameManager.GUIMgr.UICam.WorldToScreenPoint(go.transform.position);
        return new Vector2(p.x, p.y);
    }

    // A finger taps the button: one frame with it down, then its click handler (a toggle: its value).
    public static bool Tap(string name)
    {
        GameObject button = FindButton(name);
        if (button == null)
        {
            return false;
        }
        // The touch is down for exactly one frame and lifted before the handler runs.
        Input.SetTouches(ScreenPoint(button));
        Host.Frame();
        Input.SetTouches();
        // This is set before the call, so the handler runs with the clicked object as the current
        // touch target. Several buttons share one handler, such as the three cat buttons and each
        // chapter's four level slots.
        UICamera.currentTouch.current = button;
        try
        {
            // The registered action is called directly. For a toggle, that action sets its value.
            Scenes.Handlers[button]();
        }
        catch (Exception e)
        {
            // As in the engine, an exception in a click handler is logged, not fatal.
            Debug.LogError(e);
        }
        return true;
    }

    // A finger stays on the active pad's button (in the editor: the arrow key and its axis).
    public static bool Hold(string dir, float seconds)
    {
        string[] dirs = { "up", "down", "left", "right" };
        // The index picks both key and axis: up 0, down 1, left 2, right 3.
        int i = Array.IndexOf(dirs, dir);
        if (i < 0)
        {
            return false;
        }
        if (Application.isEditor)
        {
            KeyCode key = new KeyCode[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow }[i];
            string axis = i < 2 ? "Vertical" : "Horizontal";
            Input.PressKey(key);
            // Up and right push +1, and down and left push -1; e.g. "left" gives index 2, the
            // Horizontal axis and -1.
            Input.SetAxis(axis, i == 0 || i == 3 ? 1 : -1);
            Host.Run(seconds);
            Input.ReleaseKey(key);
            Input.SetAxis(axis, 0);
            return true;
        }
        // Otherwise the touch goes to whichever pad GUIInputController currently holds. An
        // inactive pad returns false without advancing time.
        NGInputController pad = GameManager.GUIMgr.GUIInputController;
        Transform button = pad.gameObject.activeInHierarchy ? pad.transform.Find(dir) : null;
        if (button == null)
        {
            return false;
        }
        // The finger stays down for the whole run and is lifted after it. Both branches end with
        // the input released.
        Input.SetTouches(ScreenPoint(button.gameObject));
        Host.Run(seconds);
        Input.SetTouches();
        return true;
    }

    /// <summary>
    /// "back" and "esc" become "escape". Any other name is matched case-insensitively against
    /// KeyCode, so "space" gives KeyCode.Space. The key is down for a single frame.
    /// </summary>
    public static bool Key(string name)
    {
        KeyCode key;
        if (name == "back" || name == "esc")
        {
            name = "escape";
        }
        if (!Enum.TryParse(name, true, out key))
        {
            return false;
        }
        Input.PressKey(key);
        Host.Frame();
        Input.ReleaseKey(key);
        return true;
    }

    // The mouse button held and moved across the middle of the screen over ten frames.
    public static void Drag(float pixels)
    {
        // With the 1136-wide screen and 200 pixels, the press starts at x 468. Ten frames then
        // step 20 pixels each to x 668, and one more frame releases. That makes twelve frames in
        // all, at a constant y of 320.
        float y = Screen.height / 2f;
        float x = Screen.width / 2f - pixels / 2f;
        Input.mousePosition = new Vector3(x, y, 0);
        Input.SetMouseButton(0, true);
        Host.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = new Vector3(x + pixels * i / 10f, y, 0);
            Host.Frame();
        }
        Input.SetMouseButton(0, false);
        Host.Frame();
    }

    public static bool Type(string text)
    {
        // This takes the first active UIInput in creation order, whatever its name. It sets the
        // value directly with no key events, and an empty text clears the field.
        foreach (GameObject go in Scenes.Objects)
        {
            UIInput input = go != null && go.activeInHierarchy ? go.GetComponent<UIInput>() : null;
            if (input != null)
            {
                input.value = text;
                return true;
            }
        }
        return false;
    }

    // What the screen shows.
    public static string Look()
    {
        GameManager gm = GameManager.Instance;
        StringBuilder sb = new StringBuilder();
        // The gem count is cast to int, dropping any fraction.
        sb.Append("state " + gm.mState + ", gems " + (int)gm.PData.GemsCount);
        // Game time is shown in every state except ManinMenu.
        if (gm.mState != GameManager.EGameState.ManinMenu)
        {
            sb.Append(", game time " + GameTools.TimeToString(gm.GameTime));
        }
        sb.AppendLine();
        if (gm.Player.gameObject.activeInHierarchy)
        {
            Vector3 p = gm.Player.transform.position;
            sb.AppendLine("ball at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + "), speed " + F(gm.Player.Rigid.velocity.magnitude));
        }
        if (gm.Ghost.gameObject.activeInHierarchy)
        {
            Vector3 p = gm.Ghost.transform.position;
            sb.AppendLine("ghost at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")");
        }
        NGHpMgr hp = GameManager.GUIMgr.GUIHpMgr;
        if (hp.gameObject.activeInHierarchy)
        {
            int lit = 0;
            foreach (NGHp icon in new NGHp[] { hp.Hp1, hp.Hp2, hp.Hp3, hp.Hp4 })
            {
                // An icon counts as lit when its front is active and its alpha is above 0.5, so
                // the count runs from 0 to 4.
                lit += icon.Front.gameObject.activeInHierarchy && icon.Front.alpha > 0.5f ? 1 : 0;
            }
            sb.AppendLine("hp icons lit " + lit);
        }
        NGMenuCat cat = GameManager.GUIMgr.MenuUI.GUICatSelector.MenuCat;
        // Only active menu cat models are listed, with animator state and yaw. They are built
        // turned 180 degrees.
        foreach (Animator model in new Animator[] { cat.Cat1, cat.Cat2, cat.Cat3 })
        {
            if (model.gameObject.activeInHierarchy)
            {
                sb.AppendLine("menu cat " + model.name + " " + model.CurrentState + ", facing " + F(model.transform.eulerAngles.y));
            }
        }
        StringBuilder buttons = new StringBuilder();
        // Every active object is checked for each kind of part, so one object can add several
        // lines, and any object in Handlers also joins the single buttons line.
        foreach (GameObject go in Scenes.Objects)
        {
            if (go == null || !go.activeInHierarchy)
            {
                continue;
            }
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                // Newlines become spaces so each label stays on one output line.
                sb.AppendLine("  " + go.name + ": " + label.text.Replace("\n", " "));
            }
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar != null)
            {
                sb.AppendLine("  " + go.name + " bar " + F(bar.value));
            }
            UIInput input = go.GetComponent<UIInput>();
            if (input != null)
            {
                sb.AppendLine("  " + go.name + " text field: " + input.value);
            }
            UISprite sprite = go.GetComponent<UISprite>();
            // Sprites with empty names are skipped, which covers every Button sprite. Names
            // starting with "hp" are also skipped because the lit count already covers the hp
            // fronts.
            if (sprite != null && sprite.spriteName != "" && !sprite.spriteName.StartsWith("hp"))
            {
                sb.AppendLine("  " + go.name + " picture " + sprite.spriteName);
            }
            if (Scenes.Handlers.ContainsKey(go))
            {
                UIToggle toggle = go.GetComponent<UIToggle>();
                // Toggles carry [on] or [off]; plain buttons show only their name.
                buttons.Append(" " + go.name + (toggle == null ? "" : toggle.value ? "[on]" : "[off]"));
            }
        }
        sb.AppendLine("buttons:" + buttons);
        return sb.ToString();
    }

    static string F(float v)
    {
        // One decimal with the invariant culture, e.g. 2.36 becomes "2.4".
        return v.ToString("0.0", CultureInfo.InvariantCulture);
    }
}
