// Stand-in for Unity's assets and Resources: ScriptableObject, Sprite, AudioClip, Material, Shader. Resources reads
// Application.dataPath/Resources: a ScriptableObject from <path>.json (JsonUtility rules; Odin's for a
// SerializedScriptableObject), a Sprite/AudioClip/Material/GameObject as a blank placeholder named after a file with
// that base name (any extension), else null. The same path gives the same instance until Engine.Reset. No textures,
// sound data, shaders or asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sirenix.OdinInspector;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly HashSet<string> keywords = new HashSet<string>();

        internal Material() { }

        public Material(Material source)
        {
            floats = new Dictionary<int, float>(source.floats);
            keywords = new HashSet<string>(source.keywords);
            name = source.name;
        }

        public void SetFloat(string name, float value) => floats[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0f;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        Shader() { }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<Object, string> paths = new Dictionary<Object, string>(ReferenceEqualityComparer.Instance);
        static readonly string[] audio = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".bmp" };

        public static Object Load(string path) => LoadAsset(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => LoadAsset(path, typeof(T)) as T;
        /// <summary>
        /// Loads at once and hands back a request that is already done, unlike Unity, which loads
        /// the asset in the background over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Load(path));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Application.dataPath, "Resources", path);
            if (!Directory.Exists(dir)) return new T[0];
            bool json = typeof(ScriptableObject).IsAssignableFrom(typeof(T));
            return Directory.GetFiles(dir)
                .Where(f => json ? f.EndsWith(".json") : !f.EndsWith(".meta"))
                .Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load<T>(path.TrimEnd('/') + "/" + n)).Where(a => a != null).ToArray();
        }

        /// <summary>
        /// Does nothing in this stub: the asset stays in the cache and keeps its state. Unity
        /// unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Unloads nothing and returns an operation that is already done, unlike Unity, which frees
        /// unreferenced assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static string PathOf(Object asset) => paths.TryGetValue(asset, out string p) ? p : null;

        internal static void ClearCache()
        {
            cache.Clear();
            paths.Clear();
        }

        internal static Object LoadAsset(string path, Type type)
        {
            if (cache.TryGetValue(path, out Object cached) && cached && type.IsInstanceOfType(cached)) return cached;
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*")
                .Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta")).ToArray();
            if (files.Length == 0) return null;
            string name = Path.GetFileName(full);
            if (type == typeof(Object))
            {
                string ext = Path.GetExtension(files[0]).ToLowerInvariant();
                type = audio.Contains(ext) ? typeof(AudioClip) : images.Contains(ext) ? typeof(Sprite)
                    : ext == ".mat" ? typeof(Material) : ext == ".prefab" ? typeof(GameObject) : null;
            }
            Object asset;
            if (type == null) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(full + ".json")) return null;
                asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                Remember(path, asset);
                Serial.Populate(Serial.Parse(File.ReadAllText(full + ".json")), asset, asset is SerializedScriptableObject);
                return asset;
            }
            if (type == typeof(GameObject)) asset = new GameObject(name, true);
            else if (type == typeof(Sprite)) asset = new Sprite { name = name };
            else if (type == typeof(AudioClip)) asset = new AudioClip { name = name };
            else if (type == typeof(Material)) asset = new Material { name = name };
            else return null;
            Remember(path, asset);
            return asset;
        }

        static void Remember(string path, Object asset)
        {
            cache[path] = asset;
            paths[asset] = path;
        }
    }
}
