/*
 * Drives the game headless from standard input. Main reads the --platform and --data argument
 * pairs, points Engine at the data directory, registers the code-built scenes and loads the
 * loading scene. It then steps one frame before reading any command. Each input line is split into
 * words and handed to Run, and Main steps one more frame after every command. Mouse and key state
 * set through Input is held across Engine.Step, so the game sees it during that frame. The loop
 * ends on "quit", on end of input, or once a frame reports QuitRequested, and
 * Engine.SendApplicationQuit runs after the loop in every case.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using GameScript;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does what the editor's play mode does. Loads GameConst.SCENE_LOADING, runs frames of
/// 1/60 s and feeds the mouse and keys from commands read on standard input, one a line (see README).
/// </summary>
internal static class Program
{
    /// <summary>
    /// Fixed step passed to every Engine.Step, so 60 frames make one second of game time and "wait"
    /// counts in these steps.
    /// </summary>
    private const float FRAME = 1f / 60f;

    /// <summary>
    /// Returns 2 on a bad command line, before any engine state is set, and 0 after a normal run.
    /// </summary>
    private static int Main(string[] args)
    {
        string platform = "WindowsEditor";
        string data = "save";
        // Arguments are read strictly in pairs: a flag without a value, or any unknown word,
        // prints usage and exits with 2. For example, a lone "--data" fails the check because 0 +
        // 1 < 1 is false.
        for (int i = 0; i < args.Length; i += 2)
        {
            if (i + 1 < args.Length && args[i] == "--platform")
            {
                platform = args[i + 1];
            }
            else if (i + 1 < args.Length && args[i] == "--data")
            {
                data = args[i + 1];
            }
            else
            {
                Console.Error.WriteLine("usage: play [--platform WindowsEditor|Android] [--data DIR]");
                return 2;
            }
        }

        // Resolved against the working directory at start, so later directory changes do not move
        // the save folder.
        Engine.DataPath = Path.GetFullPath(data);
        // Case-insensitive, so "android" is accepted; a name outside RuntimePlatform makes
        // Enum.Parse throw.
        Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform, true);
        // Builders must be registered before LoadScene so the engine can find the one to run.
        Scenes.Register();
        SceneManager.LoadScene(GameConst.SCENE_LOADING);

        // The first frame builds the loading scene and runs its startup before any command is
        // read; if that frame already asks to quit, no input is read.
        if (Frame())
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Empty entries are dropped, so repeated spaces are harmless and a blank line is
                // skipped without stepping a frame.
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0)
                {
                    continue;
                }
                // Short-circuit order matters: "quit" runs nothing, a command that ends the game
                // gets no extra frame, and otherwise the frame after the command lets its input
                // take effect.
                if (w[0] == "quit" || !Run(w) || !Frame())
                {
                    break;
                }
            }
        }
        Engine.SendApplicationQuit();
        return 0;
    }

    /// <summary>One frame; false once the game asked to quit.</summary>
    private static bool Frame()
    {
        Engine.Step(FRAME);
        return !Engine.QuitRequested;
    }

    private static float Num(string s)
    {
        // Invariant culture, so "1.5" parses the same on every machine locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs one command (the frame after it is the caller's); false once the game asked to quit.</summary>
    private static bool Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // The target time is fixed before stepping, so the wait is measured from the
                // current game time.
                float end = Engine.Time + Num(w[1]);
                // The half-frame margin absorbs float drift. For example, "wait 1" from time 0
                // stops after 60 frames because about 1.0 + 0.0083 is not below 1. "wait 0.01"
                // runs exactly one frame.
                while (Engine.Time + FRAME / 2 < end)
                {
                    if (!Frame())
                    {
                        return false;
                    }
                }
                return true;
            case "click":
                Vector3 p = new Vector3(Num(w[1]), Num(w[2]), 0f);
                // The press is held for exactly one frame. The release set after it is first seen
                // in the frame Main steps once Run returns.
                Input.SetMouse(p, true);
                bool running = Frame();
                Input.SetMouse(p, false);
                return running;
            case "drag":
                Vector3 from = new Vector3(Num(w[1]), Num(w[2]), 0f);
                Vector3 to = new Vector3(Num(w[3]), Num(w[4]), 0f);
                // A drag takes three frames in all: pressed at the start point, still pressed at
                // the end point, then released on Main's following frame.
                Input.SetMouse(from, true);
                if (!Frame())
                {
                    return false;
                }
                Input.SetMouse(to, true);
                running = Frame();
                Input.SetMouse(to, false);
                return running;
            case "key":
                KeyCode key;
                // TryParse also takes numbers: only names of defined keys count.
                if (Enum.TryParse(w[1], true, out key) && Enum.IsDefined(typeof(KeyCode), key))
                {
                    // Only queues the key; the frame that delivers it is stepped by Main.
                    Input.PressKey(key);
                }
                else
                {
                    // An unknown key is reported but still returns true, so Main steps its frame
                    // as usual.
                    Console.WriteLine("unknown key: " + w[1]);
                }
                return true;
            case "call":
                int n;
                // With fewer than four words there is no argument. A fourth word that parses as an
                // int is passed as an int, and anything else as a string. For example, "call
                // GameUI Foo 3" passes 3 and "call X Y abc" passes "abc"; extra words are ignored.
                object arg = w.Length < 4 ? null : int.TryParse(w[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : (object)w[3];
                Call(w[1], w[2], arg);
                return true;
            case "show":
                bool found = false;
                // "show" alone prints every root with its subtree. "show name" searches the roots
                // in order and stops at the first active match, because found stays true for the
                // remaining roots.
                foreach (GameObject root in Engine.Roots)
                {
                    if (w.Length == 1)
                    {
                        Show(root, 0);
                    }
                    else if (!found)
                    {
                        found = ShowNamed(root, w[1]);
                    }
                }
                if (w.Length > 1 && !found)
                {
                    Console.WriteLine("no active " + w[1]);
                }
                return true;
            default:
                Console.WriteLine("unknown command: " + string.Join(" ", w));
                return true;
        }
    }

    /// <summary>What a UI button does: the public method of the first active component whose type is named type (arg: none, an int or a string).</summary>
    private static void Call(string type, string method, object arg)
    {
        // Matches the short type name only, without its namespace, and acts on the first match in
        // the order FindObjectsOfType returns.
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (mb.GetType().Name != type)
            {
                continue;
            }
            Type[] types = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
            // Lookup needs an exact parameter type: an int argument only finds a method taking
            // int, and a string argument only one taking string.
            MethodInfo mi = mb.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, types, null);
            if (mi == null)
            {
                // Only the first matching component is tried; if it lacks the method, the search
                // ends here.
                Console.WriteLine("no method " + type + "." + method + (arg == null ? "()" : arg is int ? "(int)" : "(string)"));
                return;
            }
            // DoNotWrapExceptions lets an exception from the called method surface as itself
            // rather than as TargetInvocationException, and nothing here catches it.
            mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
            return;
        }
        Console.WriteLine("no active " + type);
    }

    private static bool ShowNamed(GameObject go, string name)
    {
        // An inactive object hides its whole subtree, so a match under an inactive parent is never
        // found.
        if (!go.activeSelf)
        {
            return false;
        }
        if (go.name == name)
        {
            // The match and its subtree are printed at depth 0, whatever their depth in the scene.
            Show(go, 0);
            return true;
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (ShowNamed(go.transform.GetChild(i).gameObject, name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>One line an active object: name, local position, then what it shows or plays.</summary>
    private static void Show(GameObject go, int depth)
    {
        // Inactive objects and their children are skipped, so the output reflects only what is
        // shown.
        if (!go.activeSelf)
        {
            return;
        }
        Vector3 p = go.transform.localPosition;
        StringBuilder s = new StringBuilder();
        // Two spaces of indent per level. "0.##" drops trailing zeros, so 1.5 prints as "1.5" and
        // 2 as "2".
        s.Append(' ', depth * 2).Append(go.name).Append(FormattableString.Invariant($" ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})"));
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            s.Append(" text=\"").Append(text.text).Append('"');
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            // fillAmount is printed next to the sprite name, so progress images are visible in the
            // output.
            s.Append(" image=").Append(image.sprite != null ? image.sprite.name : "none").Append(FormattableString.Invariant($" fill={image.fillAmount:0.##}"));
        }
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            s.Append(" sprite=").Append(sr.sprite != null ? sr.sprite.name : "none");
        }
        Animator anim = go.GetComponent<Animator>();
        if (anim != null)
        {
            // A null CurrentState prints as "none".
            s.Append(" anim=").Append(anim.CurrentState ?? "none");
        }
        AudioSource audio = go.GetComponent<AudioSource>();
        if (audio != null)
        {
            s.Append(" audio=").Append(audio.clip != null ? audio.clip.name : "none").Append(audio.isPlaying ? " playing" : " stopped").Append(audio.mute ? " muted" : "");
        }
        Console.WriteLine(s.ToString());
        // Children are printed in transform order, one level deeper than their parent.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, depth + 1);
        }
    }
}
