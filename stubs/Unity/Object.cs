// Stand-in for the Unity engine: objects, game objects, components, transforms, behaviours and
// Instantiate's copy of a tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Equals compares references only, so a destroyed object does not Equals null here; Unity's
    /// Equals applies the same destroyed-equals-null rule as ==.
    /// </summary>
    public class Object
    {
        internal bool dead;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.dead;
            bool bNull = b is null || b.dead;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null || o.dead);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Uses the short type name; Unity's ToString uses the full one, as in
            // "(UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        /// <summary>
        /// Does nothing here; Unity keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;   // activeSelf
        internal bool asset;         // root of a prefab tree, out of the scene
        internal bool live;          // activeInHierarchy as last announced to the behaviours
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (inScene)
            {
                Host.roots.Add(this);
                live = true;
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return self; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (dead || !self)
                {
                    return false;
                }
                Transform parent = transform.parentT;
                return parent is null ? !asset && Host.roots.Contains(this) : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (self == value)
            {
                return;
            }
            self = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (live && c is Behaviour b)
            {
                Host.Wake(b);
            }
            return c;
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            t.localPosition = old.localPosition;
            t.localScale = old.localScale;
            t.rotation = old.rotation;
            t.parentT = old.parentT;
            t.children.AddRange(old.children);
            foreach (Transform child in t.children)
            {
                child.parentT = t;
            }
            if (!(t.parentT is null))
            {
                t.parentT.children[t.parentT.children.IndexOf(old)] = t;
            }
            components[0] = t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !self)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }
    }

    // World position = parent's position + localPosition; no inherited scale or rotation.
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parentT is null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT is null ? value : value - parentT.position; }
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Detach();
            Attach(parent);
            if (worldPositionStays)
            {
                position = world;
            }
            Host.Refresh(gameObject);
        }

        internal void Detach()
        {
            if (parentT is null)
            {
                Host.roots.Remove(gameObject);
            }
            else
            {
                parentT.children.Remove(this);
            }
            parentT = null;
        }

        internal void Attach(Transform parent)
        {
            if (parent is null)
            {
                Host.roots.Add(gameObject);
            }
            else
            {
                parentT = parent;
                parent.children.Add(this);
            }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }
    }

    // UI transform: anchoredPosition and sizeDelta in UI pixels, apart from position.
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        /// <summary>
        /// Here the rect always starts at 0,0 and is exactly sizeDelta; in Unity its position is
        /// minus the pivot times the size, and stretched anchors add part of the parent's size.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, enabledSent, started;
        internal int hasUpdate;   // 0 not yet known, 1 yes, 2 no

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (gameObject != null && gameObject.live && awoken)
                {
                    Host.SetEnabledState(this, value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledSent; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }
    }

    // Copies a tree the way Unity's serializer does.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static T Clone<T>(T original, Transform parent, bool atPosition, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                throw new ArgumentException("Instantiate: not a GameObject or Component: " + original);
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            t.Attach(parent);
            if (atPosition)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Host.Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false) { layer = source.layer, self = source.self };
            if (source.transform is RectTransform)
            {
                copy.ReplaceTransform(new RectTransform());
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                c.gameObject = copy;
                copy.components.Add(c);
                map[source.components[i]] = c;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentT = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field of a plain class stays null in the copy; Unity's serializer gives such
            // a field a new empty instance instead.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return result;
            }
            if (value is IList list)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(CopyValue(item, map));
                }
                return result;
            }
            object copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, map);
            return copy;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Every value type counts as serializable here, so a struct field without
            // [Serializable] is copied; Unity copies only primitives, enums, its own structs and
            // structs marked [Serializable], and skips other struct fields.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }
    }
}
