// Stand-in for the Unity engine's player loop: the scene's objects, Awake and Start, frames of a fixed
// length, Update, coroutines, delayed Destroy, Instantiate and trigger messages. The start drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step is exactly this fixed 1/32 s of real time, whereas Unity's frames vary in
        /// length.
        /// </summary>
        public const float frame = 1f / 32;
        public static bool quit;
        internal static List<GameObject> scene = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static List<(double at, Object o)> doomed = new List<(double, Object)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double time, realtime;
        static long frames;
        static bool loaded;

        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator it;
            public object wait;
            public double time, realtime;
            public long frame;
            public bool stopped;
        }

        // A new scene: what the last one held is destroyed.
        public static void Reset()
        {
            foreach (GameObject g in scene.ToList()) Destroy(g);
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            loaded = quit = false;
            // The time scale returns to 1 with every new scene here, whereas in Unity it carries
            // over a scene load.
            Time.timeScale = 1;
        }

        // A prefab: an object kept out of the scene, to be copied by Instantiate.
        public static void AsPrefab(GameObject g)
        {
            foreach (GameObject o in Tree(g)) scene.Remove(o);
        }

        // Scene load: every Awake, then every Start.
        public static void Load()
        {
            loaded = true;
            Wake(true);
        }

        public static void Step()
        {
            frames++;
            Time.deltaTime = frame * Time.timeScale;
            time += Time.deltaTime;
            realtime += frame;
            Wake(true);
            Touch();
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabled && b.started && !b.dead && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (r.stopped || r.owner.dead || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (frames > r.frame && (r.wait is WaitForSeconds w ? time - r.time >= w.seconds
                    : r.wait is WaitForSecondsRealtime rw ? realtime - r.realtime >= rw.seconds : true)) Next(r);
            }
            foreach (var d in doomed.Where(d => d.at <= time).ToList())
            {
                doomed.Remove(d);
                Destroy(d.o);
            }
            Input.Clear();
        }

        // Sends a message to a behaviour, found by name, private or public; an exception is logged, as Unity does.
        public static void Send(Component b, string name, params object[] args)
        {
            MethodInfo m = Message(b.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static MethodInfo Message(Type t, string name)
        {
            if (!messages.TryGetValue((t, name), out MethodInfo m))
                messages[(t, name)] = m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name);
            return m;
        }

        internal static List<GameObject> Active() => scene.Where(g => g.activeInHierarchy).ToList();
        static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Wake(bool start)
        {
            if (!loaded) return;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.awoken && !b.dead)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            if (start)
                foreach (MonoBehaviour b in Behaviours())
                    if (b.enabled && !b.started && !b.dead)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator it, string name)
        {
            var r = new Routine { owner = owner, it = it, name = name };
            routines.Add(r);
            Next(r);
        }

        static void Next(Routine r)
        {
            if (r.it.MoveNext() && !r.stopped)
            {
                r.wait = r.it.Current;
                r.time = time;
                r.realtime = realtime;
                r.frame = frames;
            }
            else routines.Remove(r);
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines.Where(r => r.owner == owner && r.name == name)) r.stopped = true;
        }

        internal static void Destroy(Object o, float t) => doomed.Add((time + t, o));

        /// <summary>
        /// Destruction here happens at once, mid-frame, whereas Unity delays it until after the
        /// current Update loop.
        /// </summary>
        internal static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                foreach (GameObject x in Tree(g))
                {
                    x.dead = true;
                    scene.Remove(x);
                    x.components.ForEach(c => c.dead = true);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                c.dead = true;
                c.gameObject.components.Remove(c);
            }
        }

        // Copies an object with its children and components; references inside the copy point into the copy.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Component c in map.Values.OfType<Component>())
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is Object[] a)
                    {
                        var b = (Object[])a.Clone();
                        for (int i = 0; i < b.Length; i++)
                            if (b[i] is Object e && map.TryGetValue(e, out Object m)) b[i] = m;
                        f.SetValue(c, b);
                    }
                }
            Wake(false);
            return copy;
        }

        static GameObject Clone(GameObject o, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name) { tag = o.tag, activeSelf = o.activeSelf };
            g.transform.localPosition = o.transform.localPosition;
            g.transform.localRotation = o.transform.localRotation;
            map[o] = g;
            map[o.transform] = g.transform;
            foreach (Component c in o.components.Where(c => !(c is Transform)))
            {
                Component k = c.CopyTo(g);
                if (k is MonoBehaviour m) m.awoken = m.started = false;
                g.components.Add(k);
                map[c] = k;
            }
            foreach (Transform t in o.transform.children)
            {
                GameObject child = Clone(t.gameObject, map);
                child.transform.parentTransform = g.transform;
                g.transform.children.Add(child.transform);
            }
            return g;
        }

        // Triggers: when two enabled box colliders on active objects begin to overlap, and one of them
        // belongs to a Rigidbody (its own object's or a parent's), OnTriggerEnter goes to the behaviours
        // of both objects and of their rigidbodies' objects.
        static void Touch()
        {
            // Unlike Unity, no isTrigger flag is checked, so any two overlapping boxes raise
            // OnTriggerEnter. Only BoxColliders take part, each widened to the world-axis box
            // around its rotated shape, so a turned box can overlap where Unity's exact test would
            // find no contact.
            List<BoxCollider> all = Active().SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
            List<GameObject> body = all.Select(c => c.GetComponentInParent<Rigidbody>()?.gameObject).ToList();
            List<(Vector3 min, Vector3 max)> box = all.Select(Bounds).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                if (body[i] != null)
                    for (int j = 0; j < all.Count; j++)
                        if (body[j] != body[i] && (body[j] == null || j > i) && Overlap(box[i], box[j])) now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                var calls = Receivers(a).Select(m => (m, other: b)).Concat(Receivers(b).Select(m => (m, other: a))).ToList();
                foreach (var (m, other) in calls) Send(m, "OnTriggerEnter", other);
            }
            touching = now;
        }

        static IEnumerable<MonoBehaviour> Receivers(Collider c) =>
            c.gameObject.components.Concat(c.GetComponentInParent<Rigidbody>()?.gameObject.components ?? new List<Component>()).OfType<MonoBehaviour>().Distinct().ToList();

        static (Vector3, Vector3) Bounds(BoxCollider c)
        {
            Quaternion r = c.transform.rotation;
            Vector3 h = c.size * 0.5f, m = c.transform.position + r * c.center;
            Vector3 e = Abs(r * new Vector3(h.x, 0, 0)) + Abs(r * new Vector3(0, h.y, 0)) + Abs(r * new Vector3(0, 0, h.z));
            return (m - e, m + e);
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
    }
}
