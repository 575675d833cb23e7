// The player's commands: what a person does to the game (tap, wait, send it to the background) and what the
// screen shows. The tests use them too.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands {
    public const string Help = "commands: tap <name or path> | type <input name or path> <text> | wait <frames> | wait <seconds>s | show | background [<seconds>s] | foreground | account <name> | quit";

    // Creates the start object with GameStart, as the start scene does, and runs the first frame.
    public static bool StartGame(TextWriter output) {
        Type start = Type.GetType("GameStart, Game");
        if (start == null) {
            output.WriteLine("GameStart is not in the build.");
            return false;
        }
        var go = new GameObject("GameStart");
        Component game_start = go.AddComponent(start);
        start.GetField("m_base_font")?.SetValue(game_start, Resources.Load<Font>("font/base"));
        Engine.Frame();
        return true;
    }

    // Runs one command; false when it was quit.
    public static bool Execute(string line, TextWriter output) {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0]) {
            case "quit":
                return false;
            case "wait":
                Wait(arg);
                break;
            case "tap":
                Tap(arg, output);
                break;
            case "type":
                TypeInto(arg, output);
                break;
            case "show":
                Show(output);
                break;
            case "background":
                Engine.ApplicationPause(true);
                Engine.Frame();
                if (arg.Length > 0) Engine.Skip(float.Parse(arg.TrimEnd('s'), CultureInfo.InvariantCulture));
                break;
            case "foreground":
                Engine.ApplicationPause(false);
                Engine.Frame();
                break;
            case "account":
                Social.localUser.SignIn(arg);
                break;
            default:
                output.WriteLine("unknown command: " + line.Trim() + "\n" + Help);
                break;
        }
        return true;
    }

    static void Wait(string arg) {
        if (arg.EndsWith("s")) {
            Engine.RunSeconds(float.Parse(arg.TrimEnd('s'), CultureInfo.InvariantCulture));
        } else {
            Engine.RunFrames(arg.Length == 0 ? 1 : int.Parse(arg));
        }
    }

    // An active object by its name, or by the end of its path ("window/button").
    public static GameObject Find(string name_or_path) {
        string wanted = "/" + name_or_path.Trim('/');
        foreach (GameObject root in Engine.Roots) {
            foreach (GameObject go in Engine.Subtree(root)) {
                if (go.activeInHierarchy && ("/" + PathOf(go)).EndsWith(wanted)) return go;
            }
        }
        return null;
    }

    static string PathOf(GameObject go) {
        Transform t = go.transform;
        string path = t.name;
        for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    // A tap: the finger goes down and up on the object, as NGUI's camera delivers it.
    static void Tap(string target, TextWriter output) {
        GameObject go = Find(target);
        if (go == null) {
            output.WriteLine("nothing active is named " + target);
            return;
        }
        Engine.Frame(() => { if (!UICamera.Tap(go)) output.WriteLine(target + " can't be touched now"); });
    }

    // Typing: tap the input, type the text on the keyboard in place of what it held, and close the keyboard,
    // which submits it.
    static void TypeInto(string arg, TextWriter output) {
        string[] parts = arg.Split(new[] { ' ' }, 2);
        GameObject go = Find(parts[0]);
        UIInput input = go == null ? null : go.GetComponent<UIInput>();
        if (input == null) {
            output.WriteLine("no active input is named " + parts[0]);
            return;
        }
        Engine.Frame(() => {
            UICamera.Tap(go);
            input.value = string.Empty;
            input.Insert(parts.Length > 1 ? parts[1] : string.Empty);
            input.Submit();
            UICamera.selectedObject = null;
        });
    }

    // What the screen shows: the active objects as a tree, with the texts of their labels and inputs and the
    // names of their sprites.
    public static void Show(TextWriter output) {
        foreach (GameObject root in Engine.Roots.Where(r => r.activeInHierarchy)) Show(root.transform, 0, output);
    }

    static void Show(Transform t, int depth, TextWriter output) {
        string line = new string(' ', depth * 2) + t.name;
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.enabled && label.text.Length > 0) line += " \"" + label.text + "\"";
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) line += " [" + sprite.spriteName + "]";
        UIInput input = t.GetComponent<UIInput>();
        if (input != null) line += " <" + input.value + ">";
        output.WriteLine(line);
        foreach (Transform child in t) {
            if (child.gameObject.activeInHierarchy) Show(child, depth + 1, output);
        }
    }
}
