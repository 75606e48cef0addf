// Stands in for UnityEngine.Resources: a TextAsset is read from a file under RootFolder whose name without
// extension matches the path; a prefab is the one that the start registered under its path (Register), one asset
// whatever type it is loaded as, and LoadAll finds the prefabs under a folder; a path that holds no prefab gives null,
// as Unity does for a missing asset. Art (a sprite) is a blank placeholder, the same one on every load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string RootFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        // Stand-in entry: the prefab saved at Resources/<path> in the project; it leaves the scene and becomes an asset.
        public static void Register(string path, GameObject prefab)
        {
            PlayerLoop.MakeAsset(prefab);
            s_Prefabs[path] = prefab;
        }

        // Stand-in entry: a prefab that is not under Resources but that a prefab or a scene's object holds (a gun's bullet,
        // a sound): an asset too, which no scene load destroys.
        public static void RegisterHeld(GameObject prefab) => PlayerLoop.MakeAsset(prefab);

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object) || typeof(Component).IsAssignableFrom(systemTypeInstance))
                return s_Prefabs.TryGetValue(path, out GameObject prefab) ? AsType(prefab, systemTypeInstance) : null;
            var key = (path, systemTypeInstance);
            if (s_Loaded.TryGetValue(key, out Object asset)) return asset;
            if (systemTypeInstance == typeof(TextAsset))
            {
                string file = FindFile(path);
                asset = file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            else
            {
                asset = (Object)PlayerLoop.CreateInstance(systemTypeInstance);
                asset.name = path.Split('/').Last();
            }
            return s_Loaded[key] = asset;
        }

        // The prefabs registered under the folder and its subfolders that hold a T.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/') + "/";
            return s_Prefabs.Where(p => p.Key.StartsWith(folder, StringComparison.Ordinal)).OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => AsType(p.Value, typeof(T))).OfType<T>().ToArray();
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { m_Asset = Load(path, type) };
            request.Complete();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void Unload()
        {
            s_Prefabs.Clear();
            s_Loaded.Clear();
        }

        static Object AsType(GameObject prefab, Type type) =>
            type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);

        static string FindFile(string path)
        {
            string folder = Path.Combine(RootFolder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta"))
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }
    }
}
