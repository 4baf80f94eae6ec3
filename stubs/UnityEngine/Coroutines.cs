// Stands in for Unity's coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForFixedUpdate { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal bool done, eof;
        internal long frame, eofPass;
        internal double at;
        readonly Stack<IEnumerator> stack = new();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }

        // Runs to the next yield and records what it waits for.
        internal void Resume()
        {
            eof = false; at = 0;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                // Any other yielded value, such as null, a WaitForFixedUpdate or a Coroutine, only
                // waits one frame here; Unity resumes after the next fixed step, or when that
                // coroutine ends.
                switch (top.Current)
                {
                    case IEnumerator e: stack.Push(e); continue;
                    case WaitForSeconds w: at = Engine.now + w.seconds; break;
                    case WaitForEndOfFrame: eof = true; eofPass = Engine.eofPass; break;
                }
                frame = Engine.frame;
                return;
            }
            done = true;
        }

        internal bool Ready => !done && !eof && Engine.frame > frame && Engine.now >= at - 1e-6;
        internal bool ReadyAtEndOfFrame => !done && eof && eofPass < Engine.eofPass;
        internal void Stop() { done = true; stack.Clear(); }
    }
}
