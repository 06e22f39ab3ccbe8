using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xamin;

/// <summary>
/// The start: loads the game scene and turns typed commands, one a line, into the player's input.
/// Each command runs at least one frame.
/// </summary>
public static class Play
{
    static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
        }
    }

    /// <summary>Loads scene 0 and runs the frames in which the client connects and shows the lobby.</summary>
    public static void Start()
    {
        Engine.Reset();
        GameScene.Register();
        SceneManager.LoadScene(0);
        Frames(3);
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        string rest = string.Join(" ", w.Skip(2));
        switch (w[0])
        {
            case "press":
                Keys(w, Input.Press);
                Frames(1);
                Keys(w, Input.Release);
                break;
            case "down": Keys(w, Input.Press); break;
            case "up": Keys(w, Input.Release); break;
            case "wait": Frames(Math.Max(1, (int)Math.Round(Number(w[1]) / Time.deltaTime))); return;
            case "axis": Input.SetAxis(string.Join(" ", w[1..^1]), Number(w[^1])); break;
            case "look":
                Transform cam = Find<Character>().cam;
                cam.rotation = Quaternion.LookRotation(Target(w) - cam.position);
                break;
            case "move": Find<Character>().parent.position = Point(w); break;
            case "type":
                object field = typeof(NetworkManager).GetField(w[1]).GetValue(Find<NetworkManager>());
                if (field is Toggle toggle) toggle.isOn = bool.Parse(rest);
                else ((TMP_InputField)field).text = rest;
                break;
            case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
            case "show": Console.WriteLine(Show(Engine.Objects.First(g => g.name == w[1]))); break;
            default: Console.WriteLine("Unknown command: " + line); return;
        }
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    static T Find<T>() => UnityEngine.Object.FindAnyObjectByType<T>();

    static void Keys(string[] w, Action<KeyCode> action)
    {
        foreach (string key in w.Skip(1)) action(Enum.Parse<KeyCode>(key));
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Vector3 Point(string[] w) => new Vector3(Number(w[1]), Number(w[2]), Number(w[3]));

    /// <summary>A point, or the centre of a named object's collider (its position when it has none).</summary>
    static Vector3 Target(string[] w)
    {
        if (w.Length == 4) return Point(w);
        GameObject g = Engine.Objects.First(o => o.activeInHierarchy && o.name == w[1]);
        Collider c = g.GetComponent<Collider>();
        return c == null ? g.transform.position : g.transform.position + g.transform.rotation * c.center;
    }

    static void Click(string name, string arg)
    {
        switch (name)
        {
            case "EnterRoom": Find<NetworkManager>().EnterRoomForButton(); break;
            case "Buy": Find<Market>().Buy(arg); break;
            case "CloseMarket": Find<Market>().CloseMarket(); break;
            default:
                GameObject button = GameObject.Find(name).GetComponent<CircleSelector>().Buttons[int.Parse(arg)];
                if (button.activeInHierarchy) button.GetComponent<Button>().action.Invoke();
                else Console.WriteLine(name + " button " + arg + " is hidden");
                break;
        }
    }

    /// <summary>One line: active, tag, position, rotation, and the simple public fields of each component.</summary>
    public static string Show(GameObject g)
    {
        string line = $"{g.name} active={g.activeInHierarchy} tag={g.tag} position={g.transform.position} rotation={g.transform.eulerAngles}";
        foreach (Component c in g.GetComponents<Component>().Where(c => c is not Transform))
        {
            line += " | " + c.GetType().Name + (c is Behaviour b ? " enabled=" + b.enabled : "");
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.FieldType == typeof(Vector3) || f.FieldType == typeof(Quaternion))
                    line += $" {f.Name}={f.GetValue(c)}";
        }
        return line;
    }
}
