// Stand-in for the Unity engine (UnityEngine): Resources, reading text, assets and placeholder prefabs from
// the Resources folder beside the running program (see DESIGN.md, "Resources and placeholder prefabs").
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            if (!cache.TryGetValue(key, out var asset) || asset == null) cache[key] = asset = Make(path, type);
            return asset;
        }

        static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path), file = Path.Combine(Root, path);
            if (type == typeof(TextAsset))
            {
                var dir = new DirectoryInfo(Path.GetDirectoryName(file));
                var found = dir.Exists ? dir.GetFiles(name + ".*").FirstOrDefault(f => f.Extension != ".meta") : null;
                return found == null ? null : new TextAsset(File.ReadAllText(found.FullName)) { name = name };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".asset")) return null;
                var so = (Object)Activator.CreateInstance(type, true);
                JsonConvert.PopulateObject(File.ReadAllText(file + ".asset"), so);
                so.name = name;
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // A GameObject or component is always built here, as a placeholder when no prefab
                // file exists, whereas Unity's Resources.Load gives null for a path with no asset.
                var go = Prefabs.Build(name, file + ".prefab");
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            // Any other type gets a fresh blank instance named after the path and is never null,
            // unlike Unity, which returns null when no asset is found.
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
    }

    // Builds prefab templates: inactive objects outside the scene that Object.Instantiate copies.
    static class Prefabs
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Build(string name, string file)
        {
            var go = new GameObject(name, true, true);
            if (File.Exists(file)) Apply(go, JObject.Parse(File.ReadAllText(file)));
            else
            {
                var script = FindType(name);
                if (script != null && Host.IsGameScript(script)) go.AddComponent(script);
                AutoFill(go, new HashSet<string>());
            }
            return go;
        }

        // A component type by name, from the game's assemblies first, then the stand-ins.
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            try { Assembly.Load("Game"); } catch (IOException) { }
            var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == Host.StandIn || a.GetReferencedAssemblies().Any(r => r.Name == Host.StandIn.GetName().Name))
                .OrderBy(a => a == Host.StandIn);
            t = assemblies.SelectMany(a => a.GetTypes())
                .FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
            return types[name] = t;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var found = parent.transform.Find(name);
            if (found != null) return found.gameObject;
            var go = new GameObject(name, true, true);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Apply(GameObject go, JObject spec)
        {
            foreach (var n in spec["components"] ?? new JArray())
            {
                var t = FindType((string)n);
                if (t == null) Debug.LogError("Prefab component type not found: " + n);
                else if (go.GetComponent(t) == null) go.AddComponent(t);
            }
            if (spec["layer"] != null) go.layer = (int)spec["layer"];
            if (spec["tag"] != null) go.tag = (string)spec["tag"];
            if (spec["active"] != null) go.activeFlag = (bool)spec["active"];
            if (spec["position"] is JArray p) go.transform.localPosition = Vec(p);
            if (spec["rotation"] is JArray r) go.transform.localEulerAngles = Vec(r);
            if (spec["scale"] is JArray s) go.transform.localScale = Vec(s);
            foreach (var child in (spec["children"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                Apply(Child(go, child.Name), (JObject)child.Value);
            var set = new HashSet<string>();
            foreach (var field in (spec["fields"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                if (SetMember(go, field.Name, field.Value)) set.Add(field.Name);
            AutoFill(go, set);
        }

        static Vector3 Vec(JArray a) => new Vector3((float)a[0], (float)a[1], a.Count > 2 ? (float)a[2] : 0f);

        static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        static object RefOf(GameObject go, Type t) =>
            t == typeof(GameObject) ? go : (object)go.GetComponent(t) ?? go.AddComponent(t);

        static bool SetMember(GameObject go, string member, JToken value)
        {
            foreach (var c in go.components)
                for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    var f = t.GetField(member, flags);
                    if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        f.SetValue(c, Convert(go, member, f.FieldType, value));
                        return true;
                    }
                    var p = t.GetProperty(member, flags);
                    if (p?.SetMethod != null && p.SetMethod.IsPublic)
                    {
                        p.SetValue(c, Convert(go, member, p.PropertyType, value));
                        return true;
                    }
                }
            Debug.LogWarning("Prefab field not found: " + go.name + "." + member);
            return false;
        }

        static object Convert(GameObject go, string member, Type type, JToken value)
        {
            if (value is JObject spec && IsRef(type))
            {
                var child = Child(go, member);
                Apply(child, spec);
                return RefOf(child, type);
            }
            var elem = type.IsArray ? type.GetElementType() : Host.IsList(type) ? type.GetGenericArguments()[0] : null;
            if (value is JArray items && elem != null && IsRef(elem))
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                for (int i = 0; i < items.Count; i++)
                {
                    var child = Child(go, (string)items[i]["name"] ?? member + i);
                    Apply(child, (JObject)items[i]);
                    list.Add(RefOf(child, elem));
                }
                if (!type.IsArray) return list;
                var arr = Array.CreateInstance(elem, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (value is JArray v && (type == typeof(Vector3) || type == typeof(Vector2))) return type == typeof(Vector2) ? (Vector2)Vec(v) : (object)Vec(v);
            return value.ToObject(type);
        }

        // Serialized members of game scripts left unset: a blank child for GameObject, Transform and stand-in
        // component references (as an editor-wired prefab holds), empty lists, arrays and strings, new plain objects.
        static void AutoFill(GameObject go, HashSet<string> set)
        {
            foreach (var c in go.components.ToArray())
                for (var t = c.GetType(); t.Assembly != Host.StandIn; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (set.Contains(f.Name) || !Host.IsSerialized(f) || f.GetValue(c) is object v && !(v is Object o && o == null)) continue;
                        var ft = f.FieldType;
                        if (ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft)
                            || typeof(Component).IsAssignableFrom(ft) && ft.Assembly == Host.StandIn && !ft.IsAbstract
                               && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))
                            f.SetValue(c, RefOf(Child(go, f.Name), ft));
                        else if (ft == typeof(string)) f.SetValue(c, "");
                        else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft))
                            f.SetValue(c, Activator.CreateInstance(ft, true));
                    }
        }
    }
}
