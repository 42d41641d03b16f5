// Stand-in for UnityEngine's Resources and TextAsset. Resources.Load reads the Resources/ folder beside the
// program (EngineHost.ResourcesPath):
// - "<path>.prefab" is a plain prefab (below) and gives a GameObject asset;
// - "<path>.png/.jpg" a blank Texture2D, ".mat" a blank Material, ".wav/.ogg/.mp3" a blank AudioClip;
// - any other "<path>.<ext>" (csv, txt, json...) a TextAsset with the file's text;
// - a path with no file is missing art: a blank asset of the type of the nearest "_blank.<ext>" file in its
//   folder or a parent folder, else a blank of the asked type (a prefab's Texture, Material or AudioClip
//   field), else an empty GameObject named after the path's last part.
// Plain prefab: one line per object, "<path from the root, '.' is the root>: <Component> <Component(f=v, ...)>".
// A value is a number, true/false, a word, a "quoted string", "(x,y,z)" for a Vector2/3 or Color, "(x,y,z,w)" for a
// Quaternion, "[a b c]" for an array or list; a field of an Object type takes a Resources path, or "#child/path"
// ("#." the root) for an object of the prefab itself (the GameObject, or the component of the field's type on it);
// an EventDelegate (a button's onClick) takes "#child/path:Component.Method", as the inspector names a target and
// method. The pseudo component GameObject(tag=..., layer=..., active=false) sets the object's own values. Lines
// starting with '#' and blank lines are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    public class TextAsset : Object
    {
        internal string m_sText;
        public string text { get { return m_sText; } }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> s_dicCache = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_dicType = new Dictionary<string, Type>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o;
            // The cache is keyed by path alone, so the first load of a path fixes its object: a
            // later load of that path as another type gives null, where Unity would look for an
            // asset of that type at the path. A cached null is looked up again.
            if (!s_dicCache.TryGetValue(path, out o) || o == null)
            {
                o = Find(path, systemTypeInstance);
                s_dicCache[path] = o;
            }
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        static Object Find(string path, Type wanted)
        {
            string full = Path.Combine(EngineHost.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir, file + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(f) != file) continue;
                    // Extensions are matched case-sensitively, so an image saved as ".PNG" loads
                    // here as a TextAsset of its contents, where Unity would import it as a
                    // texture. When several files share the name, the first one the file system
                    // lists is used, whatever type was asked.
                    Object o = Path.GetExtension(f) == ".prefab" ? ReadPrefab(f, file) : Blank(Path.GetExtension(f), file);
                    if (o == null) o = new TextAsset { m_sText = File.ReadAllText(f) };
                    o.m_sName = file;
                    return o;
                }
            }
            for (string d = dir; d != null && d.Length >= EngineHost.ResourcesPath.Length; d = Path.GetDirectoryName(d))
            {
                if (!Directory.Exists(d)) continue;
                foreach (string f in Directory.GetFiles(d, "_blank.*"))
                {
                    Object b = Blank(Path.GetExtension(f), file);
                    if (b != null) return b;
                }
            }
            if (wanted == typeof(Texture) || wanted == typeof(Texture2D) || wanted == typeof(Material) || wanted == typeof(AudioClip))
            {
                Object o = (Object)Activator.CreateInstance(wanted == typeof(Texture) ? typeof(Texture2D) : wanted, true);
                o.m_sName = file;
                return o;
            }
            // Unity's Resources.Load returns null for any missing path; here only a TextAsset
            // request does, and any other type without a blank gives an empty GameObject.
            return wanted == typeof(TextAsset) ? null : new GameObject(file, false);
        }

        static Object Blank(string ext, string name)
        {
            Type t;
            switch (ext)
            {
                case ".png": case ".jpg": t = typeof(Texture2D); break;
                case ".mat": t = typeof(Material); break;
                case ".wav": case ".ogg": case ".mp3": t = typeof(AudioClip); break;
                default: return null;
            }
            Object o = (Object)Activator.CreateInstance(t, true);
            o.m_sName = name;
            return o;
        }

        static Type ComponentType(string name)
        {
            Type t;
            if (s_dicType.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type c in a.GetTypes())
                {
                    if (c.Name == name && typeof(Component).IsAssignableFrom(c)) { t = c; break; }
                }
                if (t != null) break;
            }
            if (t == null) throw new Exception("Prefab component type not found: " + name);
            s_dicType[name] = t;
            return t;
        }

        static GameObject ReadPrefab(string file, string name)
        {
            GameObject root = new GameObject(name, false);
            List<KeyValuePair<object, KeyValuePair<MemberInfo, string>>> values = new List<KeyValuePair<object, KeyValuePair<MemberInfo, string>>>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int colon = line.IndexOf(':');
                GameObject go = Node(root, line.Substring(0, colon).Trim());
                foreach (string comp in Split(line.Substring(colon + 1), ' '))
                {
                    int p = comp.IndexOf('(');
                    string cname = p < 0 ? comp : comp.Substring(0, p);
                    object target = go;
                    if (cname != "GameObject")
                    {
                        Type t = ComponentType(cname);
                        target = t == typeof(Transform) ? go.transform : go.GetComponent(t);
                        if (target == null)
                        {
                            Component c = (Component)Activator.CreateInstance(t, true);
                            c.gameObject = go;
                            c.InitSerialized();
                            go.m_listComponent.Add(c);
                            target = c;
                        }
                    }
                    if (p < 0) continue;
                    foreach (string assign in Split(comp.Substring(p + 1, comp.Length - p - 2), ','))
                    {
                        int eq = assign.IndexOf('=');
                        string field = assign.Substring(0, eq).Trim(), value = assign.Substring(eq + 1).Trim();
                        if (target is GameObject)
                        {
                            if (field == "tag") go.tag = value;
                            else if (field == "layer") go.layer = int.Parse(value);
                            else if (field == "active") go.m_bActive = bool.Parse(value);
                            continue;
                        }
                        MemberInfo m = (MemberInfo)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            ?? target.GetType().GetProperty(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (m == null) throw new Exception(file + ": no field " + field + " on " + cname);
                        values.Add(new KeyValuePair<object, KeyValuePair<MemberInfo, string>>(target, new KeyValuePair<MemberInfo, string>(m, value)));
                    }
                }
            }
            foreach (KeyValuePair<object, KeyValuePair<MemberInfo, string>> v in values)
            {
                MemberInfo m = v.Value.Key;
                FieldInfo f = m as FieldInfo;
                Type type = f != null ? f.FieldType : ((PropertyInfo)m).PropertyType;
                object value = Parse(root, type, v.Value.Value);
                if (f != null) f.SetValue(v.Key, value); else ((PropertyInfo)m).SetValue(v.Key, value);
            }
            return root;
        }

        static GameObject Node(GameObject root, string path)
        {
            if (path == ".") return root;
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    GameObject child = new GameObject(part, false);
                    child.transform.m_pParent = t;
                    t.m_listChild.Add(child.transform);
                    next = child.transform;
                }
                t = next;
            }
            return t.gameObject;
        }

        static List<string> Split(string s, char sep)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            bool quote = false;
            for (int i = 0; i <= s.Length; i++)
            {
                char c = i < s.Length ? s[i] : sep;
                if (c == '"') quote = !quote;
                else if (!quote && (c == '(' || c == '[')) depth++;
                else if (!quote && (c == ')' || c == ']')) depth--;
                else if (!quote && depth == 0 && c == sep)
                {
                    string part = s.Substring(start, i - start).Trim();
                    if (part.Length > 0) parts.Add(part);
                    start = i + 1;
                }
            }
            return parts;
        }

        static object Parse(GameObject root, Type type, string value)
        {
            if (value.StartsWith("\"")) value = value.Substring(1, value.Length - 2);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<string> items = Split(value.Substring(1, value.Length - 2), ' ');
                IList list = type.IsArray ? (IList)Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Parse(root, e, items[i]);
                    if (type.IsArray) list[i] = item; else list.Add(item);
                }
                return list;
            }
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color) || type == typeof(Quaternion))
            {
                float[] n = Array.ConvertAll(value.Trim('(', ')').Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
                if (type == typeof(Quaternion)) return new Quaternion(n[0], n[1], n[2], n[3]);
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            }
            if (type == typeof(EventDelegate))
            {
                int c = value.IndexOf(':'), d = value.LastIndexOf('.');
                GameObject go = (GameObject)Parse(root, typeof(GameObject), value.Substring(0, c));
                return new EventDelegate((MonoBehaviour)go.GetComponent(ComponentType(value.Substring(c + 1, d - c - 1))), value.Substring(d + 1));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!value.StartsWith("#")) return Load(value, type);
                GameObject go = value == "#." ? root : root.transform.Find(value.Substring(1)).gameObject;
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
