// The example host: loads the game's scenes, runs frames and takes a person's taps as typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Sets the invariant culture for the current thread and for threads created later, so "wait
    /// 0.5" parses and Fmt prints with a dot on any machine. The first argument picks the starting
    /// scene, and "LaunchPage" is used when there is none. After that, each input line is handled
    /// as one command.
    /// </summary>
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.RegisterAll();
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "LaunchPage");
        string line;
        // QuitRequested is checked before ReadLine, so once the host asks to quit, no further
        // input line is consumed; end of input also ends the loop.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed, so a command
            // script can carry its own comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // A false result from Run ("quit") ends the loop. Any exception, such as a path with
            // no active object or an unparsable number, is printed as "error: ..." and the next
            // line still runs.
            try { if (!Run(line)) break; }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    public static bool Run(string line)
    {
        // Splitting into at most two parts keeps everything after the first space as the argument,
        // so drag can receive both of its paths.
        var parts = line.Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "load": EngineHost.LoadScene(arg); break;
            // The number of seconds is read with the invariant culture, for example "wait 1.5".
            case "wait": EngineHost.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            // Enum.Parse matches the KeyCode name exactly, for example "key Escape". One frame
            // runs after the key goes down so the press is processed before the next command.
            case "key": EngineHost.KeyDown(Enum.Parse<KeyCode>(arg)); EngineHost.RunFrame(); break;
            case "click": Click(Path(arg)); break;
            case "drag":
                // The two paths are separated by a single space, so neither path may contain a
                // space.
                var ends = arg.Split(' ');
                Drag(Path(ends[0]), Path(ends[1]));
                break;
            // "tree" with no argument prints every root, including inactive ones; with a path it
            // prints only that subtree.
            case "tree": Console.Write(Tree(arg)); break;
            case "prefs": foreach (var kv in EngineHost.Prefs()) Console.WriteLine(kv.Key + " = " + kv.Value); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + parts[0]); break;
        }
        return true;
    }

    // A path as GameObject.Find takes it; a segment * is the first active child.
    public static GameObject Path(string path)
    {
        var segs = path.Trim('/').Split('/');
        Transform t = null;
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(x => x.parent == null))
            if (root.gameObject.activeInHierarchy && (segs[0] == "*" || root.name == segs[0])) { t = root; break; }
        // The walk stops as soon as a segment has no match, which leaves t null so that the throw
        // below reports the whole path.
        for (int i = 1; t != null && i < segs.Length; i++)
        {
            Transform next = null;
            foreach (Transform c in t)
                if (c.gameObject.activeSelf && (segs[i] == "*" || c.name == segs[i])) { next = c; break; }
            t = next;
        }
        if (t == null) throw new ArgumentException("no active object at " + path);
        return t.gameObject;
    }

    // The press at the object's centre; where it lands on another object, the host says so.
    static void Press(GameObject target)
    {
        // PointerDown returns the object the press actually reached, which can be null. The
        // message is sent only when that object differs from the one aimed at, and only if Output
        // is set.
        var landed = EngineHost.PointerDown(target);
        if (landed != target) EngineHost.Output?.Invoke("tap on " + PathOf(target.transform) + " lands on " + (landed ? landed.name : "nothing"));
    }

    /// <summary>
    /// Builds the path from the root down with a leading slash, for example "/Canvas/GameView".
    /// Path trims that slash, so the result can be passed back to it.
    /// </summary>
    static string PathOf(Transform t) => (t.parent ? PathOf(t.parent) : "") + "/" + t.name;

    public static void Click(GameObject target)
    {
        // A frame runs between down and up so the press is handled before the release, and the
        // final frame lets the release's handlers run before the next command.
        Press(target);
        EngineHost.RunFrame();
        EngineHost.PointerUp();
        EngineHost.RunFrame();
    }

    public static void Drag(GameObject item, GameObject target, int steps = 20)
    {
        Press(item);
        EngineHost.RunFrame();
        // Both screen positions are read once after the press, so the pointer follows a straight
        // line even if the target moves during the drag.
        Vector3 from = EngineHost.ScreenPosition(item), to = EngineHost.ScreenPosition(target);
        for (int i = 1; i <= steps; i++)
        {
            // With 20 steps, the first move goes 5% of the way (i = 1) and the last lands exactly
            // on the target (i / steps = 1). Each move is followed by a frame.
            EngineHost.PointerMove(Vector3.Lerp(from, to, i / (float)steps));
            EngineHost.RunFrame();
        }
        EngineHost.PointerUp();
        EngineHost.RunFrame();
    }

    public static string Tree(string path)
    {
        var sb = new StringBuilder();
        // The path form goes through Path, so it can only start from an active object.
        if (path.Length > 0) Tree(sb, Path(path).transform, 0);
        else foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(x => x.parent == null)) Tree(sb, root, 0);
        return sb.ToString();
    }

    static void Tree(StringBuilder sb, Transform t, int depth)
    {
        var go = t.gameObject;
        // Each object gets one line: two spaces of indent per depth, its name, "(inactive)" when
        // activeSelf is false, its world position and its local scale.
        sb.Append(new string(' ', depth * 2)).Append(go.name).Append(go.activeSelf ? "" : " (inactive)")
          .Append(" pos=").Append(Fmt(t.position)).Append(" scale=").Append(Fmt(t.localScale));
        foreach (var c in go.GetComponents<Component>())
        {
            // The Transform is skipped because pos and scale already show it. Every other
            // component is printed in brackets, with the state that matters for its type added.
            if (c is Transform) continue;
            sb.Append(" [").Append(c.GetType().Name);
            if (c is Behaviour b && !b.enabled) sb.Append(" off");
            if (c is Bone2D.Slot s) sb.Append(" displayIndex=").Append(s.displayIndex);
            if (c is Bone2D.Armature a && a.currentAnimationName != null) sb.Append(" playing=").Append(a.currentAnimationName);
            if (c is UnityEngine.UI.Text x) sb.Append(" text=\"").Append(x.text).Append('"');
            if (c is UnityEngine.UI.Toggle g) sb.Append(" isOn=").Append(g.isOn);
            if (c is DisplaySpriteFrames d) sb.Append(" displayIndex=").Append(d.displayIndex);
            sb.Append(']');
        }
        sb.AppendLine();
        // Children are visited depth first in transform order, each one level deeper.
        foreach (Transform child in t) Tree(sb, child, depth + 1);
    }

    /// <summary>
    /// Only x and y are printed, with at most two decimals and trailing zeros dropped; (1.5,
    /// -2.004, 0) prints as "(1.5, -2)".
    /// </summary>
    static string Fmt(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", v.x, v.y);
}
