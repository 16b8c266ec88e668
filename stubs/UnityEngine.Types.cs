// Stand-in for the Unity engine (UnityEngine), continued: the value types and the built-in components
// that the game's scripts use, with only the members they call. Sounds played go to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized { get { var v = this; v.Normalize(); return v; } }
        public void Normalize()
        {
            float m = magnitude;
            if (m > 1e-5f) { x /= m; y /= m; } else { x = 0; y = 0; }
        }
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) =>
            Vector3.MoveTowards(current, target, maxDistanceDelta);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d * (maxDistanceDelta / m);
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        public static float Repeat(float t, float length) => Math.Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public class Sprite : Object
    {
        public Bounds bounds;
        /// <summary>
        /// Unity has no public Sprite constructor (sprites come from Sprite.Create or assets); here
        /// a name and a size set the bounds directly, with no texture.
        /// </summary>
        public Sprite(string name, Vector2 size) { this.name = name; bounds.size = size; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Each renderer gets its own Material here, whereas in Unity renderers that use the same
        /// material asset share it, so an offset set through one shows on all.
        /// </summary>
        public Material sharedMaterial = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        /// <summary>
        /// Unity gives a fixed id for a name, but .NET's ordinal string hash varies between
        /// processes, so these ids stay stable only within one run.
        /// </summary>
        public static int StringToHash(string name) => StringComparer.Ordinal.GetHashCode(name);
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(int id) => parameters.TryGetValue(id, out var v) && v is int i ? i : 0;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public Vector2 position { get => transform.position; set => transform.position = value; }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
    }

    public class DistanceJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip?.name + (loop ? " (looping)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("sound stopped: " + clip?.name);
            isPlaying = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Always gives buildIndex 0, whatever scene is loaded.
        /// </summary>
        public static Scene GetActiveScene() => new Scene();
        /// <summary>Deferred to the end of the frame, as in Unity; the host's scene builder makes the scene again.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad();
    }
}
