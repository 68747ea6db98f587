// The host's part, as the Unity player and editor would do it: loads the splash scene of the build
// list, then turns each typed line into one frame of mouse and key input.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The first argument must name a LevelEnum member, or Enum.Parse throws before the loop and
    /// the program ends. Each later line is one command, and a failing command only prints its
    /// message, so the script goes on with the next line.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(Enum.Parse<LevelEnum>(args[0]));
        string line;
        while (!Host.HasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }

    // Build list: 0 the splash scene, 1 the level
    public static void Start(LevelEnum level)
    {
        // Reset clears the objects and the build list before the two builders go in, so index 0 is
        // the splash and index 1 the level. Load(0) builds the splash at once, before any frame
        // runs.
        Host.Reset();
        Host.BuildList.Add(Scenes.Splash);
        Host.BuildList.Add(() => Scenes.Level(level));
        Host.Load(0);
    }

    public static void Command(string line)
    {
        // Blank lines and lines starting with # do nothing. The other words are rejoined with
        // single spaces, so "mouse Main Camera" names the object Main Camera.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string argument = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "mouse":
                // Exactly two numbers mean a pixel, so "mouse 100 200" goes to (100, 200).
                // Anything else names an active object, whose world position Camera.main turns
                // into a screen point.
                bool isPixel = words.Length == 3 && float.TryParse(words[1], out _) && float.TryParse(words[2], out _);
                Host.MoveMouse(isPixel ? new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f) : Camera.main.WorldToScreenPoint(Named(argument).transform.position));
                break;
            case "down":
            case "up":
                Host.SetButton(int.Parse(argument), words[0] == "down");
                break;
            case "key":
                Host.PressKey(Enum.Parse<KeyCode>(argument));
                break;
            case "click":
                Named(argument).GetComponent<Button>().onClick.Invoke();
                break;
            case "inspector":
                PressInspectorButton(argument);
                break;
            case "wait":
                // Steps frames until the summed deltaTime reaches the seconds given or the game
                // quits. "wait 0" runs no frame, and the return skips the single step at the end.
                for (float t = 0f; t < float.Parse(argument) && !Host.HasQuit; t += Time.deltaTime)
                {
                    Host.Step();
                }
                return;
            case "show":
                // Unlike Named, this searches inactive objects too; no match makes First throw.
                Show(Host.AllObjects.First(o => o.name == argument));
                return;
            default:
                throw new ArgumentException("unknown command: " + line);
        }
        // Each other command runs exactly one frame, so the game reads the input it set.
        Host.Step();
    }

    private static GameObject Named(string name)
    {
        // GameObject.Find sees only active objects, so a hidden object cannot be named here.
        return GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
    }

    // The editor's inspector button [Button(label)] of a component in the scene
    private static void PressInspectorButton(string label)
    {
        // The objects are copied first because the invoked method may create or destroy some; the
        // first match in object order wins.
        foreach (MonoBehaviour component in Host.AllObjects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
        {
            foreach (MethodInfo method in component.GetType().GetMethods())
            {
                ButtonAttribute button = method.GetCustomAttribute<ButtonAttribute>();
                // A button with no text is matched by its method name.
                if (button != null && (button.Text ?? method.Name) == label)
                {
                    method.Invoke(component, null);
                    return;
                }
            }
        }
        throw new ArgumentException("no inspector button " + label);
    }

    private static void Show(GameObject shown)
    {
        Transform t = shown.transform;
        Console.WriteLine($"{shown.name}: active {shown.activeInHierarchy}, position {t.position}, rotation {t.eulerAngles}, scale {t.localScale}");
        foreach (Component component in shown.GetComponents<Component>())
        {
            // Takes public instance fields and properties without an index, leaving out those
            // declared on Component and Object themselves.
            var members = component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.DeclaringType != typeof(Component) && m.DeclaringType != typeof(UnityEngine.Object))
                .Select(m => m is FieldInfo f ? m.Name + " = " + Text(f.GetValue(component))
                    : m is PropertyInfo p && p.GetIndexParameters().Length == 0 ? m.Name + " = " + Text(p.GetValue(component)) : null)
                .Where(m => m != null);
            Console.WriteLine($"  {component.GetType().Name}: {string.Join(", ", members)}");
        }
    }

    // References by name
    private static string Text(object value)
    {
        // The string case must come before IEnumerable, since a string is also a collection of
        // characters. A destroyed Unity object tests false and prints as null.
        return value switch
        {
            UnityEngine.Object o => o ? o.name : "null",
            string s => "\"" + s + "\"",
            IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Text)) + "]",
            null => "null",
            _ => value.ToString()
        };
    }
}
