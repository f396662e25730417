// Stand-in for the Unity engine's built-in components (UnityEngine): Animator, Camera, 2D
// colliders and collisions, renderers, sprites, textures, materials and audio. Plain versions:
// nothing is drawn or heard; they keep the state the game reads and advance with the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        /// <summary>Host: every trigger set, in order.</summary>
        public readonly List<string> Triggers = new List<string>();
        /// <summary>Host: the clip length in seconds that normalizedTime counts against.</summary>
        public float ClipLength = 1f;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        float elapsed;
        readonly List<(string function, float time)> pending = new List<(string, float)>();

        static readonly List<(Func<Animator, bool> who, string trigger, string function, float time)> events = new List<(Func<Animator, bool>, string, string, float)>();

        /// <summary>Host: after `trigger` is set on a matching animator, calls `function` on its GameObject at `time` seconds.</summary>
        public static void AddEvent(Func<Animator, bool> who, string trigger, string function, float time)
        {
            events.Add((who, trigger, function, time));
        }
        internal static void ClearEvents() { events.Clear(); }
        public string LastTrigger { get { return Triggers.Count == 0 ? null : Triggers[Triggers.Count - 1]; } }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            elapsed = 0f;
            pending.Clear();
            foreach (var e in events) if (e.trigger == name && e.who(this)) pending.Add((e.function, e.time));
        }
        public void SetBool(string name, bool value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // In this stub layerIndex is ignored and normalizedTime is the time since the last
            // SetTrigger divided by ClipLength, whereas Unity reports the progress of the current
            // animator state.
            return new AnimatorStateInfo { normalizedTime = elapsed / Math.Max(ClipLength, 1e-4f) };
        }

        internal override void HostUpdate(float deltaTime)
        {
            elapsed += deltaTime;
            foreach (var p in pending.Where(p => p.time <= elapsed).ToList())
            {
                pending.Remove(p);
                Host.SendMessageTo(gameObject, p.function);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get { return Host.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// This stub always maps as an orthographic camera centred on its position and ignores rect
        /// and rotation, whereas Unity accounts for the projection, the viewport rect and the
        /// camera's transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float x = c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float y = c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Vector3(x, y, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public abstract Bounds bounds { get; }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(offset); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(WorldCenter, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(2 * r, 2 * r, 0)); } }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { touching.Clear(); }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.WorldCenter, cb.WorldCenter) < ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D c1 && b is BoxCollider2D b1) return CircleBox(c1, b1);
            if (b is CircleCollider2D c2 && a is BoxCollider2D b2) return CircleBox(c2, b2);
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x < y.max.x && x.max.x > y.min.x && x.min.y < y.max.y && x.max.y > y.min.y;
        }
        static bool CircleBox(CircleCollider2D c, BoxCollider2D b)
        {
            Vector3 p = c.WorldCenter; Bounds bb = b.bounds;
            float nx = Mathf.Clamp(p.x, bb.min.x, bb.max.x), ny = Mathf.Clamp(p.y, bb.min.y, bb.max.y);
            return new Vector2(p.x - nx, p.y - ny).magnitude < c.WorldRadius;
        }

        internal static void Step()
        {
            // Every pair of enabled, overlapping colliders on different objects gets
            // OnCollisionEnter2D and OnCollisionExit2D here, with no Rigidbody2D and no trigger
            // handling, unlike Unity, which sends collision messages only when a Rigidbody2D is
            // involved.
            var live = Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && Overlap(live[i], live[j])) now.Add((live[i], live[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnCollisionEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnCollisionExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }
        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a) Host.SendMessageTo(pair.a.gameObject, message, new Collision2D { collider = pair.b, otherCollider = pair.a });
            if (pair.b) Host.SendMessageTo(pair.b.gameObject, message, new Collision2D { collider = pair.a, otherCollider = pair.b });
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // In this stub the pivot argument is ignored and border stays zero, whereas Unity uses
            // the pivot to place the sprite's bounds.
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = "sprite" };
        }
        /// <summary>Host: a blank placeholder sprite.</summary>
        public static Sprite Blank(string name, int width = 100, int height = 100)
        {
            Sprite s = Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public SpriteDrawMode drawMode;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 sz = drawMode != SpriteDrawMode.Simple ? (Vector3)size : sprite == null ? Vector3.zero : sprite.bounds.size;
                return new Bounds(transform.position, Vector3.Scale(sz, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 1)));
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        /// <summary>Host: the clips started by PlayOneShot, in order.</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();
        /// <summary>Host: how many times Play was called.</summary>
        public int PlayCount;
        float playedTime;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; playedTime = 0f; PlayCount++; }
        public void Stop() { playing = false; }
        /// <summary>
        /// This stub only records the clip and ignores volumeScale, whereas Unity plays the clip
        /// once at the source volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { OneShots.Add(c); }

        internal override void HostUpdate(float deltaTime)
        {
            if (!playing) return;
            playedTime += deltaTime * pitch;
            if (clip != null && playedTime >= clip.length && !loop) playing = false;
            else if (clip != null && loop && clip.length > 0) playedTime %= clip.length;
        }
    }
}
