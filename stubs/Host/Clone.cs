// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of objects and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static partial class Host
    {
        internal static readonly Assembly StandIn = typeof(Object).Assembly;
        internal static bool IsGameScript(Type t) => typeof(Component).IsAssignableFrom(t) && t.Assembly != StandIn;

        /// Copies an object (a whole hierarchy for a GameObject or component) into the scene, references
        /// inside the copy pointing at the copy, then sends Awake/OnEnable as Unity's Instantiate does.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> pose = null)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                // For an asset that is neither a GameObject nor a component, every field of its
                // own types is copied, serialized or not. Unity's Instantiate copies serialized
                // data only.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (var f in OwnFields(original.GetType(), typeof(Object)))
                    f.SetValue(copy, CopyValue(f.GetValue(original), new Dictionary<object, object>(ReferenceEqualityComparer.Instance), false));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            root.name = src.name + "(Clone)";
            if (parent == null && src.transform.parent != null)
            {
                root.transform.position = src.transform.position;
                root.transform.rotation = src.transform.rotation;
            }
            root.transform.SetParent(parent, worldPositionStays);
            pose?.Invoke(root.transform);
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.inScene = true;
                GameObject.scene.Add(t.gameObject);
            }
            ActiveChanged(root, false);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, true)
            {
                activeFlag = src.activeFlag, layer = src.layer, tag = src.tag
            };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static IEnumerable<FieldInfo> OwnFields(Type type, Type stop)
        {
            for (var t = type; t != null && t != stop; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // Fields Unity serializes on a game script: public or [SerializeField], of a type Unity can store.
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
            && Storable(f.FieldType);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool Storable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsArray && Storable(t.GetElementType()) || IsList(t) && Storable(t.GetGenericArguments()[0])
            || t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;

        // Game scripts copy their serialized fields (as Unity); stand-in components copy all their state.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool game = IsGameScript(from.GetType());
            foreach (var f in OwnFields(from.GetType(), typeof(Component)))
            {
                if (f.DeclaringType == typeof(Transform) && f.FieldType != typeof(Vector3) && f.FieldType != typeof(Quaternion)) continue;
                if (game && !IsSerialized(f)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map, game));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool game)
        {
            if (v == null || v is string || v is Delegate || v is Type || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            var type = v.GetType();
            if (v is Array a)
            {
                var arr = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = arr;
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, game), i);
                return arr;
            }
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            map[v] = copy;
            // Nested plain objects keep all their fields, and map keeps shared references and
            // cycles shared in the copy. Unity's serializer copies only the serialized fields of
            // such objects and gives each reference its own copy.
            foreach (var f in OwnFields(type, null)) f.SetValue(copy, CopyValue(f.GetValue(v), map, game));
            return copy;
        }
    }
}
