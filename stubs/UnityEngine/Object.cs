// Stands in for UnityEngine.Object: names, null once destroyed, Destroy, DontDestroyOnLoad, Instantiate (deep clone with remapped references).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_Name;
        public virtual string name { get => m_Name; set => m_Name = value; }

        public static bool operator ==(Object x, Object y) => x is null ? y is null || y.destroyed : y is null ? x.destroyed : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (obj is not null) Engine.destroys.Add((obj, Engine.now + t)); }
        /// <summary>
        /// Only a GameObject is marked; a component passed here is ignored, while Unity keeps the
        /// component's GameObject and its hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { if (target is GameObject g) g.keep = true; }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return Engine.comps.Where(o => type.IsInstanceOfType(o) && !o.destroyed && (includeInactive || o.gameObject.activeInHierarchy)).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        static Object Clone(Object src)
        {
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var from = src as GameObject ?? ((Component)src).gameObject;
            var outer = Engine.building != null;
            if (!outer) Engine.building = new List<Component>();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(from, null, map, pairs);
            root.name = from.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            var t = root.transform;
            t.position = from.transform.position;
            t.eulerAngles = from.transform.eulerAngles;
            if (!outer) Engine.EndBuild();
            return (Object)map[src];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            g.self = s.activeSelf;
            map[s] = g;
            if (s.transform is RectTransform) Engine.Add(g, typeof(RectTransform));
            g.transform.CopyFrom(s.transform);
            map[s.transform] = g.transform;
            if (parent is not null) { g.transform.parentT = parent; parent.kids.Add(g.transform); }
            foreach (var c in s.comps)
                if (c is not Transform) { var d = Engine.Add(g, c.GetType()); map[c] = d; pairs.Add((c, d)); }
            foreach (var k in s.transform.kids) CloneTree(k.gameObject, g.transform, map, pairs);
            return g;
        }

        // What Unity serializes: public or [SerializeField] fields of serializable types (in the engine's own types, all but [NonSerialized]).
        static bool Serialized(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) == 0 &&
            (f.DeclaringType.Assembly == typeof(Object).Assembly || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            foreach (var f in Fields(s.GetType())) f.SetValue(d, CopyValue(f.GetValue(s), map));
        }

        // As Unity's serializer leaves them: no null strings, arrays, lists, events or serializable class instances.
        internal static void InitFields(object o, int depth = 0)
        {
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(o) != null) continue;
                var v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : depth < 7 ? New(t) : null;
                if (v != null && !(v is string || v is IList || v is UnityEventBase)) InitFields(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            // Jagged arrays and lists of lists still count as serializable here, but Unity's
            // serializer skips such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.Assembly == typeof(Object).Assembly || ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string or Delegate: return v;
                case UnityEventBase e: return e.CloneFor(map);
                case Array a:
                    var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                    return n;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(CopyValue(x, map));
                return l;
            }
            if (!Serializable(t)) return v;
            var c = New(t);
            CopyFields(v, c, map);
            return c;
        }

        // A listener bound to an object of the copy is bound again to its twin; a closure is cloned with its objects remapped.
        internal static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            var t = d.Target;
            if (t is Object o) return map.TryGetValue(o, out var n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d;
            var c = t == null ? t : CloneClosure(t, map);
            return c == t ? d : Delegate.CreateDelegate(d.GetType(), c, d.Method);
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CloneClosure(object c, Dictionary<object, object> map)
        {
            if (!c.GetType().IsDefined(typeof(CompilerGeneratedAttribute)) || c.GetType().IsValueType) return c;
            if (map.TryGetValue(c, out var done)) return done;
            object n = null;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var v = f.GetValue(c);
                var r = v is Object o ? (map.TryGetValue(o, out var m) ? m : v) : v != null && !(v is Delegate) && !v.GetType().IsValueType ? CloneClosure(v, map) : v;
                if (ReferenceEquals(r, v)) continue;
                n ??= map[c] = memberwise.Invoke(c, null);
                f.SetValue(n, r);
            }
            return n ?? c;
        }
    }
}
