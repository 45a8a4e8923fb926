// Stand-in for the Unity engine (UnityEngine): the types and members the game's scripts call, doing
// plainly what Unity does with them. Engine.cs beside it runs the scene: frames, messages, coroutines, triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public virtual string name { get; set; }
        internal bool dead;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null ? b is null || b.dead : b is null ? a.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o) => Engine.Destroy(o);
        public static void Destroy(Object o, float t) => Engine.Destroy(o, t);
        /// <summary>
        /// An empty body in this stub, so nothing changes; Unity keeps the object alive when a new
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
        public static GameObject Instantiate(GameObject original, Transform parent = null) => Engine.Copy(original, parent);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.Active().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Wake(false);
        }
        public bool CompareTag(string t) => tag == t;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInParent<T>() => GetComponent<T>() ?? (transform.parent == null ? default : transform.parent.GetComponentInParent<T>());
        public static GameObject FindWithTag(string t) => Engine.Active().FirstOrDefault(g => g.tag == t);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        internal Component CopyTo(GameObject g)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = g;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public static void print(object message) => Debug.Log(message);
        /// <summary>
        /// This stub returns nothing, unlike Unity, which returns a Coroutine handle that can be
        /// passed to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, null);
        public void StartCoroutine(string method) => Engine.Run(this, (IEnumerator)Engine.Message(GetType(), method).Invoke(this, null), method);
        public void StopCoroutine(string method) => Engine.Stop(this, method);
    }

    public enum Space { World }

    // Position and rotation are world values; localPosition and localRotation are relative to the parent.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
        }
        public void Rotate(float x, float y, float z, Space space) => rotation = Quaternion.Euler(x, y, z) * rotation;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / m);
        }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    // Euler angles in degrees, applied z, then x, then y, as in Unity.
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float s = (float)Math.Sin(degrees * Math.PI / 360);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(degrees * Math.PI / 360));
        }
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public Vector3 eulerAngles => new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))), Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
        static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGB({0:F3}, {1:F3}, {2:F3})", r, g, b);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// An empty class in this stub, so nothing moves under gravity or collisions; Unity's Rigidbody
    /// is driven by the physics engine.
    /// </summary>
    public class Rigidbody : Component { }
    public class MeshRenderer : Behaviour { }
    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }
    public class Material : Object
    {
        public Color color;
        /// <summary>
        /// Ignores the keyword in this stub; Unity turns on that shader keyword for the material.
        /// </summary>
        public void EnableKeyword(string keyword) { }
    }
    public class AudioClip : Object { }

    // No sound: each clip played is a line of the log.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        public bool isPlaying => enabled && playing;
        public void Play()
        {
            playing = enabled;
            if (enabled) Debug.Log("sound: " + clip?.name);
        }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip c)
        {
            if (enabled) Debug.Log("sound: " + c?.name);
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime
    {
        public readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class Header : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub; Unity shows it above the field in the
        /// Inspector.
        /// </summary>
        public Header(string header) { }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }
    public static class Application
    {
        /// <summary>
        /// Fixed to LinuxPlayer in this stub, whatever machine runs it; Unity reports the platform
        /// the player is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only logs the address in this stub; Unity hands it to the system to open, for example in
        /// a browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("open: " + url);
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quit = true;
        }
    }

    public enum KeyCode { None, Escape }
    // The start sets, frame by frame, the key that went down and the first touch (mouse button 0).
    public static class Input
    {
        public static KeyCode key;
        public static bool pressed, released;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && key == k;
        /// <summary>
        /// Only button 0 can report true in this stub, unlike Unity, where buttons 1 and 2 are read
        /// as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;
        internal static void Clear()
        {
            key = KeyCode.None;
            pressed = released = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // Kept in memory; the start names a file (Open) where they last between starts.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string file;

        public static void Open(string path)
        {
            file = path;
            prefs.Clear();
            if (File.Exists(path))
                foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t')))
                    prefs[p[0]] = p[1] == "f" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : int.Parse(p[2]);
        }
        public static void Save()
        {
            if (file != null)
                File.WriteAllLines(file, prefs.Select(p => p.Key + (p.Value is float ? "\tf\t" : "\ti\t") + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => prefs.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }
}
