// Stands in for Unity's player loop: the scene's objects, life-cycle messages, frames, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Component> comps = new();
        internal static List<Component> building;
        internal static bool prefabMode;
        internal static long frame, eofPass;
        internal static double now;
        internal static readonly List<(Object obj, double at)> destroys = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly Dictionary<string, Action> scenes = new();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new();
        internal static readonly Dictionary<string, GameObject> builtPrefabs = new();
        internal static string pendingScene;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new();

        internal static Component Add(GameObject g, Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t) && g.comps.Count > 0)
            {
                var old = g.transform;
                if (t == typeof(Transform) || old is RectTransform) return old;
                var rt = new RectTransform { go = g };
                rt.CopyFrom(old);
                rt.parentT = old.parentT;
                rt.kids.AddRange(old.kids);
                foreach (var k in rt.kids) k.parentT = rt;
                if (old.parentT is not null) old.parentT.kids[old.parentT.kids.IndexOf(old)] = rt;
                g.comps[0] = rt;
                old.destroyed = true;
                if (!g.isPrefab) comps.Add(rt);
                return rt;
            }
            if (typeof(UI.Graphic).IsAssignableFrom(t)) Add(g, typeof(RectTransform)); // Graphic's [RequireComponent(typeof(RectTransform))]
            var c = (Component)Activator.CreateInstance(t, true);
            if (t.Assembly != typeof(Engine).Assembly) Object.InitFields(c);
            c.go = g;
            g.comps.Add(c);
            if (g.isPrefab) return c;
            comps.Add(c);
            if ((c is Behaviour || c is ParticleSystem) && g.activeInHierarchy) { if (building != null) building.Add(c); else Wake(c); }
            return c;
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (c is ParticleSystem p) { p.Awoken(); return; }
            if (c is not Behaviour b) return;
            if (!b.awake) { b.awake = true; Send(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Enable(b);
        }
        internal static void Enable(Behaviour b) { if (b.on) return; b.on = true; Send(b, "OnEnable"); }
        internal static void Disable(Behaviour b) { if (!b.on) return; b.on = false; Send(b, "OnDisable"); }

        // g's activeInHierarchy has become `on`.
        internal static void Activated(GameObject g, bool on)
        {
            if (g.isPrefab) return;
            foreach (var c in g.comps.ToArray())
                if (!on) { if (c is Behaviour b) { Disable(b); StopCoroutines(b); } else if (c is ParticleSystem p) p.Halt(); }
                else if (building != null && !(c is Behaviour { awake: true })) building.Add(c);
                else Wake(c);
            foreach (var k in g.transform.kids.ToArray()) if (k.gameObject.self) Activated(k.gameObject, on);
        }

        internal static void EndBuild()
        {
            var q = building;
            building = null;
            foreach (var b in q) Wake(b);
        }

        internal static MethodInfo Method(Type t, string name, bool arg)
        {
            if (methods.TryGetValue((t, name, arg), out var m)) return m;
            for (var c = t; m == null && c != null && c != typeof(Behaviour) && c != typeof(Component); c = c.BaseType)
                foreach (var mi in c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1 && (m == null || (mi.GetParameters().Length == 1) == arg)) m = mi;
            return methods[(t, name, arg)] = m;
        }

        // Calls the message on the component when it has it; an IEnumerator result runs as a coroutine. Exceptions are logged, as Unity does.
        internal static bool Send(Component c, string name, object arg = null, bool hasArg = false)
        {
            var m = Method(c.GetType(), name, hasArg);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        internal static void StopCoroutines(Behaviour b) { foreach (var c in coroutines) if (c.owner == (object)b) c.Stop(); }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    if (g.activeInHierarchy) Activated(g, false);
                    Kill(g);
                    g.transform.parentT?.kids.Remove(g.transform);
                    break;
                case Component c:
                    if (c is Behaviour b) { Disable(b); StopCoroutines(b); if (b.awake) Send(b, "OnDestroy"); }
                    c.go.comps.Remove(c);
                    c.destroyed = true;
                    break;
                default: o.destroyed = true; break;
            }
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is Behaviour b) { StopCoroutines(b); if (b.awake) Send(b, "OnDestroy"); }
            foreach (var k in g.transform.kids.ToArray()) Kill(k.gameObject);
            foreach (var c in g.comps) c.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        static bool Live(Behaviour b) => !b.destroyed && b.on;

        internal static void Frame()
        {
            frame++;
            // Time advances by a fixed 1/60 s on each frame here, whereas Unity's time follows the
            // real frame time, so any number of Frame calls stands for that many sixtieths of a
            // second (60 calls make 1.0).
            now += 1.0 / 60;
            comps.RemoveAll(c => c.destroyed);
            var snap = comps.OfType<Behaviour>().ToArray();
            foreach (var b in snap) if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            // Physics2D.Step runs exactly once per frame here, whereas Unity steps 2D physics at
            // its fixed timestep, which can be zero, one or several times in a frame.
            Physics2D.Step();
            if (Pointer.mouseDown && Input.held) Pointer.mouseDown.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            // This loop sends only Start and Update each frame, while Unity also sends FixedUpdate
            // and LateUpdate, which are never called here.
            foreach (var b in snap) if (Live(b) && b.started) Send(b, "Update");
            foreach (var c in coroutines.ToArray()) if (c.Ready && c.owner) c.Resume();
            eofPass++;
            foreach (var c in coroutines.ToArray()) if (c.ReadyAtEndOfFrame && c.owner) c.Resume();
            coroutines.RemoveAll(c => c.done);
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroys.Where(d => d.at <= now + 1e-6).ToArray();
                if (due.Length == 0) break;
                destroys.RemoveAll(d => d.at <= now + 1e-6);
                foreach (var d in due) DestroyNow(d.obj);
            }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
            Input.EndFrame();
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parentT is null && !g.keep) DestroyNow(g);
            EngineHost.Output?.Invoke("scene " + name);
            var outer = building != null;
            if (!outer) building = new List<Component>();
            build();
            if (!outer) EndBuild();
        }

        internal static GameObject Prefab(string name)
        {
            if (builtPrefabs.TryGetValue(name, out var g) && g) return g;
            if (!prefabs.TryGetValue(name, out var build)) return null;
            var was = prefabMode;
            prefabMode = true;
            try { g = build(); } finally { prefabMode = was; }
            return builtPrefabs[name] = g;
        }

        internal static void Reset()
        {
            building = null;
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parentT is null) DestroyNow(g);
            objects.Clear(); comps.Clear(); destroys.Clear(); coroutines.Clear(); builtPrefabs.Clear();
            pendingScene = null;
            frame = eofPass = 0; now = 0;
            Physics2D.contacts.Clear();
            Pointer.Reset();
            Input.Reset();
            AudioListener.volume = 1;
            PlayerPrefs.Load();
        }
    }
}
