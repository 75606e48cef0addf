// Stands in for UnityEngine.Resources: a TextAsset is read from a file under RootFolder whose name without
// extension matches the path; any other asset is a blank placeholder (a prefab-like GameObject that is
// not in the scene, holding the asked component, or a new blank instance), the same one on every load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string RootFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (s_Loaded.TryGetValue(key, out Object asset) && asset) return asset;
            string file = FindFile(path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                asset = file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            else
                asset = Placeholder(path.Split('/').Last(), systemTypeInstance);
            return s_Loaded[key] = asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(RootFolder, path);
            if (!Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load((path.Length > 0 ? path.TrimEnd('/') + "/" : "") + Path.GetFileNameWithoutExtension(f), systemTypeInstance))
                .Where(o => o != null).ToArray();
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

        internal static void Unload() => s_Loaded.Clear();

        static string FindFile(string path)
        {
            string folder = Path.Combine(RootFolder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta"))
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true, type == typeof(RectTransform) ? new[] { type } : Type.EmptyTypes);
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)PlayerLoop.CreateInstance(type);
            asset.name = name;
            return asset;
        }
    }
}
