// Stands in for Resources and TextAsset: prefabs the host registers by name; other assets from a Resources folder beside the program, or blank placeholders named by their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object { }

    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> assets = new();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        static Object Load(string path, Type t)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = Engine.Prefab(path);
                return t == typeof(GameObject) ? g : g ? g.GetComponent(t) : null;
            }
            if (assets.TryGetValue((t, path), out var a)) return a;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
            // A sprite with no file still yields a blank 100 by 100 one named by its path, and an
            // audio clip is always an empty clip; Unity returns null for a missing asset.
            a = t == typeof(AudioClip) ? new AudioClip() : t == typeof(Sprite) ? Image(file, path) : null;
            if (a is null) return null;
            a.name = path;
            return assets[(t, path)] = a;
        }

        static Object Image(string file, string path)
        {
            var tex = new Texture2D(100, 100) { name = path };
            if (file != null) tex.LoadImage(File.ReadAllBytes(file));
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
