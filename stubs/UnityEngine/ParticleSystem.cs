// Stands in for ParticleSystem: no particles; play, stop and clear are printed ("particle <object> play").
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) => this.ps = ps;
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
        }
        float m_Duration = 5;
        bool m_Loop = true, m_PlayOnAwake = true;
        [System.NonSerialized] double start = -1;
        public MainModule main => new(this);
        /// <summary>
        /// A non-looping system stops counting as playing once its duration has passed since Play;
        /// in Unity, isPlaying also stays true while emitted particles are alive.
        /// </summary>
        public bool isPlaying => start >= 0 && (m_Loop || Engine.now < start + m_Duration - 1e-6);

        void Each(bool withChildren, System.Action<ParticleSystem> f)
        {
            // only systems on active objects run, as in Unity
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) if (p.gameObject.activeInHierarchy) f(p);
        }
        void Print(string what) => EngineHost.Output?.Invoke($"particle {name} {what}");
        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { if (!p.isPlaying) p.start = Engine.now; p.Print("play"); });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => { if (p.isPlaying) { p.start = -1; p.Print("stop"); } });
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => Each(withChildren, p => p.Print("clear"));
        internal void Awoken() { if (m_PlayOnAwake && !isPlaying) Play(false); }
        internal void Halt() => start = -1;
    }
}
