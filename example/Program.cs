// The host's loop: starts the game in the scene that Scene builds, then plays frames and takes
// commands, one a line, from a script file or from standard input ('#' starts a comment).
//   dotnet run --project example -- [--data DIR] [--screen WxH] [--language NAME] [--offline] [SCRIPT]
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Mirrors the last focus command. It starts true because Scene.Start gives the app focus, and
    /// it decides whether wait plays frames or only sleeps.
    /// </summary>
    static bool focus = true;

    public static int Main(string[] args)
    {
        string data = "./save";
        int width = 1080, height = 1920;
        SystemLanguage language = SystemLanguage.English;
        bool offline = false;
        string script = null;
        // A flag that takes a value is read only if another argument follows. A trailing "--data"
        // fails that test, starts with "--" and so ends as an unknown argument with exit code 2.
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            if (a == "--data" && i + 1 < args.Length)
            {
                data = args[++i];
            }
            else if (a == "--screen" && i + 1 < args.Length)
            {
                // "720X1280" is lowercased and split into "720" and "1280". Any other shape, such
                // as "720x" or "1x2x3", ends the program with a usage message.
                string[] wh = args[++i].ToLowerInvariant().Split('x');
                if (wh.Length != 2 || !int.TryParse(wh[0], out width) || !int.TryParse(wh[1], out height))
                {
                    return Usage("bad screen size: " + args[i]);
                }
            }
            else if (a == "--language" && i + 1 < args.Length)
            {
                // The match ignores case, so "german" and "German" give the same language.
                if (!Enum.TryParse(args[++i], true, out language))
                {
                    return Usage("unknown language: " + args[i]);
                }
            }
            else if (a == "--offline")
            {
                offline = true;
            }
            else if (!a.StartsWith("--") && script == null)
            {
                script = a;
            }
            else
            {
                return Usage("unknown argument: " + a);
            }
        }

        TextReader input = Console.In;
        if (script != null)
        {
            if (!File.Exists(script))
            {
                return Usage("no such script: " + script);
            }
            input = new StreamReader(script);
        }
        // Commands are echoed whenever they are not typed at a terminal, so the output shows which
        // command printed what.
        bool echo = script != null || Console.IsInputRedirected;

        Scene.Start(data, width, height, language, offline);
        string line;
        // The loop ends at end of input, on "quit", or when the game has asked to quit; that last
        // one is checked before every read.
        while (!Host.QuitRequested && (line = input.ReadLine()) != null)
        {
            int hash = line.IndexOf('#');
            // Everything from the first '#' is cut off: "tap 10 20 # corner" becomes "tap 10 20".
            string command = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
            if (command.Length == 0)
            {
                continue;
            }
            if (echo)
            {
                Console.WriteLine("> " + command);
            }
            if (command == "quit")
            {
                break;
            }
            // A failing command is only printed, so one bad line does not stop the rest of the
            // script.
            try
            {
                Run(command);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
        // Reached whichever way the loop ended, so the host always quits before exit code 0.
        Host.Quit();
        return 0;
    }

    static int Usage(string message)
    {
        Console.Error.WriteLine(message);
        Console.Error.WriteLine("usage: dotnet run --project example -- [--data DIR] [--screen WxH] [--language NAME] [--offline] [SCRIPT]");
        return 2;
    }

    static void Run(string command)
    {
        // A null separator splits on any whitespace. w[0] always exists here because the command
        // is non-empty after trimming. rest keeps inner spaces so that paths can contain them.
        string[] w = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string rest = command.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "wait":
                float s;
                if (w.Length != 2 || !Number(w[1], out s))
                {
                    Error("usage: wait S");
                }
                else if (focus)
                {
                    Host.Play(s);
                }
                else
                {
                    // Without focus the app is in the background: no frames, only real time passes
                    // (what the game measures, with DateTime.Now, when it gets focus back).
                    Thread.Sleep(TimeSpan.FromSeconds(s));
                }
                break;
            case "tap":
                float x, y;
                if (w.Length != 3 || !Number(w[1], out x) || !Number(w[2], out y))
                {
                    Error("usage: tap X Y");
                    break;
                }
                // A tap takes two frames: a touch that begins at the point, then one that ends
                // there.
                Host.SetTouches(Touch(TouchPhase.Began, x, y));
                Host.Frame();
                Host.SetTouches(Touch(TouchPhase.Ended, x, y));
                Host.Frame();
                break;
            case "click":
            {
                GameObject go = Find(rest);
                if (go != null)
                {
                    Host.Click(go);
                }
                break;
            }
            case "hold":
            {
                // The number is what follows the last space, so the path may contain spaces. "hold
                // Canvas/TopPanel/CollectButton 2.5" holds that path for 2.5 seconds.
                int cut = rest.LastIndexOf(' ');
                float seconds;
                if (cut < 0 || !Number(rest.Substring(cut + 1), out seconds))
                {
                    Error("usage: hold PATH S");
                    break;
                }
                GameObject go = Find(rest.Substring(0, cut).Trim());
                if (go != null)
                {
                    Host.Click(go, seconds);
                }
                break;
            }
            case "select":
            {
                int cut = rest.LastIndexOf(' ');
                int n;
                if (cut < 0 || !int.TryParse(rest.Substring(cut + 1), out n))
                {
                    Error("usage: select PATH N");
                    break;
                }
                GameObject go = Find(rest.Substring(0, cut).Trim());
                if (go == null)
                {
                    break;
                }
                Dropdown dd = go.GetComponent<Dropdown>();
                // A dropdown that exists but sits under an inactive object is rejected, just like
                // a missing one.
                if (dd == null || !go.activeInHierarchy)
                {
                    Error("no active dropdown at " + rest.Substring(0, cut).Trim());
                }
                else if (n < 0 || n >= dd.options.Count)
                {
                    Error("no option " + n);
                }
                else
                {
                    dd.value = n;
                }
                break;
            }
            case "focus":
                if (rest != "on" && rest != "off")
                {
                    Error("usage: focus on|off");
                    break;
                }
                focus = rest == "on";
                Host.Focus(focus);
                break;
            case "show":
                string screen = Host.Show();
                // A newline is added if missing, so the next echoed command starts on its own
                // line.
                Console.Write(screen.EndsWith("\n") ? screen : screen + "\n");
                break;
            default:
                Error("unknown command: " + w[0]);
                break;
        }
    }

    static Touch Touch(TouchPhase phase, float x, float y)
    {
        return new Touch(phase, new Vector2(x, y));
    }

    static GameObject Find(string path)
    {
        // An empty path is never looked up and reports "no object at ". Callers only need to check
        // for null, since the error is already printed.
        GameObject go = path.Length > 0 ? Host.Find(path) : null;
        if (go == null)
        {
            Error("no object at " + path);
        }
        return go;
    }

    static bool Number(string s, out float value)
    {
        // The invariant culture makes "0.5" parse the same on any locale. Float styles also accept
        // a sign and an exponent, such as "-1e-1".
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static void Error(string message)
    {
        Console.WriteLine("error: " + message);
    }
}
