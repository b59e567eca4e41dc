// Stand-in for UnityEngine's Resources: text files from <app>/Resources, blank sprites and clips, and prefabs built from code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
        static bool referencesLoaded;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (path == null || type == null) return null;
            if (type == typeof(TextAsset)) return LoadText(path);
            // Sprites and clips are blank objects shared per path, not loaded from files as in
            // Unity.
            if (type == typeof(Sprite)) return Placeholder(path, typeof(Sprite), () => new Sprite());
            if (type == typeof(AudioClip)) return Placeholder(path, typeof(AudioClip), () => new AudioClip());
            if (type == typeof(GameObject)) return LoadPrefab(path);
            return null;
        }

        static TextAsset LoadText(string path)
        {
            // Only .json files are read; Unity's TextAsset also takes .txt, .bytes and other
            // extensions.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path) + ".json";
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        static Object Placeholder(string path, Type type, Func<Object> make)
        {
            var key = (type, path);
            if (!placeholders.TryGetValue(key, out var o))
            {
                o = make();
                o.name = path;
                placeholders[key] = o;
            }
            return o;
        }

        static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var cached) && !cached.destroyed) return cached;
            int slash = path.LastIndexOf('/');
            // A prefab is built from the MonoBehaviour type named by the last path segment, not
            // read from a prefab asset as in Unity.
            var type = FindComponentType(slash >= 0 ? path.Substring(slash + 1) : path);
            if (type == null) return null;
            var prefab = BlankBuilder.Build(type, type.Name);
            prefabs[path] = prefab;
            return prefab;
        }

        static Type FindComponentType(string name)
        {
            if (componentTypes.TryGetValue(name, out var known)) return known;
            LoadReferencedAssemblies();
            Type engineMatch = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var t in TypesOf(asm))
                {
                    if (t == null || t.Name != name || t.IsAbstract || t.IsGenericTypeDefinition || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
                    if (asm == typeof(Object).Assembly) { engineMatch ??= t; continue; }
                    return componentTypes[name] = t;
                }
            }
            if (engineMatch != null) componentTypes[name] = engineMatch;
            return engineMatch;
        }

        static Type[] TypesOf(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types; }
        }

        static void LoadReferencedAssemblies()
        {
            if (referencesLoaded) return;
            referencesLoaded = true;
            var entry = Assembly.GetEntryAssembly();
            if (entry == null) return;
            foreach (var name in entry.GetReferencedAssemblies()) Assembly.Load(name);
        }
    }
}
