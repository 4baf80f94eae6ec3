// Stands in for Unity's coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool done, eof;
        internal long frame, eofPass;
        internal double at;
        internal Coroutine waitFor;
        readonly Stack<IEnumerator> stack = new();
        List<Coroutine> waiters;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }

        // Runs to the next yield and records what it waits for.
        internal void Resume()
        {
            eof = false; waitFor = null; at = 0;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator e: stack.Push(e); continue;
                    case Coroutine c:
                        if (c.done) continue;
                        waitFor = c;
                        (c.waiters ??= new()).Add(this);
                        break;
                    case WaitForSeconds w: at = Engine.now + w.seconds; break;
                    case WaitForEndOfFrame: eof = true; eofPass = Engine.eofPass; break;
                }
                frame = Engine.frame;
                return;
            }
            done = true;
            if (waiters != null) foreach (var w in waiters) if (!w.done) w.Resume();
        }

        internal bool Ready => !done && !eof && waitFor == null && Engine.frame > frame && Engine.now >= at - 1e-6;
        internal bool ReadyAtEndOfFrame => !done && eof && eofPass < Engine.eofPass;
        internal void Stop() { done = true; stack.Clear(); }
    }
}
