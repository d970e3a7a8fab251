// Stand-in for the Unity engine: time, screen, application, log, resources, camera, input,
// 2D physics, renderers, audio and the small types around them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        public static float timeScale = 1;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime
        {
            // Every frame lasts exactly 1/60 s scaled by timeScale, unlike Unity, which measures
            // the real frame; at timeScale 0.5 each frame adds about 0.0083.
            get { return timeScale / 60f; }
        }

        public static float realtimeSinceStartup
        {
            // Advances a fixed 1/60 per frame whatever the timeScale, unlike Unity's real clock.
            get { return (float)real; }
        }

        public static int frameCount { get; private set; }

        public static int renderedFrameCount { get; private set; }

        internal static void Advance()
        {
            now += deltaTime;
            real += 1.0 / 60;
            frameCount++;
            renderedFrameCount++;
        }

        internal static void Reset()
        {
            now = real = 0;
            frameCount = renderedFrameCount = 0;
            timeScale = 1;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum SystemLanguage
    {
        Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Italian, Japanese,
        Korean, Portuguese, Russian, Spanish, Unknown,
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork,
    }

    public enum RuntimePlatform
    {
        WindowsEditor, OSXPlayer, IPhonePlayer, Android,
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = "./save";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            // Always Android here, unlike Unity, which reports the platform the player runs on.
            get { return RuntimePlatform.Android; }
        }

        // The browser stand-in prints the address.
        public static void OpenURL(string url)
        {
            Console.WriteLine("[browser] " + url);
        }

        public static void Quit()
        {
            // Only raises a flag for the host, whereas Unity closes the player.
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            // Errors print exactly like plain logs, with no error level, unlike Unity's console.
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        // A registered prefab (or its T component); a blank placeholder Sprite; a TextAsset from the folder.
        public static T Load<T>(string path) where T : Object
        {
            if (Host.prefabs.TryGetValue(path, out GameObject prefab))
            {
                return typeof(Component).IsAssignableFrom(typeof(T)) ? prefab.GetComponent<T>() : prefab as T;
            }
            if (typeof(T) == typeof(Sprite))
            {
                // Any path yields a Sprite, cached by path, so a missing sprite never gives null,
                // unlike Unity's Resources.Load.
                if (!sprites.TryGetValue(path, out Sprite sprite))
                {
                    sprites[path] = sprite = new Sprite(path.Substring(path.LastIndexOf('/') + 1));
                }
                return sprite as T;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(Host.ResourcesFolder, path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
                    }
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    // The speaker stand-in prints the clip's name.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[sound] " + (clip != null ? clip.name : "(none)"));
        }
    }

    // Orthographic: pixels per unit = Screen.height / (2 * orthographicSize), centred on the camera.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                // The first enabled Camera found wins and no tag is checked, unlike Unity, which
                // looks for the MainCamera tag.
                foreach (GameObject go in Host.Objects(true))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        float PixelsPerUnit
        {
            get { return Screen.height / (2 * orthographicSize); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Only the camera's position is used; Unity also applies its rotation.
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
        }
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public int fingerId;

        public Touch(TouchPhase phase, Vector2 position, int fingerId = 0)
        {
            this.phase = phase;
            this.position = position;
            this.fingerId = fingerId;
        }
    }

    // The touches that the host set for this frame.
    public static class Input
    {
        public static int touchCount
        {
            get { return Host.touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return Host.touches[index];
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 p)
        {
            return false;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Contains(Vector2 p)
        {
            return ((Vector2)transform.position - p).sqrMagnitude <= radius * radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool Contains(Vector2 p)
        {
            Vector2 d = p - (Vector2)transform.position;
            return Mathf.Abs(d.x) <= size.x / 2 && Mathf.Abs(d.y) <= size.y / 2;
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        // A 2D point test at origin (as Unity's 2D raycast along z): the first active, enabled collider on a layer in mask.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            // Direction and distance are ignored, unlike Unity, which sweeps the ray along
            // direction for up to distance.
            foreach (GameObject go in Host.Objects(true))
            {
                if ((layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabled && col.Contains(origin))
                    {
                        return new RaycastHit2D { collider = col, point = origin };
                    }
                }
            }
            return default(RaycastHit2D);
        }

        // Gravity and motion for simulated bodies; a body's circle bounces off colliders without a body.
        internal static void Step(List<Rigidbody2D> bodies, List<Collider2D> walls)
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D rb in bodies)
            {
                if (!rb.simulated || !rb.gameObject.live)
                {
                    continue;
                }
                rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
                CircleCollider2D circle = rb.GetComponent<CircleCollider2D>();
                if (circle is null)
                {
                    continue;
                }
                foreach (Collider2D wall in walls)
                {
                    if (!circle.enabled || !rb.gameObject.live || !wall.enabled || !wall.gameObject.live)
                    {
                        continue;
                    }
                    Vector2 centre = rb.transform.position;
                    if (!Overlap(centre, circle.radius, wall, out Vector2 normal, out Vector2 pushed))
                    {
                        continue;
                    }
                    Vector3 p = rb.transform.position;
                    rb.transform.position = new Vector3(pushed.x, pushed.y, p.z);
                    float along = Vector2.Dot(rb.velocity, normal);
                    if (along < 0)
                    {
                        // The bounce keeps full speed, unlike Unity's default of no bounce without
                        // a material: velocity (3, -4) against an upward normal gives along -4 and
                        // a result of (3, 4).
                        rb.velocity -= 2 * along * normal;
                    }
                    // The messages go out on every step the circle overlaps a wall, not once per
                    // contact as Unity's OnCollisionEnter2D does.
                    Tell(rb.gameObject, new Collision2D(wall));
                    Tell(wall.gameObject, new Collision2D(circle));
                }
            }
        }

        static bool Overlap(Vector2 c, float r, Collider2D wall, out Vector2 normal, out Vector2 pushed)
        {
            Vector2 o = wall.transform.position;
            normal = Vector2.up;
            pushed = c;
            if (wall is CircleCollider2D other)
            {
                Vector2 d = c - o;
                float reach = r + other.radius;
                if (d.sqrMagnitude >= reach * reach)
                {
                    return false;
                }
                if (d.sqrMagnitude > 0)
                {
                    normal = d.normalized;
                }
                pushed = o + normal * reach;
                return true;
            }
            if (wall is BoxCollider2D box)
            {
                Vector2 h = box.size / 2;
                Vector2 q = new Vector2(Mathf.Clamp(c.x, o.x - h.x, o.x + h.x), Mathf.Clamp(c.y, o.y - h.y, o.y + h.y));
                Vector2 d = c - q;
                if (d.sqrMagnitude > 0)
                {
                    if (d.sqrMagnitude >= r * r)
                    {
                        return false;
                    }
                    normal = d.normalized;
                    pushed = q + normal * r;
                    return true;
                }
                // Centre inside the box: out through the nearest side.
                float left = c.x - (o.x - h.x), right = o.x + h.x - c.x, bottom = c.y - (o.y - h.y), top = o.y + h.y - c.y;
                float least = Mathf.Min(Mathf.Min(left, right), Mathf.Min(bottom, top));
                if (least == left)
                {
                    normal = Vector2.left;
                    pushed = new Vector2(o.x - h.x - r, c.y);
                }
                else if (least == right)
                {
                    normal = Vector2.right;
                    pushed = new Vector2(o.x + h.x + r, c.y);
                }
                else if (least == bottom)
                {
                    normal = Vector2.down;
                    pushed = new Vector2(c.x, o.y - h.y - r);
                }
                else
                {
                    pushed = new Vector2(c.x, o.y + h.y + r);
                }
                return true;
            }
            return false;
        }

        static void Tell(GameObject go, Collision2D collision)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabledSent)
                {
                    Host.Send(mb, "OnCollisionEnter2D", collision);
                }
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1;
    }

    // Effects show nothing.
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    /// <summary>
    /// There are no keys and no Evaluate here, unlike Unity's curve.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Coroutine()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is dropped, whereas Unity keeps it as the menu item.
        /// </summary>
        public ContextMenu(string itemName)
        {
        }
    }
}
