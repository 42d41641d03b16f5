// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour, MonoBehaviour and Transform:
// a plain object hierarchy whose lifecycle, coroutines and Invoke timers run in EngineHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_bDestroyed;
        internal string m_sName = "";

        public string name
        {
            get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.m_sName : m_sName; }
            set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.m_sName = value; else m_sName = value; }
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// ToString gives the bare name, unlike Unity, which appends the type in parentheses, as in
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object o)
        {
            if (!IsNull(o) && !EngineHost.m_listDestroy.Contains(o)) EngineHost.m_listDestroy.Add(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
            if (!IsNull(go)) go.transform.root.gameObject.m_sScene = EngineHost.DDOL;
        }

        public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null)
            {
                if (!(original is Component)) return original.CloneAsset();
                src = ((Component)original).gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.m_sName = src.m_sName + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            if (placed) { t.position = position; t.rotation = rotation; }
            copy.EnterWorld(parent != null ? parent.root.gameObject.m_sScene : EngineHost.SceneForNewObject());
            return original is GameObject ? copy : map[original];
        }

        internal virtual Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.m_sName = m_sName + "(Clone)";
            return o;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.m_sName, false);
            dst.m_bActive = src.m_bActive;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.m_vLocalPosition = st.m_vLocalPosition;
            dt.m_qLocalRotation = st.m_qLocalRotation;
            dt.m_vLocalScale = st.m_vLocalScale;
            foreach (Component c in src.m_listComponent)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = dst;
                dst.m_listComponent.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.m_listChild)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_pParent = dt;
                dt.m_listChild.Add(cc.transform);
            }
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            if (src is Behaviour) ((Behaviour)dst).m_bEnabled = ((Behaviour)src).m_bEnabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For game scripts only public, writable, serializable fields are copied, so a
                    // private field marked [SerializeField] keeps its default in the clone, unlike
                    // Unity, which copies it.
                    if (!engine && (!f.IsPublic || f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            dst.OnEngineCloned(src);
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Object).Assembly) || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                || (t.IsClass && t.Assembly == typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object)
            {
                Object o;
                return map.TryGetValue((Object)v, out o) ? o : v;
            }
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) l.Add(CopyValue(e, map));
                return l;
            }
            if (v.GetType().Assembly != typeof(Object).Assembly && !v.GetType().IsSerializable) return v;
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(c, CopyValue(f.GetValue(v), map));
            }
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal Transform m_pTransform;
        internal List<Component> m_listComponent = new List<Component>();
        internal bool m_bActive = true;
        internal bool m_bInWorld;
        internal bool m_bPending;
        internal string m_sScene;
        public int layer;
        internal string tag = "Untagged";

        public GameObject() : this("New Game Object", true) { }
        internal GameObject(string name, bool inWorld)
        {
            m_sName = name;
            m_pTransform = new Transform();
            m_pTransform.gameObject = this;
            m_listComponent.Add(m_pTransform);
            if (inWorld) EnterWorld(EngineHost.SceneForNewObject());
        }

        public Transform transform { get { return m_pTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_bActive; } }
        internal bool activeInHierarchy { get { return m_bActive && (m_pTransform.m_pParent == null || m_pTransform.m_pParent.gameObject.activeInHierarchy); } }
        internal bool Live { get { return m_bInWorld && !m_bDestroyed && activeInHierarchy; } }

        internal void EnterWorld(string scene)
        {
            if (m_pTransform.m_pParent == null) m_sScene = scene;
            List<GameObject> tree = new List<GameObject>();
            Collect(tree);
            foreach (GameObject go in tree) { go.m_bInWorld = true; go.m_bPending = true; EngineHost.m_listObjects.Add(go); }
            if (EngineHost.m_listBuilding != null) { EngineHost.m_listBuilding.AddRange(tree); return; }
            // An object an earlier Awake has already activated (SetActive) is not activated twice.
            foreach (GameObject go in tree) if (go.m_bPending && go.activeInHierarchy) go.Activate();
        }

        // Wakes the components a scene build held back (as Unity, once every object of the scene exists).
        internal void Wake()
        {
            if (!Live) return;
            foreach (Component c in m_listComponent.ToArray()) if (!c.m_bAwoken) c.Activate();
        }

        internal void Collect(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform c in m_pTransform.m_listChild) c.gameObject.Collect(list);
        }

        void Activate()
        {
            m_bPending = false;
            foreach (Component c in m_listComponent.ToArray()) c.Activate();
        }

        public void SetActive(bool value)
        {
            if (m_bActive == value) return;
            bool before = activeInHierarchy;
            m_bActive = value;
            HierarchyChanged(before);
        }

        internal void HierarchyChanged(bool before)
        {
            bool now = activeInHierarchy;
            if (!m_bInWorld || before == now) return;
            List<GameObject> tree = new List<GameObject>();
            Collect(tree);
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy && now) continue;
                if (!now && go != this && !go.m_bActive) continue;
                if (now) go.Activate();
                else foreach (Component c in go.m_listComponent.ToArray()) c.Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_pType) == null) AddComponent(r.m_pType);
            }
            Component c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            c.InitSerialized();
            m_listComponent.Add(c);
            if (m_bInWorld && activeInHierarchy)
            {
                if (EngineHost.m_listBuilding != null) EngineHost.m_listBuilding.Add(this); else c.Activate();
            }
            return c;
        }

        internal Component GetComponent(Type t)
        {
            foreach (Component c in m_listComponent) if (!c.m_bDestroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>()
        {
            List<T> l = new List<T>();
            Gather(l, true);
            return l.Count > 0 ? l[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> l = new List<T>();
            Gather(l, false);
            return l.ToArray();
        }

        void Gather<T>(List<T> l, bool first)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in m_listComponent)
            {
                if (c is T && !c.m_bDestroyed) { l.Add((T)(object)c); if (first) return; }
            }
            foreach (Transform t in m_pTransform.m_listChild)
            {
                t.gameObject.Gather(l, first);
                if (first && l.Count > 0) return;
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, true); }

        internal bool SendMessage(string methodName, object arg, bool requireReceiver)
        {
            bool received = false;
            foreach (Component c in m_listComponent.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_bDestroyed) continue;
                MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                // A physics contact sent with the other collider reaches OnCollision* as a Collision.
                object a = arg is Collider && ps.Length == 1 && ps[0].ParameterType == typeof(Collision) ? new Collision((Collider)arg) : arg;
                EngineHost.Call(c, m, ps.Length == 0 ? null : new object[] { a });
            }
            if (!received && requireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
            return received;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.m_listObjects)
            {
                if (go.m_bDestroyed || !go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    if (go.transform.m_pParent != null) continue;
                    int i = path.IndexOf('/');
                    if (go.m_sName != path.Substring(0, i)) continue;
                    Transform t = go.transform.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (go.m_sName == name) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.m_listObjects)
            {
                if (!go.m_bDestroyed && go.activeInHierarchy && go.tag == tag) return go;
            }
            return null;
        }

        /// <summary>
        /// Every primitive here gets a MeshFilter and a BoxCollider and no MeshRenderer, unlike
        /// Unity, which adds a MeshRenderer and a collider matching the shape, such as a
        /// SphereCollider for a sphere.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString(), true);
            go.AddComponent<MeshFilter>();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool m_bAwoken;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } internal set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual void OnEngineFrame() { }
        internal virtual void OnEngineCloned(Component source) { }
        internal virtual bool IsEnabled { get { return true; } }

        internal void InitSerialized()
        {
            if (GetType().Assembly == typeof(Object).Assembly) return;
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(this) != null || f.IsInitOnly) continue;
                if (f.FieldType.IsArray && Serializable(f.FieldType)) f.SetValue(this, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && Serializable(f.FieldType)) f.SetValue(this, Activator.CreateInstance(f.FieldType));
            }
        }

        internal virtual void Activate() { m_bAwoken = true; }
        internal virtual void Deactivate() { }
        internal virtual void Dispose() { m_bDestroyed = true; }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;
        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value) return;
                m_bEnabled = value;
                if (!m_bAwoken || !gameObject.Live) return;
                if (value) OnEnabled(); else OnDisabled();
            }
        }
        internal override bool IsEnabled { get { return m_bEnabled; } }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_pOwner;
        internal string m_sName;
        internal Stack<IEnumerator> m_pStack = new Stack<IEnumerator>();
        internal object m_pWait;
        internal float m_fResume;
        internal bool m_bDone;

        internal bool Ready
        {
            get
            {
                if (m_pWait is AsyncOperation) return ((AsyncOperation)m_pWait).isDone;
                if (m_pWait is Coroutine) return ((Coroutine)m_pWait).m_bDone;
                return Time.time >= m_fResume - 1e-4f;
            }
        }

        internal void Advance()
        {
            m_pWait = null;
            m_fResume = 0;
            while (!m_bDone)
            {
                IEnumerator top = m_pStack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { m_bDone = true; EngineHost.Report(e); return; }
                if (!moved)
                {
                    m_pStack.Pop();
                    if (m_pStack.Count == 0) m_bDone = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { m_pStack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) m_fResume = Time.time + ((WaitForSeconds)y).m_fSeconds;
                else if (y is AsyncOperation || y is Coroutine) m_pWait = y;
                else m_fResume = Time.time + 1e-3f;
                return;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bStarted;

        internal override void Activate()
        {
            if (!m_bAwoken)
            {
                m_bAwoken = true;
                EngineHost.Message(this, "Awake");
                if (m_bDestroyed || !gameObject.Live) return;
            }
            if (m_bEnabled) OnEnabled();
        }
        internal override void Deactivate() { if (m_bEnabled && m_bAwoken) OnDisabled(); EngineHost.StopAll(this, null); }
        internal override void OnEnabled() { EngineHost.Message(this, "OnEnable"); }
        internal override void OnDisabled() { EngineHost.Message(this, "OnDisable"); }
        internal override void Dispose()
        {
            // OnDisable and OnDestroy are sent only while the object is still live, so a script
            // whose object was deactivated after its Awake gets no OnDestroy here, unlike Unity,
            // which sends OnDestroy to any object that was once active.
            if (m_bAwoken && gameObject.Live)
            {
                if (m_bEnabled) OnDisabled();
                EngineHost.Message(this, "OnDestroy");
            }
            EngineHost.StopAll(this, null);
            base.Dispose();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Begin((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string name)
        {
            if (!gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_pOwner = this;
            c.m_sName = name;
            c.m_pStack.Push(routine);
            EngineHost.m_listCoroutine.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(string methodName) { EngineHost.StopAll(this, methodName); }

        public void Invoke(string methodName, float time)
        {
            EngineHost.m_listInvoke.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(this, new KeyValuePair<string, float>(methodName, Time.time + time)));
        }
    }

    public class Transform : Component
    {
        internal Vector3 m_vLocalPosition = Vector3.zero;
        internal Quaternion m_qLocalRotation = Quaternion.identity;
        internal Vector3 m_vLocalScale = Vector3.one;
        internal Transform m_pParent;
        internal List<Transform> m_listChild = new List<Transform>();

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
        static Quaternion Inverse(Quaternion q) { return Quaternion.Inverse(q); }

        public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }
        public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = Quaternion.Normalize(value); } }
        public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }

        public Vector3 position
        {
            get { return m_pParent == null ? m_vLocalPosition : m_pParent.TransformPoint(m_vLocalPosition); }
            set { m_vLocalPosition = m_pParent == null ? value : m_pParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_pParent == null ? m_qLocalRotation : m_pParent.rotation * m_qLocalRotation; }
            set { value = Quaternion.Normalize(value); m_qLocalRotation = m_pParent == null ? value : Inverse(m_pParent.rotation) * value; }
        }

        internal Vector3 lossyScale { get { return m_pParent == null ? m_vLocalScale : Mul(m_pParent.lossyScale, m_vLocalScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        internal Transform root { get { return m_pParent == null ? this : m_pParent.root; } }
        internal int childCount { get { return m_listChild.Count; } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_vLocalPosition + m_qLocalRotation * Mul(m_vLocalScale, p);
            return m_pParent == null ? v : m_pParent.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_pParent == null ? p : m_pParent.InverseTransformPoint(p);
            return Div(Inverse(m_qLocalRotation) * (v - m_vLocalPosition), m_vLocalScale);
        }

        public Transform parent
        {
            get { return m_pParent; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform p, bool worldStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            if (m_pParent != null) m_pParent.m_listChild.Remove(this);
            m_pParent = p;
            if (p != null) p.m_listChild.Add(this);
            else gameObject.m_sScene = EngineHost.SceneForNewObject();
            if (worldStays)
            {
                position = pos;
                rotation = rot;
                m_vLocalScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            gameObject.HierarchyChanged(before);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_listChild)
                {
                    if (!c.m_bDestroyed && c.gameObject.m_sName == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public void Rotate(float xAngle, float yAngle, float zAngle) { m_qLocalRotation = m_qLocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
    }
}
