// Stands in for what the Unity player itself does for a game: scenes and prefabs, frames, the pointer and keys, the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested;

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
        public static void RegisterPrefab(string name, Func<GameObject> build) => Engine.prefabs[name] = build;
        public static void LoadScene(string name) => Engine.LoadScene(name);

        public static void RunFrame() => Engine.Frame();
        public static void Wait(float seconds)
        {
            var end = Engine.now + seconds;
            while (Engine.now < end - 1e-6 && !QuitRequested) Engine.Frame();
        }

        public static Vector3 ScreenPosition(GameObject target) => Pointer.Screen(Pointer.Center(target));
        // returns what the press lands on: the target, what is drawn over it, or null
        public static GameObject PointerDown(GameObject target) { Pointer.Down(target); return Pointer.target; }
        public static void PointerMove(Vector3 screenPosition) => Pointer.Move(screenPosition);
        public static void PointerUp() => Pointer.Up();
        public static void KeyDown(KeyCode key) => Input.keys.Add(key);
        public static IEnumerable<KeyValuePair<string, object>> Prefs() => PlayerPrefs.All;

        public static void Reset()
        {
            Engine.Reset();
            QuitRequested = false;
        }
    }
}
