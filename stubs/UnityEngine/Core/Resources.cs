// Stand-in for UnityEngine.Resources and TextAsset: text files from the Resources folder beside the build; anything else a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;

        public TextAsset() { data = new byte[0]; }
        internal TextAsset(byte[] data) { this.data = data; }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // An untyped load gets the kind of asset its folder holds (materials and physics materials have their own), else a prefab.
        static readonly Dictionary<string, Type> folderTypes = new Dictionary<string, Type> { { "Materials", typeof(Material) }, { "PhysicsMaterials", typeof(PhysicMaterial) } };

        public static Object Load(string path)
        {
            Type type;
            return Load(path, folderTypes.TryGetValue(path.Split('/')[0], out type) ? type : typeof(Object));
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset) return asset;
            asset = Make(path, systemTypeInstance);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        /// <summary>
        /// Unity gives null for a path with no asset; this stub gives null only for a missing
        /// TextAsset or an abstract type, and otherwise a new blank object named after the path.
        /// </summary>
        static Object Make(string path, Type type)
        {
            string file = FindFile(path);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (type == typeof(TextAsset)) return null;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, false);
                if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
                if (type == typeof(Transform)) return prefab.transform;
                Component c = (Component)Cloner.Create(type);
                c.Bind(prefab);
                prefab.components.Add(c);
                return c;
            }
            if (type.IsAbstract) return null;
            Object placeholder = Cloner.Create(type);
            placeholder.name = name;
            return placeholder;
        }

        // The file <path>.<extension> under Resources beside the build, with names matched regardless of case as Unity does.
        static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string next = Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (next == null) return null;
                dir = next;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            string[] found = Array.FindAll(Directory.GetFiles(dir), f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"));
            Array.Sort(found, StringComparer.Ordinal);
            return found.Length > 0 ? found[0] : null;
        }

        internal static void Reset() { loaded.Clear(); }
    }
}
