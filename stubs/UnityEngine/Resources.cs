// Stand-in for UnityEngine.Resources and TextAsset: prefabs from the layout files in assets/, placeholder sprites, text assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();
        private static readonly Dictionary<string, Type> s_ComponentTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Only GameObject, Sprite and TextAsset are handled here, and any other T gives null,
        /// whereas Unity's Resources.Load can load any asset type found under a Resources folder.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return LoadPrefab(path) as T;
            }
            if (typeof(T) == typeof(Sprite))
            {
                return LoadSprite(path) as T;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                // Text is read from assets/<path>.txt beside the program, not from a Resources
                // folder in the build.
                string file = AssetFile(path);
                if (!File.Exists(file))
                {
                    return null;
                }
                TextAsset asset = new TextAsset(File.ReadAllText(file));
                asset.name = Path.GetFileName(path);
                return asset as T;
            }
            return null;
        }

        private static string AssetFile(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, "assets", path + ".txt");
        }

        // No art is in the repository: every sprite is a small blank one named after its path.
        private static Sprite LoadSprite(string path)
        {
            Sprite sprite;
            if (!s_Sprites.TryGetValue(path, out sprite) || sprite == null)
            {
                Texture2D texture = new Texture2D(4, 4);
                texture.name = path;
                sprite = Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                sprite.name = path;
                s_Sprites[path] = sprite;
            }
            return sprite;
        }

        private static GameObject LoadPrefab(string path)
        {
            GameObject prefab;
            if (s_Prefabs.TryGetValue(path, out prefab) && prefab != null)
            {
                return prefab;
            }
            string file = AssetFile(path);
            if (!File.Exists(file))
            {
                return null;
            }
            // Unity returns a serialized prefab asset; here the object tree and its components are
            // built from the layout text, and the result is cached per path.
            prefab = ParseLayout(File.ReadAllLines(file), file);
            s_Prefabs[path] = prefab;
            return prefab;
        }

        // One object a line, two spaces of indent a level: "name Comp1 Comp2(field=value; field=value)".
        private static GameObject ParseLayout(string[] lines, string file)
        {
            GameObject root = null;
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in lines)
            {
                string content = line.Trim();
                if (content.Length == 0 || content.StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                int end = 0;
                while (end < content.Length && !char.IsWhiteSpace(content[end]))
                {
                    end++;
                }
                GameObject go = new GameObject(content.Substring(0, end), false);
                if (root == null)
                {
                    root = go;
                    levels.Add(go);
                }
                else
                {
                    depth = Math.Max(1, Math.Min(depth, levels.Count));
                    Transform parent = levels[depth - 1].m_Transform;
                    go.m_Transform.m_Parent = parent;
                    parent.m_Children.Add(go.m_Transform);
                    levels.RemoveRange(depth, levels.Count - depth);
                    levels.Add(go);
                }
                AddComponents(go, content.Substring(end), file);
            }
            return root;
        }

        private static void AddComponents(GameObject go, string text, string file)
        {
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }
                int start = i;
                while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '(')
                {
                    i++;
                }
                string typeName = text.Substring(start, i - start);
                string settings = null;
                if (i < text.Length && text[i] == '(')
                {
                    int depth = 0;
                    int open = i;
                    for (; i < text.Length; i++)
                    {
                        if (text[i] == '(')
                        {
                            depth++;
                        }
                        else if (text[i] == ')' && --depth == 0)
                        {
                            break;
                        }
                    }
                    settings = text.Substring(open + 1, Math.Min(i, text.Length) - open - 1);
                    i++;
                }
                Type type = FindComponentType(typeName);
                if (type == null)
                {
                    // An unknown type is logged and skipped, so the prefab still loads without
                    // that component.
                    Debug.LogError(file + ": unknown component type " + typeName);
                    continue;
                }
                Component component = go.AddComponent(type);
                if (settings != null)
                {
                    foreach (string setting in settings.Split(';'))
                    {
                        int eq = setting.IndexOf('=');
                        if (eq > 0)
                        {
                            SetMember(component, setting.Substring(0, eq).Trim(), setting.Substring(eq + 1).Trim(), file);
                        }
                    }
                }
            }
        }

        private static void SetMember(Component component, string member, string raw, string file)
        {
            Type type = component.GetType();
            FieldInfo field = type.GetField(member, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(component, ConvertValue(raw, field.FieldType));
                return;
            }
            PropertyInfo property = type.GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                property.SetValue(component, ConvertValue(raw, property.PropertyType));
                return;
            }
            Debug.LogError(file + ": " + type.Name + " has no settable member " + member);
        }

        private static object ConvertValue(string raw, Type type)
        {
            if (type == typeof(string))
            {
                return raw;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, raw, true);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(raw);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                string[] parts = raw.Split(',');
                float x = float.Parse(parts[0], CultureInfo.InvariantCulture);
                float y = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0f;
                float z = parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 0f;
                return type == typeof(Vector2) ? (object)new Vector2(x, y) : new Vector3(x, y, z);
            }
            return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
        }

        // By simple name among loaded assemblies (UnityEngine.UI first), loading referenced assemblies when not found.
        private static Type FindComponentType(string name)
        {
            Type type;
            if (s_ComponentTypes.TryGetValue(name, out type))
            {
                return type;
            }
            type = SearchLoaded(name);
            if (type == null)
            {
                LoadReferencedAssemblies();
                type = SearchLoaded(name);
            }
            if (type != null)
            {
                s_ComponentTypes[name] = type;
            }
            return type;
        }

        private static Type SearchLoaded(string name)
        {
            Type best = null;
            int bestRank = int.MaxValue;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || t.Name != name || t.IsAbstract || !typeof(Component).IsAssignableFrom(t))
                    {
                        continue;
                    }
                    int rank = t.Namespace == "UnityEngine.UI" ? 0 : t.Namespace == "UnityEngine" ? 1 : 2;
                    if (rank < bestRank)
                    {
                        best = t;
                        bestRank = rank;
                    }
                }
            }
            return best;
        }

        private static void LoadReferencedAssemblies()
        {
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                seen.Add(assembly.GetName().Name);
                queue.Enqueue(assembly);
            }
            while (queue.Count > 0)
            {
                foreach (AssemblyName reference in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (!seen.Add(reference.Name))
                    {
                        continue;
                    }
                    try
                    {
                        queue.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                        // Not available beside the program: skip it.
                    }
                }
            }
        }
    }
}
