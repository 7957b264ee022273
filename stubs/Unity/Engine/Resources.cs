// Stand-in for UnityEngine.Resources and TextAsset (Unity engine, not available here).
// Reads Assets/Resources/<path>.*: text files give a TextAsset, images a Texture2D or Sprite, a .view file a prefab (Views);
// a prefab with no file gives a placeholder, a material with no file a blank material.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] content;

        internal TextAsset(byte[] content)
        {
            this.content = content;
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(content).TrimStart('\uFEFF'); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".tga", ".gif" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static string Root
        {
            get { return Path.Combine(Settings.DataPath, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/');
            string dir = FindDir(Path.GetDirectoryName(path));
            string stem = Path.GetFileName(path);
            if (dir != null)
            {
                foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase))
                    {
                        Object asset = LoadFile(file, systemTypeInstance);
                        if (asset != null)
                        {
                            return asset;
                        }
                    }
                }
            }
            // Unity's Resources.Load returns null when nothing at the path matches the type; here
            // a request for an Object or a GameObject still gets a prefab.
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
            {
                // Prefabs are engine assets and are not in the repository: the stand-in gives a placeholder prefab.
                Object prefab;
                string key = "prefab|" + path;
                if (!cache.TryGetValue(key, out prefab) || prefab == null)
                {
                    // A prefab's view (Assets/Resources/<path>.view) gives its objects, components, fields and listeners.
                    string view = dir == null ? null : Directory.GetFiles(dir, "*.view").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase));
                    prefab = view != null ? Views.LoadPrefab(view, stem) : GameObject.CreatePlaceholderPrefab(stem);
                    cache[key] = prefab;
                }
                return prefab;
            }
            if (systemTypeInstance == typeof(Material))
            {
                // Materials are engine assets too: one with no file is a blank material (no shader, white).
                return Cached(path, "material", () => new Material((Shader)null));
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        static Object[] LoadAll(string path, Type type)
        {
            string dir = FindDir(path.Replace('\\', '/').Trim('/'));
            if (dir == null)
            {
                Object single = Load(path, type);
                return single != null && !(single is GameObject) ? new[] { single } : new Object[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, type))
                .Where(o => o != null)
                .ToArray();
        }

        // Resource paths are not case-sensitive in Unity; folders are matched the same way here.
        static string FindDir(string relative)
        {
            string dir = Root;
            foreach (string part in (relative ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(dir))
                {
                    return null;
                }
                string exact = Path.Combine(dir, part);
                dir = Directory.Exists(exact) ? exact : Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null)
                {
                    return null;
                }
            }
            return Directory.Exists(dir) ? dir : null;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (textExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
            {
                return Cached(file, "text", () => new TextAsset(File.ReadAllBytes(file)));
            }
            if (imageExtensions.Contains(ext))
            {
                if (type == typeof(Sprite))
                {
                    Texture2D texture = (Texture2D)LoadFile(file, typeof(Texture2D));
                    // Any image gives a sprite covering the whole picture with a centred pivot; in
                    // Unity a sprite loads only from an image imported as one, with the rect and
                    // pivot from its import settings.
                    return Cached(file, "sprite", () => Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
                }
                if (type.IsAssignableFrom(typeof(Texture2D)))
                {
                    return Cached(file, "texture", () =>
                    {
                        Texture2D texture = new Texture2D(2, 2);
                        texture.LoadImage(File.ReadAllBytes(file));
                        return texture;
                    });
                }
            }
            return null;
        }

        static Object Cached(string file, string kind, Func<Object> create)
        {
            Object asset;
            string key = kind + "|" + file;
            if (!cache.TryGetValue(key, out asset) || asset == null)
            {
                asset = create();
                asset.name = Path.GetFileNameWithoutExtension(file);
                cache[key] = asset;
            }
            return asset;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            // Unity gives one of its built-in engine assets; here each path gets a new, empty
            // object of type T, made through a non-public constructor if needed, and kept for
            // later calls.
            return (T)Cached(path, "builtin", () => (Object)Activator.CreateInstance(typeof(T), true));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded: the cache keeps every asset for the life of the process,
            // whereas Unity frees assets that nothing references.
            return new AsyncOperation();
        }
    }
}
