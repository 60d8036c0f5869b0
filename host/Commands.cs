// The host's part of a run, the player's screen and fingers: frames, click, message, press, drag (a finger drags one object onto
// another), slide (a slider set to a value), toggle (a toggle flipped), choose (a dropdown's option), hold (a finger held on a point of the sea),
// focus (the game loses or gets back the focus), key, screen, quit.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try { Run(words, output); }
        catch (ArgumentException e) { output.WriteLine(e.Message); }
    }

    // A command naming a path, object, type or method that doesn't exist throws ArgumentException: one line says so, the game goes on.
    static void Run(string[] words, TextWriter output)
    {
        switch (words[0])
        {
            case "frames":
                PlayerLoop.RunFrames(int.Parse(words[1]));
                break;
            case "click":
                Click(words[1], words[2..], output);
                break;
            case "message":
                Message(words[1], words[2], string.Join(" ", words[3..]));
                break;
            case "press":
                Press(words[1]);
                break;
            case "drag":
                Drag(words[1], words[2]);
                break;
            case "slide":
                Slide(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "toggle":
                Toggle(words[1]);
                break;
            case "choose":
                Choose(words[1], int.Parse(words[2]));
                break;
            case "hold":
                Hold(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), int.Parse(words[3]));
                break;
            case "focus":
                PlayerLoop.SendToAll("OnApplicationFocus", bool.Parse(words[1]));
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

    public static void Click(string target, string[] args, TextWriter output)
    {
        int dot = target.LastIndexOf('.'), at = target.IndexOf('@');
        string typeName = target.Substring(0, at < 0 ? dot : at), methodName = target.Substring(dot + 1);
        string objectName = at < 0 ? null : target.Substring(at + 1, dot - at - 1);
        Type type = typeof(H_Core).Assembly.GetType(typeName) ?? throw new ArgumentException("no type " + typeName);
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public))
        {
            ParameterInfo[] ps = m.GetParameters();
            if (m.Name != methodName || ps.Length != args.Length) continue;
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
            try
            {
                object result = m.Invoke(m.IsStatic ? null : LiveComponent(type, objectName), values);
                if (m.ReturnType != typeof(void)) output.WriteLine(target + " => " + result);
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.ReportException(e.InnerException);
            }
            return;
        }
        throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
    }

    // The live component of that type; with @name, the one on the object of that name (as a listener names its target).
    static UnityEngine.Object LiveComponent(Type type, string objectName)
    {
        UnityEngine.Object component = objectName == null ? UnityEngine.Object.FindObjectOfType(type) : null;
        if (component == null)
            foreach (Component o in UnityEngine.Object.FindObjectsOfType<Component>(true))
                if (type.IsInstanceOfType(o) && (objectName == null || o.name == objectName)) { component = o; break; }
        if (component == null) throw new ArgumentException("no live " + type.Name + (objectName == null ? "" : "@" + objectName));
        return component;
    }

    // What a native plugin sends with UnitySendMessage: the named object's method, with a string.
    public static void Message(string objectName, string methodName, string value)
    {
        GameObject target = GameObject.Find(objectName) ?? throw new ArgumentException("no object " + objectName);
        target.SendMessage(methodName, value);
    }

    // A finger on a button: an active, interactable Button runs what the scene wired to it.
    public static void Press(string path)
    {
        Button button = Active<Button>(path);
        if (button.interactable) Safely(button.onClick.Invoke);
    }

    // A finger dragging one object onto another: the source's drag begins, the pointer moves onto the target (its screen point
    // through the UI camera) and the source's drag follows it, two frames pass (what the dragged thing meets there it stays on),
    // the target takes the drop, the drag ends. A handler's failure is logged and the others run, as the event system does.
    public static void Drag(string fromPath, string toPath)
    {
        GameObject from = Active<Transform>(fromPath).gameObject, to = Active<Transform>(toPath).gameObject;
        var pointer = new PointerEventData(EventSystem.current) { pointerDrag = from };
        Handle<IBeginDragHandler>(from, h => h.OnBeginDrag(pointer));
        Input.SimulateMove(H_UI_Resizer.singletone.CameraUI.WorldToScreenPoint(to.transform.position));
        Handle<IDragHandler>(from, h => h.OnDrag(pointer));
        PlayerLoop.RunFrames(2);
        Handle<IDropHandler>(to, h => h.OnDrop(pointer));
        Handle<IEndDragHandler>(from, h => h.OnEndDrag(pointer));
    }

    static void Handle<T>(GameObject target, Action<T> run)
    {
        foreach (T handler in target.GetComponents<T>()) Safely(() => run(handler));
    }

    // What a finger sets off runs as the event system runs it: a failure is logged and the game goes on.
    static void Safely(Action action)
    {
        try { action(); }
        catch (Exception e) { PlayerLoop.ReportException(e); }
    }

    // A finger moving an active, interactable slider to a value: its onValueChanged runs.
    public static void Slide(string path, float value)
    {
        Slider slider = Active<Slider>(path);
        if (slider.interactable) Safely(() => slider.value = value);
    }

    // A finger on an active, interactable toggle: it flips (a toggle group keeps one on) and its onValueChanged runs.
    public static void Toggle(string path)
    {
        Toggle toggle = Active<Toggle>(path);
        if (toggle.interactable) Safely(() => toggle.isOn = !toggle.isOn);
    }

    // A finger choosing an option of an active, interactable dropdown: its onValueChanged runs.
    public static void Choose(string path, int option)
    {
        Dropdown dropdown = Active<Dropdown>(path);
        if (dropdown.interactable) Safely(() => dropdown.value = option);
    }

    // A finger held still for some frames on the screen where the camera shows a point X Z of the sea (the touch plane of H_input).
    public static void Hold(float x, float z, int frames)
    {
        H_input input = UnityEngine.Object.FindObjectOfType<H_input>();
        Camera camera = H_camera.CurCamera.GetComponent<Camera>();
        Input.SimulatePress(camera.WorldToScreenPoint(new Vector3(x, input.PlaneIntersectHeight, z)));
        PlayerLoop.RunFrames(frames);
        Input.SimulateRelease();
        PlayerLoop.Frame();
    }

    static T Active<T>(string path) where T : Component
    {
        foreach (T component in UnityEngine.Object.FindObjectsOfType<T>())
            if (PathOf(component.transform) == path) return component;
        throw new ArgumentException("no active " + typeof(T).Name + " " + path);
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
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            output.WriteLine(PathOf(text.transform) + ": " + text.text);
        foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
            output.WriteLine(PathOf(slider.transform) + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
        foreach (Dropdown dropdown in UnityEngine.Object.FindObjectsOfType<Dropdown>())
            output.WriteLine(PathOf(dropdown.transform) + ": " + dropdown.options[dropdown.value].text);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
