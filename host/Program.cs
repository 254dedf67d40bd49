/*
 * Starts a local game server, builds the scene, then drives the game from standard input, one
 * command per line. The data directory comes from an optional --data argument. Each line is split
 * into words, with double quotes grouping words, and echoed before it runs. Commands that act on
 * the game advance one or more fixed frames. Find turns a path into an object, and Tap and Resolve
 * reach component members by reflection. Format and PrintTree render what show and tree read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The host example: builds the scene, runs the frames and reads commands from standard input (see README).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Length of every frame the host runs, 1/30 s. Each acting command advances exactly one
        /// such frame, and frames n advances n of them.
        /// </summary>
        const float kFrame = 1f / 30f;

        public static int Main(string[] args)
        {
            // Stopping at i + 1 < args.Length means a trailing --data with no value is ignored. If
            // --data appears twice, the later value wins, and the path is made absolute before
            // use.
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
            Directory.CreateDirectory(Application.persistentDataPath);
            WWW.ServerHost = "127.0.0.1:" + GameServers.GameServer.Start().Port;

            Scene.Build();
            string line;
            // Reading stops either when the game sets IsQuitting or when standard input ends.
            while (!Application.IsQuitting && (line = Console.ReadLine()) != null)
            {
                List<string> words = Split(line);
                // Blank lines and lines whose first word starts with # are skipped without being
                // echoed. Every other line is echoed so its output can be matched to it.
                if (words.Count == 0 || words[0].StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    if (!Run(words)) break;
                }
                catch (Exception e)
                {
                    // Commands reach game code through MethodInfo.Invoke, which wraps the game's
                    // exception in TargetInvocationException, so the inner message is printed
                    // instead. An error only prints; the loop then reads the next line.
                    Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
                }
            }
            Console.WriteLine(Application.IsQuitting ? "(the game quit)" : "(end of input)");
            return 0;
        }

        static bool Run(List<string> words)
        {
            // Commands that change the game run one frame afterwards, so the game processes the
            // change before the next command. show and tree only read state and advance no time,
            // and quit is the only case that returns false.
            switch (words[0])
            {
                case "frames":
                    EngineLoop.RunFrames(words.Count > 1 ? int.Parse(words[1]) : 1, kFrame);
                    break;
                case "key":
                    // The word is parsed as a KeyCode member name, so an unknown name throws and
                    // is reported as an error.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    EngineLoop.RunFrame(kFrame);
                    break;
                case "tap":
                    Tap(Find(words[1]), words.Count > 2 ? words[2] : null, words.Skip(3).ToList());
                    EngineLoop.RunFrame(kFrame);
                    break;
                case "type":
                    Find(words[1]).GetComponent<TMPro.TMP_InputField>().text = words.Count > 2 ? words[2] : "";
                    EngineLoop.RunFrame(kFrame);
                    break;
                case "collide":
                    // The first object receives OnCollisionEnter with a Collision built from the
                    // second object.
                    EngineLoop.SendMessage(Find(words[1]), "OnCollisionEnter", new Collision(Find(words[2])));
                    EngineLoop.RunFrame(kFrame);
                    break;
                case "trigger":
                    // The first object receives OnTriggerEnter with the first Collider found on
                    // the second object or its children. If it has none, null is sent.
                    EngineLoop.SendMessage(Find(words[1]), "OnTriggerEnter", Find(words[2]).GetComponentInChildren<Collider>());
                    EngineLoop.RunFrame(kFrame);
                    break;
                case "show":
                    Console.WriteLine(words[2] + " = " + Format(Resolve(Find(words[1]), words[2])));
                    break;
                case "tree":
                    PrintTree(words.Count > 1 ? Find(words[1]).transform : null);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: frames [n] | key <KeyCode> | tap <path> [Component.Method [args]] | type <path> [text] | collide <pathA> <pathB> | trigger <pathA> <pathB> | show <path> <Component.member[.member]> | tree [path] | quit");
                    break;
            }
            return true;
        }

        // A path as GameObject.Find takes it; a part "name[i]" picks the i-th child of that name (e.g. one of the sectors)
        // under the parent of the first object the path up to it finds.
        static GameObject Find(string path)
        {
            // For A/B/C[1]/D, GameObject.Find("A/B/C") locates some C and go becomes its parent B.
            // The parts C[1] and D then pick B's second child named C, and that child's first
            // child named D.
            int cut = path.IndexOf('[');
            // When the bracketed part names a root object, it has no parent, so go is null and the
            // lookup throws below.
            GameObject go = cut < 0 ? GameObject.Find(path) : GameObject.Find(path.Substring(0, cut))?.transform.parent?.gameObject;
            if (cut >= 0 && go != null)
                foreach (string part in path.Substring(path.LastIndexOf('/', cut) + 1).Split('/'))
                {
                    // TrimEnd then Split turns "C[1]" into {"C", "1"}, and a plain "D" into {"D"},
                    // which takes index 0.
                    string[] name = part.TrimEnd(']').Split('[');
                    var children = go.transform.Cast<Transform>().Where(t => t.gameObject.name == name[0]).ToList();
                    int index = name.Length > 1 ? int.Parse(name[1]) : 0;
                    // An index past the number of children with that name ends the walk with null.
                    go = index < children.Count ? children[index].gameObject : null;
                    if (go == null) break;
                }
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }

        // A tap on a button runs its onClick (on a pointer handler, its OnPointerClick); Component.Method calls that method (a button's or animation's handler).
        static void Tap(GameObject go, string target, List<string> args)
        {
            // Without a target, a Button takes priority over a pointer handler on the same object.
            // A pointer handler gets a fresh PointerEventData.
            if (target == null)
            {
                var button = go.GetComponent<UnityEngine.UI.Button>();
                var pointer = go.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>();
                if (button == null && pointer == null) throw new ArgumentException(go.name + " has no button");
                if (button != null) button.onClick.Invoke();
                else pointer.OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
                return;
            }
            // The target must be Component.Method. Without a dot, parts[1] does not exist and the
            // call throws, which Main reports.
            string[] parts = target.Split('.');
            Component c = ComponentOf(go, parts[0]);
            // Overloads are told apart only by parameter count. The first method of that name
            // taking as many parameters as there are arguments is used, private ones included.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == args.Count);
            if (m == null) throw new ArgumentException(parts[0] + " has no method " + parts[1] + " taking " + args.Count + " arguments");
            // Each remaining word is converted, in order, to its parameter's type by Convert.
            object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            // A coroutine handler (such as an intro's process) runs as a coroutine of its component.
            if (m.Invoke(c, values) is System.Collections.IEnumerator routine)
                ((MonoBehaviour)c).StartCoroutine(routine);
        }

        /// <summary>
        /// Enums parse by member name, and the word null becomes null only for reference types.
        /// Anything else goes through ChangeType with the invariant culture, so "1.5" gives 1.5 for
        /// a float on any locale.
        /// </summary>
        static object Convert(string s, Type t)
        {
            if (t.IsEnum) return Enum.Parse(t, s);
            if (s == "null" && !t.IsValueType) return null;
            return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        static Component ComponentOf(GameObject go, string typeName)
        {
            // Matches the simple type name without namespace. When several components share that
            // name, it takes the first in component order.
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == typeName);
            if (c == null) throw new ArgumentException(go.name + " has no " + typeName);
            return c;
        }

        // Component.member.member...: fields, properties or parameterless methods, public or not.
        static object Resolve(GameObject go, string path)
        {
            // The first part names a component. Each later part replaces the value with a member
            // of the current value's runtime type: Comp.a.b reads a on the component, then b on
            // that result.
            string[] parts = path.Split('.');
            object value = ComponentOf(go, parts[0]);
            foreach (string name in parts.Skip(1))
            {
                // A null partway through stops the walk and shows null instead of throwing.
                if (value == null) return null;
                Type t = value.GetType();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
                FieldInfo f = null; PropertyInfo p = null; MethodInfo m = null;
                // Base types are walked by hand because private members declared on a base class
                // are not found through the derived type; FlattenHierarchy only affects static
                // members. Fields win over properties, properties over methods, and the nearest
                // type declaring any of them wins.
                for (Type s = t; s != null && f == null && p == null && m == null; s = s.BaseType)
                {
                    f = s.GetField(name, flags);
                    p = f == null ? s.GetProperty(name, flags) : null;
                    // Only methods with no parameters match.
                    m = f == null && p == null ? s.GetMethod(name, flags, null, Type.EmptyTypes, null) : null;
                }
                if (f != null) value = f.GetValue(value);
                else if (p != null) value = p.GetValue(value);
                else if (m != null) value = m.Invoke(value, null);
                else throw new ArgumentException(t.Name + " has no member " + name);
            }
            return value;
        }

        static string Format(object value)
        {
            // Strings are checked before IEnumerable because a string is enumerable. Dictionaries
            // are checked before lists so they print as key: value pairs. Transform is excluded
            // because enumerating it yields its children.
            if (value == null) return "null";
            if (value is string s) return "\"" + s + "\"";
            if (value is System.Collections.IDictionary d)
                return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Format(k) + ": " + Format(d[k]))) + "}";
            if (value is System.Collections.IEnumerable e && !(value is Transform))
                return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            // Game data objects print as their type name with their Key.
            if (value is GameDataEditor.IGDEData g) return g.GetType().Name + "(" + g.Key + ")";
            // Structs that are not primitives, enums or UnityEngine types print their public
            // fields recursively, such as {a: 1, b: "x"}. Everything else falls to invariant
            // ToString.
            if (value.GetType().IsValueType && !value.GetType().IsPrimitive && !value.GetType().IsEnum && value.GetType().Namespace != "UnityEngine")
                return "{" + string.Join(", ", value.GetType().GetFields().Select(f => f.Name + ": " + Format(f.GetValue(value)))) + "}";
            return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        static void PrintTree(Transform root)
        {
            // Without a root, the top-level objects come from GameObject's private static Roots
            // field. If that value is not an IEnumerable<GameObject>, nothing is printed. The
            // roots are copied to a list before printing.
            IEnumerable<Transform> tops = root != null ? new[] { root } :
                typeof(GameObject).GetField("Roots", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) is IEnumerable<GameObject> roots
                    ? roots.Select(r => r.transform).ToList() : Enumerable.Empty<Transform>();
            foreach (Transform t in tops) Print(t, 0);
        }

        static void Print(Transform t, int depth)
        {
            // Each level indents two more spaces. Inactive objects are marked, and the
            // non-Transform components are listed by type name, as in "  Panel (inactive) [Image,
            // Button]".
            var line = new StringBuilder(new string(' ', depth * 2)).Append(t.gameObject.name);
            if (!t.gameObject.activeSelf) line.Append(" (inactive)");
            string comps = string.Join(", ", t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            if (comps.Length > 0) line.Append(" [").Append(comps).Append("]");
            Console.WriteLine(line);
            foreach (Transform child in t) Print(child, depth + 1);
        }

        /// <summary>
        /// Splits on spaces outside double quotes; quotes only toggle quoting and are not kept. any
        /// records that a word has started, so runs of spaces add nothing while "" adds an empty
        /// word: type "A B" "" gives type, A B and an empty string. Tabs stay inside words.
        /// </summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line.Trim())
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (ch == ' ' && !quoted) { if (any) words.Add(current.ToString()); current.Clear(); any = false; }
                else { current.Append(ch); any = true; }
            }
            if (any) words.Add(current.ToString());
            return words;
        }
    }
}
