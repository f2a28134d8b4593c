/*
 * Runs the game from typed commands. Main reads the options, seeds the random generator, builds
 * the scene and calls Host.Frame once. It then reads standard input line by line until end of
 * input or "quit". Tokens splits each line into words and Run dispatches them: Select and
 * reflection reach the game's components (Click, Set, Parse), and Steer feeds pointer events to
 * the steering area. A failing command is caught and printed on its own line, so later lines still
 * run, and Host.Quit runs on the way out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// The game's start: does the engine's part (scene roots, frames, input) and types out what the
    /// screens show. Options: --seed N, --save DIR. Commands, one a line on standard input:
    ///   wait S | click Type[:key] Method [args] | set Type member value | drag DX DY | tap X Y
    ///   ad watch|skip | show [Type] | quit
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Public and non-public instance members, so private serialized fields such as id, btn* or
        /// a panel's InputField can be read and written.
        /// </summary>
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Drags start here, so "drag 0 100" goes from (540, 960) to (540, 1060).
        /// </summary>
        static readonly Vector2 ScreenCentre = new Vector2(540, 960);

        static int Main(string[] args)
        {
            // Invariant culture for the thread and as the default, so numbers parse and print with
            // '.' whatever the machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            int seed = 1;
            // An option counts only when a value follows it; a trailing flag and unknown words are
            // skipped, and a non-integer seed makes int.Parse throw out of Main.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--seed")
                {
                    seed = int.Parse(args[++i]);
                }
                else if (args[i] == "--save")
                {
                    // Must be set before anything reads Application.persistentDataPath.
                    var dir = Path.GetFullPath(args[++i]);
                    Directory.CreateDirectory(dir);
                    Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
                }
            }
            // Seeded before the scene is built, so every random draw after it follows from the
            // seed, which is 1 when none is given.
            UnityEngine.Random.InitState(seed);
            SceneBuilder.Build();
            Host.Frame();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and "#" lines are dropped without echo; every other line is echoed
                // with "> " so each result in the output follows its command.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                // Leaving the loop here, as at end of input, still reaches Host.Quit.
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    Run(Tokens(line));
                }
                catch (Exception e)
                {
                    // Reflection calls (Click's Invoke, Set's SetValue) wrap the game's exceptions
                    // in TargetInvocationException; unwrapping reports the real one.
                    while (e is TargetInvocationException && e.InnerException != null)
                    {
                        e = e.InnerException;
                    }
                    // The player's own slips read as a plain message; the game's errors name
                    // their type and where they were thrown.
                    var frame = e.StackTrace?.Split('\n')[0].Trim();
                    Console.WriteLine(e is CommandError ? "! " + e.Message : $"! {e.GetType().Name}: {e.Message} {frame}");
                }
            }
            Host.Quit();
            return 0;
        }

        /// <summary>Words of the line; "quoted text" is one word, "" an empty one.</summary>
        static List<string> Tokens(string line)
        {
            // A quoted run without inner quotes, or a run of non-spaces; click NamePanel SetName
            // "two words" gives [click, NamePanel, SetName, two words]. Trim strips every leading
            // and trailing quote, so "" becomes an empty word.
            return Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToList();
        }

        static void Run(List<string> t)
        {
            // t[0] always exists because a trimmed non-empty line has at least one match; "wait"
            // alone fails with "wait: missing argument 1".
            string A(int i) => i < t.Count ? t[i] : throw new CommandError(t[0] + ": missing argument " + i);
            switch (t[0])
            {
                case "wait":
                    Host.Run(Number(A(1)));
                    break;
                case "click":
                    Click(Select(A(1)), A(2), t.Skip(3).ToArray());
                    break;
                case "set":
                    Set(Select(A(1)), A(2), string.Join(" ", t.Skip(3)));
                    break;
                case "drag":
                    Steer(ScreenCentre, ScreenCentre + new Vector2(Number(A(1)), Number(A(2))));
                    break;
                case "tap":
                    var point = new Vector2(Number(A(1)), Number(A(2)));
                    // From and to are equal, so Steer sends only down and up.
                    Steer(point, point);
                    break;
                case "ad":
                    // Any word other than skip or watch is refused; skip sets SkipVideos to true.
                    Host.SkipVideos = A(1) == "skip" ? true : A(1) == "watch" ? false : throw new CommandError("ad watch|skip");
                    break;
                case "show":
                    if (t.Count > 1)
                    {
                        Report.Panel(Select(A(1)));
                    }
                    else
                    {
                        Report.Overview();
                    }
                    break;
                default:
                    throw new CommandError("unknown command " + t[0]);
            }
        }

        static float Number(string s)
        {
            // NumberStyles.Float also takes signs and exponents, so "1e2" reads as 100.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : throw new CommandError("not a number: " + s);
        }

        /// <summary>A finger on the steering area: down at from, dragged in steps to to, up.</summary>
        static void Steer(Vector2 from, Vector2 to)
        {
            var input = DirectionInput.Instance;
            // Refused when the steering area is missing or hidden, rather than sending events to
            // an inactive object.
            if (input == null || !input.gameObject.activeInHierarchy)
            {
                throw new CommandError("the steering area is not active");
            }
            input.OnPointerDown(Pointer(from));
            if (from != to)
            {
                // Four drag steps at quarters of the way. For "drag 0 100" they fall at y 985,
                // 1010, 1035 and 1060, so the last drag lands on the release point.
                for (int i = 1; i <= 4; i++)
                {
                    input.OnDrag(Pointer(Vector2.Lerp(from, to, i / 4f)));
                }
            }
            input.OnPointerUp(Pointer(to));
        }

        static PointerEventData Pointer(Vector2 position)
        {
            return new PointerEventData(null) { position = position };
        }

        /// <summary>
        /// The active component named by "Type" or "Type:key", where key matches its id member or
        /// its object's name (DinosaurItem:3 is the item of dinosaur 3).
        /// </summary>
        public static Component Select(string spec)
        {
            // At most two parts, so a key may itself hold ':'.
            var parts = spec.Split(':', 2);
            // OrderBy sorts false before true, so enabled Behaviours and non-Behaviours come
            // first. It is stable, so ties keep FindObjectsOfType order, and a disabled component
            // is returned only when nothing else matches.
            var active = Object.FindObjectsOfType(FindType(parts[0])).Cast<Component>()
                .Where(c => c.gameObject.activeInHierarchy && (parts.Length == 1 || Key(c) == parts[1]))
                .OrderBy(c => c is Behaviour b && !b.enabled).ToList();
            if (active.Count == 0)
            {
                throw new CommandError("no active " + spec + " (not open or hidden)");
            }
            return active[0];
        }

        static Type FindType(string name)
        {
            // The game's assembly is searched before the engine's, and the namespace is ignored,
            // so the first Component type with that simple name wins.
            var type = new[] { typeof(GameMgr).Assembly, typeof(GameObject).Assembly }
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return type ?? throw new CommandError("no component type " + name);
        }

        static string Key(Component c)
        {
            // A field named id wins over a property; with neither, or a null value, the key is the
            // object's name.
            var field = c.GetType().GetField("id", Members);
            var property = c.GetType().GetProperty("id", Members);
            var value = field != null ? field.GetValue(c) : property?.GetValue(c);
            return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : c.gameObject.name;
        }

        /// <summary>
        /// Calls the public method as its button would, with the words as arguments; On[Name]BtnClick
        /// is refused while its button btn[Name] is not interactable, as the screen would refuse it.
        /// </summary>
        static void Click(Component target, string method, string[] args)
        {
            var button = Regex.Match(method, "^On(.+)BtnClick$");
            // OnPlayBtnClick checks field btnPlay; when that field is missing or holds no Button,
            // the call goes ahead unchecked.
            if (button.Success && target.GetType().GetField("btn" + button.Groups[1].Value, Members)?.GetValue(target) is Button b && !b.interactable)
            {
                throw new CommandError(method + ": btn" + button.Groups[1].Value + " is not interactable");
            }
            // The first public method of that name whose parameters can take this many words: no
            // more than all of them and at least the required ones. Overloads are tried in
            // GetMethods order.
            var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x =>
                x.Name == method && args.Length <= x.GetParameters().Length &&
                args.Length >= x.GetParameters().Count(p => !p.IsOptional));
            if (m == null)
            {
                throw new CommandError(target.GetType().Name + " has no public " + method + " taking " + args.Length + " argument(s)");
            }
            var ps = m.GetParameters();
            // Parameters past the given words take their declared default values.
            var values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            m.Invoke(target, values);
        }

        /// <summary>Types text into an InputField or moves a Slider; other members take the value.</summary>
        static void Set(Component target, string member, string value)
        {
            var field = target.GetType().GetField(member, Members);
            // The property is looked up only when no field has that name.
            var property = field == null ? target.GetType().GetProperty(member, Members) : null;
            if (field == null && property == null)
            {
                throw new CommandError(target.GetType().Name + " has no member " + member);
            }
            var current = field != null ? field.GetValue(target) : property.GetValue(target);
            // When the member holds an InputField or Slider, the value goes into that control
            // rather than replacing the reference. A null member falls to the default case and is
            // parsed to its declared type.
            switch (current)
            {
                case InputField input:
                    input.text = value;
                    break;
                case Slider slider:
                    slider.value = Number(value);
                    break;
                default:
                    var parsed = Parse(value, field?.FieldType ?? property.PropertyType);
                    if (field != null)
                    {
                        field.SetValue(target, parsed);
                    }
                    else
                    {
                        property.SetValue(target, parsed);
                    }
                    break;
            }
        }

        static object Parse(string s, Type type)
        {
            if (type == typeof(string))
            {
                return s;
            }
            if (type.IsEnum)
            {
                // Case-insensitive, and Enum.Parse also accepts a numeric string.
                return Enum.Parse(type, s, true);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A bare key is prefixed with the wanted type, so "3" for a DinosaurItem parameter
                // selects "DinosaurItem:3".
                return Select(s.Contains(':') ? s : type.Name + ":" + s);
            }
            // Anything else goes through Convert.ChangeType. Its failures are not CommandErrors,
            // so Main prints them with their type name and stack frame.
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A command that cannot run as typed (unknown word, nothing open to click).</summary>
    class CommandError : Exception
    {
        public CommandError(string message) : base(message)
        {
        }
    }
}
