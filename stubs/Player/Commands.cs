// The player's commands: what a person does to the game (tap, wait, send it to the background) and what the
// screen shows. The tests use them too.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands {
    public const string Help = "commands: tap <name or path> | wait <frames> | wait <seconds>s | show | background | foreground | quit";

    // Creates the start object with GameStart, as the start scene does, and runs the first frame.
    public static bool StartGame(TextWriter output) {
        Type start = Type.GetType("GameStart, Game");
        if (start == null) {
            output.WriteLine("GameStart is not in the build yet (src/NotYetCompiling.props).");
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
            case "show":
                Show(output);
                break;
            case "background":
                Engine.ApplicationPause(true);
                Engine.Frame();
                break;
            case "foreground":
                Engine.ApplicationPause(false);
                Engine.Frame();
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

    // A tap: the finger goes down and up on the object, which then gets the click.
    static void Tap(string target, TextWriter output) {
        GameObject go = Find(target);
        if (go == null) {
            output.WriteLine("nothing active is named " + target);
            return;
        }
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
    }

    // What the screen shows: the active objects, as a tree.
    public static void Show(TextWriter output) {
        foreach (GameObject root in Engine.Roots.Where(r => r.activeInHierarchy)) Show(root.transform, 0, output);
    }

    static void Show(Transform t, int depth, TextWriter output) {
        output.WriteLine(new string(' ', depth * 2) + t.name);
        foreach (Transform child in t) {
            if (child.gameObject.activeInHierarchy) Show(child, depth + 1, output);
        }
    }
}
