// Stands in for UnityEngine.GameObject: activity, components, Find, tags, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new();
        internal bool self = true, isPrefab, keep;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isPrefab = Engine.prefabMode;
            if (!isPrefab) Engine.objects.Add(this);
            Engine.Add(this, typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (self == value) return;
            var before = activeInHierarchy;
            self = value;
            if (before != activeInHierarchy) Engine.Activated(this, !before);
        }

        public Component AddComponent(Type componentType) => Engine.Add(this, componentType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Below(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Below(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>(bool includeInactive) => Above(includeInactive).OfType<T>().FirstOrDefault();

        IEnumerable<Component> Below(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in comps.ToArray()) yield return c;
            foreach (var k in transform.kids.ToArray())
                foreach (var c in k.gameObject.Below(inactive)) yield return c;
        }
        IEnumerable<Component> Above(bool inactive)
        {
            for (var t = transform; t is not null; t = t.parentT)
                if (inactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.comps.ToArray()) yield return c;
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            var n = 0;
            if (activeInHierarchy)
                foreach (var c in comps.ToArray())
                    if (c is MonoBehaviour && !c.destroyed && Engine.Send(c, methodName, value, true)) n++;
            if (n == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            var abs = name.StartsWith("/");
            var parts = (abs ? name.Substring(1) : name).Split('/');
            foreach (var g in Engine.objects.ToArray())
            {
                if (g.destroyed || g.name != parts[0] || !g.activeInHierarchy || (abs && g.transform.parentT is not null)) continue;
                var t = g.transform;
                for (int i = 1; i < parts.Length && t is not null; i++) t = t.Child(parts[i], true);
                if (t is not null) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// Any tag string is searched for here, and one that matches nothing gives null, unlike
        /// Unity, which throws when the tag is not defined in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
    }
}
