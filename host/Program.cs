// The start: does Unity's part. Builds the chosen scene, runs frames, and reads typed input
// (the stand-in for taps, the keyboard, the native plug-ins' messages and the operating system's).
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double lastFrame;

    public static int Main(string[] _args)
    {
        // Both the default for new threads and the current thread are set to the invariant
        // culture, so a typed "1.5" parses and numbers print the same on any machine locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // The first argument names the scene; with none it is "Game", and SceneBuilder also builds
        // the full game for any name it does not know.
        SceneBuilder.Build(_args.Length > 0 ? _args[0] : "Game");
        // One frame runs before any input, so the built scene has updated once before the first
        // command.
        Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Exceptions thrown inside a reflected call arrive wrapped in
                // TargetInvocationException, so it is unwrapped to print the game's own error; the
                // loop goes on, and the failed command gets no frame.
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("! " + inner.GetType().Name + ": " + inner.Message);
                Console.WriteLine(inner.StackTrace);
            }
            // Checked after every command, so a quit the game requests ends input the same way
            // "quit" does.
            if (Application.QuitRequested)
            {
                break;
            }
        }

        // Reached on every exit: end of input, "quit" or a quit request, so the quit broadcast and
        // the save always run.
        FrameLoop.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>Runs one command of the typed input, then a frame.</summary>
    public static void Run(string _line)
    {
        // Only the first space splits, so "touch down 10 20" gives the command "touch" and the
        // rest "down 10 20".
        string[] words = _line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // "wait 2" runs a frame about every 15 ms for two seconds of wall clock, then
                // returns without the extra frame at the end.
                double until = clock.Elapsed.TotalSeconds + double.Parse(rest, CultureInfo.InvariantCulture);
                while (clock.Elapsed.TotalSeconds < until)
                {
                    Thread.Sleep(15);
                    Frame();
                }
                return;
            case "screen":
                // Printing the screen returns before the frame, so looking never advances the
                // game.
                Console.Write(SceneBuilder.Screen());
                return;
            case "type":
                // "type UI_X.field some text" splits once, so the text may hold spaces; with no
                // text the field is cleared.
                string[] target = rest.Split(' ', 2);
                string[] typeAndField = target[0].Split('.');
                object holder = SceneBuilder.FindComponent(typeAndField[0]) ?? throw new InvalidOperationException("no " + typeAndField[0] + " is shown");
                object field = holder.GetType().GetField(typeAndField[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(holder);
                string text = target.Length > 1 ? target[1] : "";
                if (field is InputField input)
                {
                    input.text = text;
                }
                else
                {
                    ((Text)field).text = text;
                }
                break;
            case "app":
                switch (rest)
                {
                    case "pause": FrameLoop.Broadcast("OnApplicationPause", true); break;
                    case "resume": FrameLoop.Broadcast("OnApplicationPause", false); break;
                    case "focus": FrameLoop.Broadcast("OnApplicationFocus", true); break;
                    case "unfocus": FrameLoop.Broadcast("OnApplicationFocus", false); break;
                    default: throw new ArgumentException("app pause|resume|focus|unfocus");
                }
                break;
            case "key":
                // Key names parse case-insensitively, so "key escape" works.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "touch":
                string[] touch = rest.Split(' ');
                // Any first word other than "down" or "move" ends the touch, which is always touch
                // 0.
                TouchPhase phase = touch[0] == "down" ? TouchPhase.Began : touch[0] == "move" ? TouchPhase.Moved : TouchPhase.Ended;
                Input.SetTouch(0, phase, new Vector2(float.Parse(touch[1], CultureInfo.InvariantCulture), float.Parse(touch[2], CultureInfo.InvariantCulture)));
                break;
            default:
                // Any other command is taken as Type.Method.
                Call(words[0], rest);
                break;
        }
        // Every command but wait and screen advances exactly one frame, so its effects show.
        Frame();
    }

    /// <summary>The success callbacks of a purchase (those handed to IAPManager.BuyProduct and to the publisher SDK's pay) and
    /// IAPManager's own purchase handling: only the store runs them, never a tap or a plug-in's message.</summary>
    static readonly string[] purchaseSuccess = { "UI_Store.PurchaseIAPSuccess", "FirstPurchasePackage.PurchaseSuccess", "APPubTest.APPub_PaySuccess", "IAPManager.ProcessPurchase", "IAPManager.UnlockPurchasedItem" };

    /// <summary>Calls Type.Method (or Type#N.Method, the Nth shown one), static or on the scene's shown component of that type,
    /// with at most one argument (optional ones after it keep their defaults).</summary>
    static void Call(string _name, string _argument)
    {
        // The last dot splits type from method, so a full type name with dots still resolves.
        int dot = _name.LastIndexOf('.');
        // The "#N" suffix is dropped to find the type but kept for the component lookup below.
        Type type = SceneBuilder.FindType(_name.Substring(0, dot).Split('#')[0]);
        // Overloads with more than one required parameter are excluded; one whose parameter count
        // matches having an argument (1) or not (0) is preferred.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(m => m.Name == _name.Substring(dot + 1) && m.GetParameters().Count(p => !p.HasDefaultValue) <= 1)
            .OrderBy(m => m.GetParameters().Length == (_argument.Length > 0 ? 1 : 0) ? 0 : 1)
            .FirstOrDefault() ?? throw new MissingMethodException(_name);
        // Typed input stands in for a tap or a plug-in's message: neither writes the save nor runs a purchase's success.
        if ((type == typeof(SaveData) && !Regex.IsMatch(method.Name, "^(Get|Is|Are|Has)")) || purchaseSuccess.Contains(type.Name + "." + method.Name))
        {
            Console.WriteLine("Refused: " + _name + " is neither a tap nor a plug-in's message; nothing called");
            return;
        }
        object target = method.IsStatic ? null : SceneBuilder.FindComponent(_name.Substring(0, dot));
        if (!method.IsStatic && target == null)
        {
            Console.WriteLine("No " + _name.Substring(0, dot) + " is shown; nothing called");
            return;
        }
        // The first parameter gets the converted text and every later one its default; a method
        // with no parameters gets an empty array.
        object[] arguments = method.GetParameters().Select((p, i) => i == 0 ? Convert(_argument, p) : p.DefaultValue).ToArray();
        object result = method.Invoke(target, arguments);
        if (method.ReturnType != typeof(void))
        {
            Console.WriteLine("=> " + result);
        }
    }

    static object Convert(string _text, ParameterInfo _parameter)
    {
        Type type = _parameter.ParameterType;
        // Empty text takes the parameter's default only when there is one; otherwise it is
        // converted, giving "" for a string.
        if (_text.Length == 0 && _parameter.HasDefaultValue)
        {
            return _parameter.DefaultValue;
        }
        if (type == typeof(string))
        {
            return _text;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, _text, true);
        }
        // A Component or GameObject parameter names a shown component, such as "UI_Store#2"; a
        // GameObject parameter receives that component's object.
        if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
        {
            Component component = SceneBuilder.FindComponent(_text) ?? throw new InvalidOperationException("no " + _text + " is shown");
            return type == typeof(GameObject) ? component.gameObject : component;
        }
        if (type.FullName == "Keiwando.BigInteger.BigInteger")
        {
            // The type is matched by full name and built from the typed digits through its
            // one-string constructor.
            return Activator.CreateInstance(type, _text);
        }
        // Remaining types such as int, float or bool go through ChangeType with the invariant
        // culture.
        return System.Convert.ChangeType(_text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs a frame of the wall-clock time since the last one.</summary>
    static void Frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        // The step is capped at 0.1 s: after a five-second pause for input, the frame sees 0.1,
        // not 5.
        FrameLoop.RunFrame((float)Math.Min(now - lastFrame, 0.1));
        lastFrame = now;
    }
}
