// Stand-in for the Unity player: runs a MonoBehaviour of the Eve assembly at a fixed frame rate
// on one main thread and acts out the person's commands read from standard input:
//   tap PATH, hold PATH SECONDS, type TEXT, dump, wait SECONDS, quit (end of input = quit).
// PATH: GameObject names from the root joined by '/'; the end of a path is enough when unique.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
    static readonly BlockingCollection<string> _commands = new BlockingCollection<string>();
    static int _busyFrames;         // frames the current command still runs
    static bool _release;           // release the touch when _busyFrames ends

    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            System.Console.Error.WriteLine("usage: dotnet run --project stubs/UnityPlayer -- TYPE");
            return 2;
        }
        Type type = find_type(args[0]);
        if (type == null)
        {
            System.Console.Error.WriteLine("no MonoBehaviour named " + args[0] + " in the Eve assembly");
            return 2;
        }

        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = System.Console.ReadLine()) != null) _commands.Add(line.Trim());
            _commands.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        PlayerLoop.Install();
        MonoBehaviour started = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
        // a widget started alone: the GUI framework (touch input, keyboard) starts as the app would start it
        if (syvelin.Unity.Gui.System.keyboard == null)
            syvelin.Unity.Gui.System.Init(started, PlayerLoop.frameRate, false, syvelinEGui3dSkinPro.Eve, 0);
        Stopwatch clock = Stopwatch.StartNew();
        double next = 0;
        while (true)
        {
            PlayerLoop.Frame();
            if (PlayerLoop.quitRequested || !next_command()) break;
            next = Math.Max(next + 1000.0 / PlayerLoop.frameRate, clock.Elapsed.TotalMilliseconds - 1000);
            double due = next - clock.Elapsed.TotalMilliseconds;
            if (due > 0) Thread.Sleep(TimeSpan.FromMilliseconds(due));
        }
        PlayerLoop.Quit();
        return 0;
    }

    static Type find_type(string name)
    {
        Type[] types;
        try { types = Assembly.Load("Eve").GetTypes(); }
        catch (ReflectionTypeLoadException e) { types = e.Types; }
        foreach (Type t in types)
            if (t != null && (t.Name == name || t.FullName == name) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract)
                return t;
        return null;
    }

    // between frames: goes on with the running command or starts the next; false = quit
    static bool next_command()
    {
        if (_busyFrames > 0 && --_busyFrames > 0) return true;
        if (_release)
        {
            _release = false;
            Input.Release();
            _busyFrames = 1;
            return true;
        }
        if (!_commands.TryTake(out string line)) return !_commands.IsCompleted;
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        try
        {
            switch (words[0])
            {
                case "tap":
                    press(rest, 0f);
                    break;
                case "hold":
                    int space = rest.LastIndexOf(' ');
                    if (space < 0) throw new FormatException("hold PATH SECONDS");
                    press(rest.Substring(0, space), parse_seconds(rest.Substring(space + 1)));
                    break;
                case "type":
                    if (TouchScreenKeyboard.current == null) System.Console.WriteLine("no keyboard is open");
                    else TouchScreenKeyboard.current.Type(rest);
                    break;
                case "dump":
                    foreach (GameObject root in GameObject.Roots()) dump(root, 0);
                    break;
                case "wait":
                    _busyFrames = Math.Max(1, (int)Math.Round(parse_seconds(rest) * PlayerLoop.frameRate));
                    break;
                case "quit":
                    return false;
                default:
                    System.Console.WriteLine("commands: tap PATH, hold PATH SECONDS, type TEXT, dump, wait SECONDS, quit");
                    break;
            }
        }
        catch (FormatException e)
        {
            System.Console.WriteLine(e.Message);
        }
        return true;
    }

    static float parse_seconds(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // the touch goes down on the next frame and is released after SECONDS of frames
    static void press(string path, float seconds)
    {
        GameObject target = find(path);
        if (target == null) return;
        Input.Press(target);
        _busyFrames = Math.Max(1, (int)Math.Round(seconds * PlayerLoop.frameRate));
        _release = true;
    }

    // the active object whose path from the root ends with PATH (exactly the path if it is whole)
    static GameObject find(string path)
    {
        string[] names = path.Trim('/').Split('/');
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject root in GameObject.Roots()) collect(root, names, found);
        foreach (GameObject go in found)
            if (found.Count == 1 || path_of(go) == string.Join("/", names)) return go;
        System.Console.WriteLine(found.Count == 0 ? "no active GameObject " + path : path + " is not unique: " + string.Join(", ", found.ConvertAll(path_of)));
        return null;
    }

    static void collect(GameObject go, string[] names, List<GameObject> found)
    {
        if (!go.activeInHierarchy) return;
        Transform t = go.transform;
        int i = names.Length - 1;
        while (i >= 0 && t != null && t.name == names[i]) { t = t.parent; i--; }
        if (i < 0) found.Add(go);
        foreach (Transform child in go.transform) collect(child.gameObject, names, found);
    }

    static string path_of(GameObject go)
    {
        Transform p = go.transform.parent;
        return p == null ? go.name : path_of(p.gameObject) + "/" + go.name;
    }

    // one line per active object: its name and what its text meshes read

    static void dump(GameObject go, int depth)
    {
        if (!go.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + go.name;
        foreach (TextMesh text in go.GetComponents<TextMesh>())
            if (!string.IsNullOrEmpty(text.text)) line += "  \"" + text.text.Replace("\n", "\\n") + "\"";
        // an image's texture size (a camera row's frames): the GUI item of this object, by its own lookup
        syvelinGui3dItem item = syvelinGui3dItem.Find(go);
        if (item != null && item.gameObject == go && item.mesh.texture is Texture2D image)
            line += "  [" + image.width + "x" + image.height + "]";
        System.Console.WriteLine(line);
        foreach (Transform child in go.transform) dump(child.gameObject, depth + 1);
    }
}
