// Stands in for audio: nothing is heard; each clip is printed as it starts ("sound <clip> (volume v)", v as heard: the source's volume times AudioListener.volume).
using System.Globalization;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Each clip lasts one second unless set internally, so a non-looping source stops counting
        /// as playing after a second; Unity uses the clip's real duration.
        /// </summary>
        public float length { get; internal set; } = 1;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        [System.NonSerialized] double end = -1;
        public bool isPlaying => end >= 0 && (loop || Engine.now < end - 1e-6);

        static void Print(AudioClip c, float v) => EngineHost.Output?.Invoke($"sound {c.name} (volume {(v * AudioListener.volume).ToString("0.##", CultureInfo.InvariantCulture)})");
        bool Playable(AudioClip c)
        {
            if (c && !(enabled && gameObject.activeInHierarchy)) Debug.LogWarning("Can not play a disabled audio source");
            return c && enabled && gameObject.activeInHierarchy;
        }
        public void Play()
        {
            if (!Playable(clip)) return;
            end = Engine.now + clip.length;
            Print(clip, mute ? 0 : volume);
        }
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (Playable(clip)) Print(clip, mute ? 0 : volume * volumeScale); }
        public void Stop() => end = -1;
        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();
    }
}
