/*
 * Runs the stub engine from standard input. It registers the scene builders, loads home, then
 * hands each line to Host.Do. Host.Do runs frames, sets the tilt, prints the enabled labels, sends
 * a trigger message, or calls a member of a live component by reflection. A failing line is
 * printed and the loop goes on to the next.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The example host plays the engine's part: it loads `home`, then turns each typed line into a tap,
// frames, a tilt or a contact (see README.md).
Scenes.Register();
SceneManager.LoadScene("home");
for (string line; (line = Console.ReadLine()) != null;)
    Host.Do(line);

public static class Host
{
    public const float Step = 0.02f;

    /// <summary>Frames are paced in real time, since CarPool times its lanes by the wall clock.</summary>
    public static bool RealTime = true;

    public static void Do(string line)
    {
        Console.WriteLine("> " + line);
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    // For example, wait 1 gives Round(1 / 0.02) = 50 frames of Step seconds, and
                    // any time under half a step gives none.
                    for (int i = (int)Math.Round(Number(words[1]) / Step); i > 0; i--)
                    {
                        Engine.Frame(Step);
                        if (RealTime) Thread.Sleep(20);
                    }
                    break;
                case "tilt":
                    Input.acceleration = new Vector3(Number(words[1]), 0, 0);
                    break;
                case "show":
                    foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled))
                        Console.WriteLine("  " + text.name + ": " + text.text);
                    break;
                case "enter":
                case "stay":
                case "exit":
                    // So enter becomes OnTriggerEnter, stay becomes OnTriggerStay and exit becomes
                    // OnTriggerExit.
                    Contact("OnTrigger" + char.ToUpper(words[0][0]) + words[0].Substring(1), words[1], words[2]);
                    break;
                default:
                    // Any other first word is Type.Member, so StartUI.Play splits into the type
                    // and member names, and the remaining words are the arguments.
                    Tap(words[0].Split('.'), words.Skip(1).ToArray());
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps an exception from the called code in TargetInvocationException, so
            // the inner message is shown; a missing word ends here too, as an index error.
            Console.WriteLine("  error: " + (e.InnerException ?? e).Message);
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>A gets the trigger message with B's collider.</summary>
    static void Contact(string message, string a, string b)
    {
        // GameObject.Find sees only active objects, so an inactive A or B is also reported as no
        // object.
        GameObject first = GameObject.Find(a), second = GameObject.Find(b);
        Collider collider = second?.GetComponent<Collider>();
        if (first == null || collider == null) Console.WriteLine("  no object " + (first == null ? a : b) + " to touch");
        else if (!collider.enabled) Console.WriteLine("  no contact: the collider of " + b + " is off");
        else first.SendMessage(message, collider);
    }

    /// <summary>Calls the public method, property setter or field of the live component of that type.</summary>
    static void Tap(string[] target, string[] args)
    {
        // The type is looked up by its full name in the game's assembly, and only the first active
        // component of it is used.
        Type type = typeof(Game).Assembly.GetType(target[0]);
        var component = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault();
        if (component == null || target.Length < 2)
        {
            Console.WriteLine("  no live " + target[0]);
            return;
        }
        // A method with that name and argument count wins over a field, and a field is set only
        // when exactly one argument is given.
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == args.Length);
        FieldInfo field = type.GetField(target[1]);
        if (method != null) method.Invoke(component, method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
        else if (field != null && args.Length == 1) field.SetValue(component, Convert(args[0], field.FieldType));
        else Console.WriteLine("  no method " + target[1] + " on " + target[0]);
    }

    /// <summary>
    /// Enums are parsed by member name; other types go through ChangeType with the invariant
    /// culture, so 1.5 reads the same on any locale.
    /// </summary>
    static object Convert(string word, Type type) =>
        type.IsEnum ? Enum.Parse(type, word) : System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
}
