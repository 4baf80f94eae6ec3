// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvents with runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new();
        // Listeners bound while a scene or prefab is built stand for the inspector's; only those are copied by Instantiate.
        [NonSerialized] HashSet<Delegate> persistent = new(ReferenceEqualityComparer.Instance);
        public void RemoveAllListeners() => calls.Clear();
        protected void Add(Delegate call) { calls.Add(call); if (Engine.building != null || Engine.prefabMode) persistent.Add(call); }
        // Listeners are called from a copy, so one may remove itself (or others) while invoked.
        protected IEnumerable<T> Calls<T>() => calls.ToArray().Cast<T>();
        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.calls = calls.Where(persistent.Contains).Select(c => Object.Rebind(c, map)).ToList();
            e.persistent = new(e.calls, ReferenceEqualityComparer.Instance);
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (var c in Calls<UnityAction>()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (var c in Calls<UnityAction<T0>>()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Calls<UnityAction<T0, T1>>()) c(arg0, arg1); }
    }
}
