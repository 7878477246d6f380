// The game's start: builds the Title scene, runs 5 s of frames (Main is built and has loaded), then
// plays the lines typed on standard input, one at a time; between lines the game does not run.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Help = "tap [n] | click Component.Method [arg] | type Component.field TEXT | wait SECONDS | back | pause | resume | screen [filter] | quit";

    public static void Main()
    {
        Console.WriteLine("-- scene Title");
        Scenes.Start();
        EngineHost.SceneBuilder = scene =>
        {
            Console.WriteLine("-- scene " + scene + (scene != "Main" ? "" : PlayerPrefs.HasKey("cData") ? " (save loaded)" : " (new save)"));
            Scenes.Build(scene);
        };
        EngineHost.Run(5);
        bool echo = Console.IsInputRedirected;
        while (true)
        {
            if (!echo) Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null) break;
            if (echo) Console.WriteLine("> " + line);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("cannot run '" + line + "': " + e.Message);
            }
        }
        // A phone leaving the app: focus lost, paused, then quit; the game saves on the way.
        EngineHost.Focus(false);
        EngineHost.Pause(true);
        EngineHost.Quit();
    }

    static void Run(string[] words)
    {
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
        string target = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                for (int i = 0, n = arg == null ? 1 : int.Parse(arg); i < n; i++)
                {
                    EngineHost.Touch();
                    EngineHost.Frame();
                }
                break;
            case "click":
                Click(target, words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                EngineHost.Frame();
                break;
            case "type":
                TypeText(target, string.Join(" ", words.Skip(2)));
                break;
            case "wait":
                EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "back":
                EngineHost.Key(KeyCode.Escape);
                EngineHost.Frame();
                break;
            case "pause":
                EngineHost.Focus(false);
                EngineHost.Pause(true);
                break;
            case "resume":
                EngineHost.Pause(false);
                EngineHost.Focus(true);
                break;
            case "screen":
                Show(arg);
                break;
            default:
                throw new ArgumentException("unknown command; the lines are: " + Help);
        }
    }

    // A button press: the scene's object holding the script gets the call, with the one argument
    // a button can pass; an exception is logged as Unity logs it.
    static void Click(string target, string arg)
    {
        Component c = Target(target, out string name);
        int given = arg == null ? 0 : 1;
        MethodInfo method = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == name
            && m.GetParameters().Length >= given && m.GetParameters().Skip(given).All(p => p.IsOptional))
            ?? throw new ArgumentException("no public method " + target + " taking " + given + " argument(s)");
        object[] args = method.GetParameters().Select((p, i) => i < given ? Parse(arg, p.ParameterType) : p.DefaultValue).ToArray();
        try
        {
            method.Invoke(c, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    // Typing into an input field the script holds (a coupon code, a name to join with).
    static void TypeText(string target, string text)
    {
        Component c = Target(target, out string name);
        var input = c.GetType().GetField(name)?.GetValue(c) as InputField;
        if (input == null) throw new ArgumentException("no input field " + target);
        input.text = text;
    }

    // The scene's object holding the script named before the dot; name is what follows it.
    static Component Target(string target, out string name)
    {
        int dot = target.IndexOf('.');
        Type type = dot > 0 ? typeof(PlayerData).Assembly.GetType(target.Substring(0, dot)) : null;
        if (type == null) throw new ArgumentException("no script named " + target.Split('.')[0] + " (write Component.member)");
        name = target.Substring(dot + 1);
        return Scenes.Find(type) ?? throw new ArgumentException("no " + type.Name + " in the scene");
    }

    static object Parse(string arg, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    // The texts on active UI, as "path: text"; the filter keeps lines whose path or text holds it.
    static void Show(string filter)
    {
        foreach (var go in Scenes.Objects().Where(o => o.activeInHierarchy))
            foreach (var c in EngineHost.Components(go))
            {
                string text = c is Text t ? t.text : c is TextMeshProUGUI tmp ? tmp.text : c is InputField input ? input.text : null;
                if (string.IsNullOrEmpty(text)) continue;
                string line = Scenes.PathOf(go.transform) + ": " + text.Replace("\n", "\\n");
                if (filter == null || line.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0) Console.WriteLine(line);
            }
    }
}
