// The host's part of a run, the player's screen and fingers: frames, click, key, screen, quit.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "frames":
                PlayerLoop.RunFrames(int.Parse(words[1]));
                break;
            case "click":
                Click(words[1], words[2..]);
                break;
            case "press":
                Press(words[1]);
                break;
            case "key":
                Input.SimulateKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                PlayerLoop.Frame();
                break;
            case "screen":
                Screen(output);
                break;
            case "quit":
                PlayerLoop.Quit();
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    public static void Click(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        Type type = typeof(H_Core).Assembly.GetType(typeName) ?? throw new ArgumentException("no type " + typeName);
        UnityEngine.Object component = UnityEngine.Object.FindObjectOfType(type);
        if (component == null)
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType<Component>(true))
                if (type.IsInstanceOfType(o)) { component = o; break; }
        if (component == null) throw new ArgumentException("no live " + typeName);
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public))
        {
            ParameterInfo[] ps = m.GetParameters();
            if (m.Name != methodName || ps.Length != args.Length) continue;
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
            try
            {
                m.Invoke(m.IsStatic ? null : component, values);
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.ReportException(e.InnerException);
            }
            return;
        }
        throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
    }

    // A finger on a button: an active, interactable Button runs what the scene wired to it.
    public static void Press(string path)
    {
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            if (PathOf(button.transform) == path)
            {
                if (button.interactable) button.onClick.Invoke();
                return;
            }
        throw new ArgumentException("no active button " + path);
    }

    static object Convert(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    public static void Screen(TextWriter output)
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.enabled) output.WriteLine(PathOf(text.transform) + ": " + text.text);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
