// Part of the stand-in for the Unity engine: Resources.Load of prefab descriptions, images and sounds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        internal Texture() { }

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public sealed class AudioClip : Object
    {
        internal float m_length;

        internal AudioClip() { }

        // Seconds.
        public float length { get { return m_length; } }
    }

    public static class Resources
    {
        // The file extensions under Resources/ that load: a prefab description, an image, a sound.
        static readonly HashSet<string> s_kinds = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".prefab", ".png", ".wav" };

        // A loaded asset is found again while anything still holds it; s_held keeps every asset
        // alive until UnloadUnusedAssets lets the unused ones go.
        static readonly Dictionary<string, WeakReference<Object>> s_loaded = new Dictionary<string, WeakReference<Object>>();
        static readonly HashSet<Object> s_held = new HashSet<Object>(ReferenceEqualityComparer.Instance);

        internal static void Reset()
        {
            s_loaded.Clear();
            s_held.Clear();
        }

        // Reads <dataPath>/Resources/<path>.<ext>; null when no file of a known kind is there.
        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            // Only the Resources folder directly under dataPath is searched, unlike Unity, which
            // loads from every folder named Resources in the project.
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string baseName = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;

            IEnumerable<string> files = Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase)
                            && s_kinds.Contains(Path.GetExtension(f)))
                .OrderBy(f => Path.GetFileNameWithoutExtension(f) == baseName ? 0 : 1)
                .ThenBy(f => f, StringComparer.Ordinal);
            foreach (string file in files)
            {
                Object asset = LoadFile(file);
                if ((object)asset != null) return asset;
            }
            return null;
        }

        // Assets here are plain managed objects: the ones nothing holds any more are collected by
        // the garbage collector, and a later Load reads them again.
        public static void UnloadUnusedAssets()
        {
            // Everything here happens at once and the method returns nothing, unlike Unity, where
            // UnloadUnusedAssets returns an AsyncOperation that completes later.
            s_held.Clear();
            List<string> gone = new List<string>();
            foreach (KeyValuePair<string, WeakReference<Object>> entry in s_loaded)
            {
                Object o;
                if (!entry.Value.TryGetTarget(out o)) gone.Add(entry.Key);
            }
            foreach (string key in gone) s_loaded.Remove(key);
        }

        static Object LoadFile(string file)
        {
            WeakReference<Object> weak;
            Object asset;
            if (s_loaded.TryGetValue(file, out weak) && weak.TryGetTarget(out asset))
            {
                s_held.Add(asset);
                return asset;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            try
            {
                if (ext == ".prefab") asset = PrefabReader.Read(file);
                else if (ext == ".png") asset = ReadPng(file);
                else asset = ReadWav(file);
            }
            catch (IOException e)
            {
                Debug.LogError("Resources.Load could not read " + file + ": " + e.Message);
                return null;
            }
            if ((object)asset == null) return null;
            asset.m_isAsset = true;
            s_loaded[file] = new WeakReference<Object>(asset);
            s_held.Add(asset);
            return asset;
        }

        // Width and height come from the IHDR chunk that follows the 8-byte signature.
        static Texture2D ReadPng(string file)
        {
            // Only the image size is read and no pixels are kept, unlike Unity, whose loaded
            // Texture2D holds the image itself.
            byte[] head = new byte[24];
            int n;
            using (FileStream fs = File.OpenRead(file)) n = fs.Read(head, 0, head.Length);
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (n < 24 || !head.Take(8).SequenceEqual(signature) || Encoding.ASCII.GetString(head, 12, 4) != "IHDR")
            {
                Debug.LogError("Not a PNG image: " + file);
                return null;
            }
            Texture2D t = new Texture2D();
            t.name = Path.GetFileNameWithoutExtension(file);
            t.m_width = BigEndian(head, 16);
            t.m_height = BigEndian(head, 20);
            return t;
        }

        static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        // Length = size of the "data" chunk / bytes per second from the "fmt " chunk.
        static AudioClip ReadWav(string file)
        {
            // Only the clip length is worked out. Unlike a Unity AudioClip, the clip keeps no
            // samples and exposes no channel count or frequency.
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
            {
                Debug.LogError("Not a WAV sound: " + file);
                return null;
            }
            int byteRate = 0;
            long dataSize = -1;
            int at = 12;
            while (at + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, at, 4);
                long size = BitConverter.ToUInt32(b, at + 4);
                if (id == "fmt " && at + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, at + 16);
                if (id == "data") dataSize = Math.Min(size, b.Length - at - 8);
                at += 8 + (int)size + (int)(size & 1);
            }
            if (byteRate <= 0 || dataSize < 0)
            {
                Debug.LogError("WAV sound without format or data: " + file);
                return null;
            }
            AudioClip clip = new AudioClip();
            clip.name = Path.GetFileNameWithoutExtension(file);
            clip.m_length = (float)((double)dataSize / byteRate);
            return clip;
        }
    }

    // Reads a prefab description: one node a line, "<path> [node settings] [Component [key=value ...]] ...".
    static class PrefabReader
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static readonly string[] s_scriptAssemblies = { "Assembly-CSharp", "WeaponTrail" };

        internal static GameObject Read(string file)
        {
            GameObject root = new GameObject(Path.GetFileNameWithoutExtension(file), false);
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string where = file + ":" + (i + 1);
                List<string> tokens = Tokenize(line);
                GameObject node = NodeAt(root, tokens[0]);
                Component current = null;
                bool skipping = false;
                for (int k = 1; k < tokens.Count; k++)
                {
                    string token = tokens[k];
                    int eq = token.IndexOf('=');
                    if (eq < 0)
                    {
                        current = AddComponent(node, token, where);
                        skipping = (object)current == null;
                        continue;
                    }
                    string key = token.Substring(0, eq);
                    string value = token.Substring(eq + 1);
                    if (ApplyNodeSetting(node, key, value, where)) continue;
                    if (skipping) continue;
                    if ((object)current == null)
                    {
                        Debug.LogError(where + ": '" + key + "' is neither a node setting nor after a component");
                        continue;
                    }
                    SetMember(current, key, value, where);
                }
            }
            return root;
        }

        // Splits on blanks; double quotes group a value that holds spaces and are dropped.
        static List<string> Tokenize(string line)
        {
            List<string> tokens = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (any) tokens.Add(sb.ToString());
                    sb.Clear();
                    any = false;
                }
                else { sb.Append(ch); any = true; }
            }
            if (any) tokens.Add(sb.ToString());
            return tokens;
        }

        static GameObject NodeAt(GameObject root, string path)
        {
            GameObject node = root;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0 || part == ".") continue;
                Transform child = node.transform.Find(part);
                if ((object)child == null)
                {
                    GameObject created = new GameObject(part, false);
                    created.transform.SetParent(node.transform, false);
                    child = created.transform;
                }
                node = child.gameObject;
            }
            return node;
        }

        static bool ApplyNodeSetting(GameObject node, string key, string value, string where)
        {
            try
            {
                switch (key.ToLowerInvariant())
                {
                    case "active":
                        node.SetActive(bool.Parse(value));
                        return true;
                    case "layer":
                        int layer = LayerMask.NameToLayer(value);
                        if (layer < 0) Debug.LogError(where + ": unknown layer '" + value + "'");
                        else node.layer = layer;
                        return true;
                    case "pos":
                        node.transform.localPosition = ParseVector3(value);
                        return true;
                }
            }
            catch (FormatException e)
            {
                Debug.LogError(where + ": bad value for " + key + ": " + e.Message);
                return true;
            }
            return false;
        }

        static Component AddComponent(GameObject node, string typeName, string where)
        {
            Type type = FindComponentType(typeName);
            if (type == null)
            {
                Debug.LogError(where + ": unknown component '" + typeName + "'");
                return null;
            }
            return node.AddComponentInternal(type, false);
        }

        // Looked up when a prefab is read, so the game's script assembly is there by then.
        static Type FindComponentType(string name)
        {
            Type type;
            if (s_types.TryGetValue(name, out type)) return type;
            type = SearchLoaded(name);
            if (type == null)
            {
                foreach (string asm in s_scriptAssemblies)
                {
                    try { Assembly.Load(new AssemblyName(asm)); }
                    catch (IOException) { }
                    catch (BadImageFormatException) { }
                }
                type = SearchLoaded(name);
            }
            if (type != null) s_types[name] = type;
            return type;
        }

        static Type SearchLoaded(string name)
        {
            Assembly engine = typeof(Component).Assembly;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != engine && !asm.GetReferencedAssemblies().Any(a => a.Name == engine.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return t;
                }
            }
            return null;
        }

        // A public field or property by name, any case; else a field named m_<key>.
        static void SetMember(Component c, string key, string value, string where)
        {
            Type t = c.GetType();
            FieldInfo field = Pick(t.GetFields(BindingFlags.Public | BindingFlags.Instance), key, f => f.Name);
            PropertyInfo prop = null;
            if (field == null)
            {
                prop = Pick(t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0 && p.GetSetMethod(true) != null).ToArray(), key, p => p.Name);
            }
            if (field == null && prop == null)
            {
                for (Type bt = t; bt != null && field == null; bt = bt.BaseType)
                {
                    field = Pick(bt.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly), "m_" + key, f => f.Name);
                }
            }
            if (field == null && prop == null)
            {
                Debug.LogError(where + ": " + t.Name + " has no member '" + key + "'");
                return;
            }
            Type memberType = field != null ? field.FieldType : prop.PropertyType;
            object converted;
            try
            {
                converted = Convert(value, memberType);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                Debug.LogError(where + ": bad value '" + value + "' for " + t.Name + "." + key + ": " + e.Message);
                return;
            }
            try
            {
                if (field != null) field.SetValue(c, converted);
                else prop.SetValue(c, converted);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        // Exact case first, then any case; the most derived declaration wins.
        static T Pick<T>(T[] members, string name, Func<T, string> nameOf) where T : MemberInfo
        {
            T found = members.FirstOrDefault(m => nameOf(m) == name);
            if (found == null) found = members.FirstOrDefault(m => string.Equals(nameOf(m), name, StringComparison.OrdinalIgnoreCase));
            return found;
        }

        static object Convert(string s, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return s;
            if (type == typeof(int)) return int.Parse(s, inv);
            if (type == typeof(float)) return float.Parse(s, inv);
            if (type == typeof(Vector2))
            {
                float[] v = Floats(s, 2, 2);
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Color))
            {
                float[] v = Floats(s, 3, 4);
                return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
            }
            throw new FormatException("values of type " + type.Name + " cannot be written in a prefab description");
        }

        static Vector3 ParseVector3(string s)
        {
            float[] v = Floats(s, 2, 3);
            return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
        }

        static float[] Floats(string s, int min, int max)
        {
            string[] parts = s.Split(',');
            if (parts.Length < min || parts.Length > max)
                throw new FormatException("expected " + (min == max ? min.ToString() : min + " to " + max) + " numbers separated by commas");
            return parts.Select(p => float.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
