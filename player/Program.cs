// The engine player's part: sets the app folders, loads "CoreSetup" from the scene table, runs the
// frame loop at Application.targetFrameRate in real time, reads typed lines (stdin or --script) as
// the input device and prints the active scene as text on "show".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "usage: player [--script <file>]\n" +
        "commands: key <KeyCode> | click <path> | type <path> <text> | call <path> <Component> <Method> [args] |\n" +
        "          focus on|off | show | wait <seconds> | quit\n";

    static bool _quit;
    static readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();

    public static int Main(string[] args)
    {
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
            else { Console.Error.Write(Usage); return 2; }
        }

        string dir = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        Application.dataPath = dir;
        Application.streamingAssetsPath = Path.Combine(dir, "StreamingAssets");
        Application.persistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AldeTra", "player");

        Scenes.Register();
        SceneManager.LoadScene("CoreSetup");
        new Thread(() => ReadInput(script)) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double last = 0, resume = 0;
        string scene = null;
        while (!_quit && !Application.HasQuit)
        {
            double start = clock.Elapsed.TotalSeconds;
            // One command a frame, as input arrives between frames; "wait" holds back the next ones.
            if (start >= resume && _lines.TryDequeue(out string line)) resume = start + Command(line);
            try { EngineLoop.Frame((float)(start - last)); }
            catch (Exception e) { Console.Error.WriteLine("frame: " + e); }
            last = start;

            string now = SceneManager.GetActiveScene().name;
            if (now != scene) Console.WriteLine("> scene: " + (scene = now));

            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            int sleep = (int)((start + 1.0 / fps - clock.Elapsed.TotalSeconds) * 1000);
            if (sleep > 0) Thread.Sleep(sleep);
        }
        return 0;
    }

    /// <summary>Script lines first, then stdin; the end of input quits.</summary>
    static void ReadInput(string script)
    {
        try
        {
            if (script != null)
                foreach (string line in File.ReadAllLines(script)) _lines.Enqueue(line.Trim());
            string l;
            while ((l = Console.ReadLine()) != null) _lines.Enqueue(l.Trim());
        }
        catch (Exception e) { Console.Error.WriteLine(e.Message); }
        _lines.Enqueue("quit");
    }

    /// <summary>Runs a command on the frame loop; returns the seconds to wait before the next one.</summary>
    static double Command(string line)
    {
        string[] w = line.Split(' ', 2);
        if (line.Length == 0 || line.StartsWith("#")) return 0;
        if (w[0] == "quit") _quit = true;
        else if (w[0] == "wait") return double.Parse(w[1], CultureInfo.InvariantCulture);
        else EngineLoop.Post(() => Run(line));
        return 0;
    }

    static void Run(string line)
    {
        try { Console.Write(Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line)); }
        catch (TargetInvocationException e) { Console.WriteLine("! " + line + ": " + e.InnerException); }
        catch (Exception e) { Console.WriteLine("! " + line + ": " + e.Message); }
    }

    static string Execute(string[] w, string line)
    {
        switch (w[0])
        {
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); return "";
            case "focus": EngineLoop.SetFocus(w[1] == "on"); return "";
            case "show": return Show();
            case "click": return Click(Find(line.Split(' ', 2)[1]));
            case "type": return TypeInto(Find(w[1]), line.Split(' ', 3).ElementAtOrDefault(2) ?? "");
            case "call": return Call(Find(w[1]), w[2], w[3], w.Skip(4).ToArray());
            default: return Usage;
        }
    }

    // ---- objects by path: active ones only, DontDestroyOnLoad ones too -----------------------------

    static IEnumerable<Transform> Roots()
        => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeSelf);

    static IEnumerable<Transform> Children(Transform t)
        => Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf);

    static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(Children(t).SelectMany(Tree));

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + NameOf(t);

    /// <summary>Same-named siblings (list rows) are told apart as Row, Row#2, Row#3...</summary>
    static string NameOf(Transform t)
    {
        int i = Children(t.parent).Where(c => c.name == t.name).ToList().IndexOf(t);
        return i > 0 ? t.name + "#" + (i + 1) : t.name;
    }

    /// <summary>The object at a full path like Canvas/Login/LoginPanel/LoginButton, else the first
    /// one whose path ends with the given one.</summary>
    static GameObject Find(string path)
    {
        var all = Roots().SelectMany(Tree).ToList();
        var hit = all.FirstOrDefault(t => PathOf(t) == path) ?? all.FirstOrDefault(t => PathOf(t).EndsWith("/" + path));
        return hit ? hit.gameObject : throw new ArgumentException("no active object " + path);
    }

    // ---- input --------------------------------------------------------------------------------

    /// <summary>A pointer click, as the input module sends it to the object's click handlers.</summary>
    static string Click(GameObject go)
    {
        var selectable = go.GetComponent<Selectable>();
        if (selectable && !selectable.IsInteractable()) return "! " + go.name + " is not interactable\n";
        var click = new PointerEventData(EventSystem.current);
        return ExecuteEvents.Execute(go, click, ExecuteEvents.pointerClickHandler) ? "" : "! " + go.name + " takes no click\n";
    }

    /// <summary>Typing ends with onEndEdit, as leaving the field does; a Dropdown takes an option text or index.</summary>
    static string TypeInto(GameObject go, string text)
    {
        var input = go.GetComponent<InputField>();
        var dropdown = go.GetComponent<Dropdown>();
        if (input)
        {
            input.text = text;
            input.onEndEdit.Invoke(text);
        }
        else if (dropdown)
        {
            int index = dropdown.options.FindIndex(o => o.text == text);
            dropdown.value = index >= 0 ? index : int.Parse(text);
        }
        else return "! " + go.name + " has no InputField or Dropdown\n";
        return "";
    }

    /// <summary>A public method of a component, as a Button wired in the inspector would call it.</summary>
    static string Call(GameObject go, string component, string method, string[] args)
    {
        var target = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component || c.GetType().FullName == component);
        if (!target) return "! " + go.name + " has no " + component + "\n";
        var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
        if (m == null) return "! " + component + " has no public " + method + " taking " + args.Length + " arguments\n";
        var values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i], true)
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = m.Invoke(target, values);
        return m.ReturnType == typeof(void) ? "" : "= " + result + "\n";
    }

    // ---- the screen as text: one line per active object with a Text, InputField, Button, ... ----

    static string Show()
    {
        var sb = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]\n");
        foreach (var t in Roots().SelectMany(Tree))
        {
            string what = Describe(t.gameObject);
            if (what != null) sb.Append(PathOf(t)).Append("  ").Append(what).Append('\n');
        }
        return sb.ToString();
    }

    static string Describe(GameObject go)
    {
        var parts = new List<string>();
        var input = go.GetComponent<InputField>();
        if (input) parts.Add("input" + Off(input) + " \"" + input.text + "\"");
        var dropdown = go.GetComponent<Dropdown>();
        if (dropdown) parts.Add("dropdown" + Off(dropdown) + " " + dropdown.value +
            (dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? " \"" + dropdown.options[dropdown.value].text + "\"" : ""));
        var button = go.GetComponent<Button>();
        if (button) parts.Add("button" + Off(button) + Caption(go));
        var toggle = go.GetComponent<Toggle>();
        if (toggle) parts.Add("toggle" + Off(toggle) + (toggle.isOn ? " [x]" : " [ ]") + Caption(go));
        var text = go.GetComponent<Text>();
        if (text && !IsCaption(go.transform)) parts.Add("\"" + Escape(text.text) + "\"" + Tint(text));
        return parts.Count == 0 ? null : string.Join(" ", parts);
    }

    static string Off(Selectable s) => s.IsInteractable() ? "" : " (off)";

    /// <summary>A Text right under a control is shown as the control's caption.</summary>
    static bool IsCaption(Transform t)
    {
        var p = t.parent;
        return p && (p.GetComponent<Button>() || p.GetComponent<Toggle>() || p.GetComponent<InputField>() || p.GetComponent<Dropdown>());
    }

    static string Caption(GameObject go)
    {
        var texts = Children(go.transform).Select(c => c.GetComponent<Text>()).Where(x => x).ToList();
        return texts.Count > 0 ? " \"" + string.Join(" ", texts.Select(x => Escape(x.text))) + "\"" + texts.Select(Tint).Max() : "";
    }

    /// <summary>A text that is not white (an error mark, a highlighted row) shows its colour.</summary>
    static string Tint(Text t)
    {
        Color32 c = t.color;
        return c.r == 255 && c.g == 255 && c.b == 255 ? "" : $" #{c.r:X2}{c.g:X2}{c.b:X2}";
    }

    static string Escape(string s) => (s ?? "").Replace("\n", "\\n");
}
