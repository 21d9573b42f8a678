// Stand-in for the Unity player: creates the game's entry object, runs frames in real time and takes typed commands between them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

public static class Program
{
    private const double FrameSeconds = 1.0 / 60.0;

    // The objects numbered by the last "show".
    private static readonly List<GameObject> s_Shown = new List<GameObject>();

    public static void Main()
    {
        // Lines from standard input; null marks its end.
        ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
            commands.Enqueue(null);
        });
        reader.IsBackground = true;
        reader.Start();

        new GameObject("GameEntry").AddComponent<ValneVio.GameEntry>();

        Stopwatch clock = Stopwatch.StartNew();
        double lastFrame = 0.0;
        double waitUntil = 0.0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            // Unlike the Unity player, which takes input from devices every frame, this loop takes
            // lines typed on standard input. It takes at most one between two frames, and none
            // until a wait has run out. Frames keep running the whole time, so game time passes
            // during a wait.
            if (now >= waitUntil && commands.TryDequeue(out string command))
            {
                if (command == null)
                {
                    return;
                }
                double wait = Run(command.Trim());
                if (wait < 0)
                {
                    return;
                }
                waitUntil = now + wait;
            }
            now = clock.Elapsed.TotalSeconds;
            // Each frame's delta is the measured wall-clock time since the previous frame, and the
            // loop then sleeps off what is left of a 1/60 s slot, so frames come at most about 60
            // a second. A real player paces frames by its own frame-rate and vSync settings
            // instead.
            PlayerLoop.RunFrame((float)(now - lastFrame));
            lastFrame = now;
            double sleep = FrameSeconds - (clock.Elapsed.TotalSeconds - now);
            if (sleep > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
        }
    }

    // Runs one command; returns the seconds to wait before the next, or -1 to quit.
    private static double Run(string command)
    {
        if (command.Length == 0)
        {
            return 0;
        }
        Console.WriteLine("> " + command);
        string[] parts = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "show":
                Show();
                return 0;
            case "click":
                Click(arg);
                return 0;
            case "type":
                TypeText(arg);
                return 0;
            case "key":
                if (Enum.TryParse(arg, true, out KeyCode key))
                {
                    Input.PressKey(key);
                }
                else
                {
                    Console.WriteLine("unknown key " + arg);
                }
                return 0;
            case "wait":
                if (double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                {
                    return seconds;
                }
                Console.WriteLine("wait needs seconds");
                return 0;
            case "quit":
                return -1;
            default:
                Console.WriteLine("commands: show, click N|PATH, type PATH TEXT, key KEY, wait SECONDS, quit");
                return 0;
        }
    }

    private static UIForm[] OpenForms()
    {
        return GameEntry.GetComponent<UIComponent>().GetAllLoadedUIForms();
    }

    // What a person would read: each open form's active objects, numbered, and the music playing.
    private static void Show()
    {
        s_Shown.Clear();
        foreach (UIForm form in OpenForms())
        {
            Console.WriteLine("== " + form.UIFormAssetName);
            foreach (Transform t in form.GetComponentsInChildren<Transform>(false))
            {
                if (t == form.transform)
                {
                    continue;
                }
                s_Shown.Add(t.gameObject);
                Console.WriteLine(s_Shown.Count.ToString().PadLeft(4) + " " + PathFrom(form.transform, t) + Describe(t.gameObject));
            }
        }
        string[] music = GameEntry.GetComponent<SoundComponent>().GetPlayingSounds("Music");
        Console.WriteLine("music: " + (music.Length == 0 ? "none" : string.Join(", ", music)));
    }

    private static string Describe(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            sb.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
        }
        InputField input = go.GetComponent<InputField>();
        if (input != null)
        {
            sb.Append(" input=\"" + input.text + "\"");
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            sb.Append(" sprite=" + image.sprite.name);
        }
        RawImage raw = go.GetComponent<RawImage>();
        if (raw != null && raw.texture != null)
        {
            sb.Append(" texture=" + raw.texture.width + "x" + raw.texture.height);
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, " slider={0} ({1}..{2})", slider.value, slider.minValue, slider.maxValue));
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            sb.Append(button.interactable ? " [button]" : " [button] interactable=false");
        }
        else if (go.GetComponent<IPointerClickHandler>() != null)
        {
            sb.Append(" [click]");
        }
        return sb.ToString();
    }

    private static string PathFrom(Transform root, Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null && p != root; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }

    // An N from the last show, or the end of a path, searched from the last opened form back.
    private static GameObject Find(string target, bool needsInput)
    {
        if (int.TryParse(target, out int n))
        {
            GameObject shown = n >= 1 && n <= s_Shown.Count ? s_Shown[n - 1] : null;
            return shown != null && shown.activeInHierarchy ? shown : null;
        }
        UIForm[] forms = OpenForms();
        for (int i = forms.Length - 1; i >= 0; i--)
        {
            foreach (Transform t in forms[i].GetComponentsInChildren<Transform>(false))
            {
                string path = PathFrom(forms[i].transform, t);
                if ((path == target || path.EndsWith("/" + target)) && (!needsInput || t.GetComponent<InputField>() != null))
                {
                    return t.gameObject;
                }
            }
        }
        return null;
    }

    private static void Click(string target)
    {
        GameObject go = Find(target, false);
        if (go == null)
        {
            Console.WriteLine("no active object " + target);
            return;
        }
        EventSystem.Click(go);
    }

    private static void TypeText(string arg)
    {
        string[] parts = arg.Split(' ', 2);
        GameObject go = Find(parts[0], true);
        if (go == null)
        {
            Console.WriteLine("no active input field " + parts[0]);
            return;
        }
        go.GetComponent<InputField>().text = parts.Length > 1 ? parts[1] : "";
    }
}
