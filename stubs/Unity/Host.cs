// Stand-in for the Unity engine: the player loop and the host's controls (scene, frames, input,
// focus, messages, screen dump). Used by example/ and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public double wakeTime = -1;
            public int wakeFrame;
        }

        class Timer
        {
            public double due;
            public MonoBehaviour owner;
            public string method;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static Touch[] touches = new Touch[0];
        static readonly List<GameObject> assets = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<string[]> messages = new List<string[]>();
        static readonly List<Behaviour> updates = new List<Behaviour>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> walls = new List<Collider2D>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        public static event Action<bool> FocusChanged;

        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
            {
                MarkDead(go);
            }
            foreach (GameObject go in assets)
            {
                MarkDead(go);
            }
            roots.Clear();
            assets.Clear();
            prefabs.Clear();
            pendingStart.Clear();
            toDestroy.Clear();
            timers.Clear();
            routines.Clear();
            messages.Clear();
            touches = new Touch[0];
            Resources.sprites.Clear();
            Time.Reset();
            Screen.width = 1080;
            Screen.height = 1920;
            // The save folder is a fixed relative path in this stub, while Unity gives each
            // platform and application its own persistent folder.
            Application.persistentDataPath = "./save";
            Application.systemLanguage = SystemLanguage.English;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            QuitRequested = false;
            Random.Reseed();
            AndroidJavaObject.ResetStandIn();
            UnityPurchasing.ResetStandIn();
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefabs[path] = AsAsset(prefab);
        }

        public static GameObject AsAsset(GameObject go)
        {
            if (go.asset)
            {
                return go;
            }
            go.transform.Detach();
            roots.Remove(go);
            go.asset = true;
            assets.Add(go);
            Silence(go);
            return go;
        }

        public static void Frame()
        {
            List<string[]> queued = new List<string[]>(messages);
            messages.Clear();
            foreach (string[] m in queued)
            {
                Deliver(m[0], m[1], m[2]);
            }
            StartPass();
            updates.Clear();
            bodies.Clear();
            walls.Clear();
            foreach (GameObject root in roots)
            {
                Scan(root);
            }
            // Physics is stepped once in every Frame here, while Unity steps it on a fixed
            // timestep that can run zero or several times in one frame. This frame loop also finds
            // and sends only Update, so no LateUpdate follows it as it would in Unity.
            Physics2D.Step(bodies, walls);
            foreach (Behaviour b in updates)
            {
                if (b.started && b.enabledSent && !b.dead)
                {
                    Invoke(b, FindMethod(b.GetType(), "Update", 0), null);
                }
            }
            RunTimers();
            DestroyPass();
            Time.Advance();
            touches = new Touch[0];
        }

        public static void Play(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void SetTouches(params Touch[] touches)
        {
            Host.touches = touches;
        }

        public static void PointerDown(GameObject go)
        {
            Pointer(go, EventTriggerType.PointerDown);
        }

        public static void PointerUp(GameObject go)
        {
            Pointer(go, EventTriggerType.PointerUp);
        }

        // Pointer down, one frame (or a hold of the given seconds), pointer up, then the button's click.
        public static void Click(GameObject go, float holdSeconds = 0)
        {
            PointerDown(go);
            if (holdSeconds > 0)
            {
                Play(holdSeconds);
            }
            else
            {
                Frame();
            }
            PointerUp(go);
            if (!go.activeInHierarchy)
            {
                return;
            }
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            try
            {
                if (button != null && button.interactable && button.enabled)
                {
                    button.onClick.Invoke();
                }
                else if (toggle != null && toggle.interactable && toggle.enabled)
                {
                    toggle.isOn = true;
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        public static void Focus(bool on)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.enabledSent)
                {
                    Send(b, "OnApplicationFocus", on);
                }
            }
            FocusChanged?.Invoke(on);
        }

        public static void Quit()
        {
            // Quit only sends OnApplicationQuit. Unlike Unity, it neither disables nor destroys
            // the scene, so no OnDisable or OnDestroy follows.
            foreach (Behaviour b in Behaviours())
            {
                Send(b, "OnApplicationQuit");
            }
        }

        public static void SendMessageNextFrame(string objectName, string method, string argument)
        {
            messages.Add(new[] { objectName, method, argument });
        }

        // Path of names joined by '/'; the end of a path is enough; NAME[i] is the i-th sibling of that name.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            var names = new string[parts.Length];
            var indices = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                names[i] = parts[i];
                indices[i] = -1;
                int open = parts[i].LastIndexOf('[');
                if (open > 0 && parts[i].EndsWith("]") && int.TryParse(parts[i].Substring(open + 1, parts[i].Length - open - 2), out int index))
                {
                    names[i] = parts[i].Substring(0, open);
                    indices[i] = index;
                }
            }
            foreach (GameObject go in Objects(false))
            {
                Transform t = go.transform;
                int k = parts.Length - 1;
                while (k >= 0 && !(t is null) && t.name == names[k] && (indices[k] < 0 || SameNameIndex(t) == indices[k]))
                {
                    t = t.parentT;
                    k--;
                }
                if (k < 0)
                {
                    return go;
                }
            }
            return null;
        }

        // The screen: a line for each active thing, in hierarchy order.
        public static string Show()
        {
            var sb = new StringBuilder();
            Camera cam = Camera.main;
            foreach (GameObject root in roots.ToArray())
            {
                ShowTree(root, root.name, cam, sb);
            }
            return sb.ToString();
        }

        static void ShowTree(GameObject go, string path, Camera cam, StringBuilder sb)
        {
            if (!go.self)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                string line = null;
                if (c is Text text && text.enabled)
                {
                    line = path + ": \"" + Escape(text.text) + "\"";
                }
                else if (c is TextMesh mesh)
                {
                    line = path + " @ " + ScreenPos(go, cam) + ": \"" + Escape(mesh.text) + "\"";
                }
                else if (c is SpriteRenderer sr && sr.enabled && sr.sprite != null)
                {
                    line = path + " @ " + ScreenPos(go, cam) + ": " + sr.sprite.name;
                }
                else if (c is Slider slider)
                {
                    line = path + ": slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
                }
                else if (c is Button button)
                {
                    line = path + ": button " + (button.interactable ? "on" : "off");
                }
                else if (c is Toggle toggle)
                {
                    line = path + ": toggle " + (toggle.isOn ? "on" : "off");
                }
                if (line != null)
                {
                    sb.Append(line).Append('\n');
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                bool shared = go.transform.children.Count(s => s.name == child.name) > 1;
                ShowTree(child.gameObject, path + "/" + child.name + (shared ? "[" + SameNameIndex(child) + "]" : ""), cam, sb);
            }
        }

        static string ScreenPos(GameObject go, Camera cam)
        {
            Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
            return "(" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")";
        }

        static string Escape(string s)
        {
            return (s ?? "").Replace("\n", "\\n");
        }

        static int SameNameIndex(Transform t)
        {
            int n = 0;
            if (t.parentT is null)
            {
                foreach (GameObject go in roots)
                {
                    if (go == t.gameObject)
                    {
                        return n;
                    }
                    if (go.name == t.name)
                    {
                        n++;
                    }
                }
                return n;
            }
            foreach (Transform s in t.parentT.children)
            {
                if (s == t)
                {
                    return n;
                }
                if (s.name == t.name)
                {
                    n++;
                }
            }
            return n;
        }

        // ---- the player loop ----

        // Scene objects in hierarchy order (only active ones when liveOnly).
        internal static List<GameObject> Objects(bool liveOnly)
        {
            var list = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                Collect(root, liveOnly, list);
            }
            return list;
        }

        static void Collect(GameObject go, bool liveOnly, List<GameObject> list)
        {
            if (liveOnly && !go.live)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, liveOnly, list);
            }
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in Objects(true))
            {
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        // Announces changes of activeInHierarchy in go's tree: Awake once, OnEnable, OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (go.dead)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now != go.live)
            {
                go.live = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.dead)
                    {
                        continue;
                    }
                    if (now)
                    {
                        if (!go.live)
                        {
                            break;
                        }
                        Wake(b);
                    }
                    else if (b.enabledSent)
                    {
                        SetEnabledState(b, false);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.live && !b.dead && !b.enabledSent)
            {
                SetEnabledState(b, true);
            }
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            b.enabledSent = on;
            if (on)
            {
                pendingStart.Add(b);
                Send(b, "OnEnable");
            }
            else
            {
                if (!b.gameObject.live)
                {
                    routines.RemoveAll(r => r.owner == (object)b);
                }
                Send(b, "OnDisable");
            }
        }

        static void StartPass()
        {
            while (pendingStart.Count > 0)
            {
                Behaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in batch)
                {
                    if (!b.started && !b.dead && b.enabledSent)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
            }
        }

        internal static bool Send(object target, string method, object argument = null)
        {
            MethodInfo m = FindMethod(target.GetType(), method, argument == null ? 0 : 1);
            if (m == null)
            {
                return false;
            }
            Invoke(target, m, m.GetParameters().Length == 0 ? null : new[] { argument });
            return true;
        }

        static void Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        // One walk of the active objects a frame: behaviours with Update, bodies, colliders without a body.
        static void Scan(GameObject go)
        {
            if (!go.live)
            {
                return;
            }
            Rigidbody2D rb = null;
            List<Component> list = go.components;
            for (int i = 1; i < list.Count; i++)
            {
                if (list[i] is Rigidbody2D body)
                {
                    rb = body;
                    bodies.Add(rb);
                }
            }
            for (int i = 1; i < list.Count; i++)
            {
                if (list[i] is Behaviour b)
                {
                    if (b.hasUpdate == 0)
                    {
                        b.hasUpdate = FindMethod(b.GetType(), "Update", 0) != null ? 1 : 2;
                    }
                    if (b.hasUpdate == 1)
                    {
                        updates.Add(b);
                    }
                    else if (rb is null && b is Collider2D col)
                    {
                        walls.Add(col);
                    }
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Scan(child.gameObject);
            }
        }

        // Like Unity, an exception in a message is printed and play goes on.
        static void Report(Exception e)
        {
            Console.WriteLine("[exception] " + e);
        }

        // The method of that name with argc parameters (else with the other count, 0 or 1), base classes included.
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methodCache.TryGetValue((type, name, argc), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == (pass == 0 ? argc : 1 - argc))
                        {
                            found = m;
                            break;
                        }
                    }
                }
            }
            return methodCache[(type, name, argc)] = found;
        }

        static void Deliver(string objectName, string method, string argument)
        {
            foreach (GameObject go in Objects(true))
            {
                if (go.name == objectName)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Send(c, method, argument);
                        }
                    }
                    return;
                }
            }
            Console.WriteLine("[message] no active object " + objectName + " for " + method + "(" + argument + ")");
        }

        static void Pointer(GameObject go, EventTriggerType type)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is EventTrigger trigger && trigger.enabled)
                {
                    foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
                    {
                        if (entry.eventID == type && entry.target != null)
                        {
                            Send(entry.target, entry.method);
                        }
                    }
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            timers.Add(new Timer { due = Time.now + delay, owner = owner, method = method });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Step(r))
            {
                routines.Add(r);
            }
            return new Coroutine();
        }

        // Runs the routine to its next yield; false when it has ended.
        static bool Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator e = r.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Report(ex);
                    return false;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                if (e.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wakeTime = e.Current is WaitForSeconds w ? Time.now + w.seconds : -1;
                r.wakeFrame = Time.frameCount + 1;
                return true;
            }
            return false;
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.due <= Time.now + 1e-6)
                {
                    timers.Remove(t);
                    if (!t.owner.dead)
                    {
                        Send(t.owner, t.method);
                    }
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r))
                {
                    continue;
                }
                if (r.owner.dead || !r.owner.gameObject.live)
                {
                    routines.Remove(r);
                }
                else if (r.wakeTime >= 0 ? r.wakeTime <= Time.now + 1e-6 : Time.frameCount >= r.wakeFrame)
                {
                    if (!Step(r))
                    {
                        routines.Remove(r);
                    }
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.dead && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        static void DestroyPass()
        {
            Object[] batch = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object obj in batch)
            {
                if (obj.dead)
                {
                    continue;
                }
                // A destroyed GameObject gets OnDisable through Refresh, but no OnDestroy is sent,
                // while Unity sends OnDestroy to each of its behaviours. A single destroyed
                // component below likewise gets only OnDisable.
                if (obj is GameObject go)
                {
                    go.self = false;
                    Refresh(go);
                    go.transform.Detach();
                    MarkDead(go);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    if (c is Behaviour b && b.enabledSent)
                    {
                        SetEnabledState(b, false);
                    }
                    c.gameObject.components.Remove(c);
                    c.dead = true;
                }
                else
                {
                    obj.dead = true;
                }
            }
        }

        static void MarkDead(GameObject go)
        {
            go.dead = true;
            go.live = false;
            foreach (Component c in go.components)
            {
                c.dead = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDead(child.gameObject);
            }
        }

        static void Silence(GameObject go)
        {
            go.live = false;
            foreach (Component c in go.components)
            {
                if (c is Behaviour b)
                {
                    b.enabledSent = false;
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Silence(child.gameObject);
            }
        }
    }
}
