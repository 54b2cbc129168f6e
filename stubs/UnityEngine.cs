// Stand-in for the Unity engine (namespace UnityEngine), which can't be had here. Written for this
// project from what src/ and the host in example/ call, with only those members: there is no
// renderer, audio device or physics engine, only scene objects, their components, the frame loop
// with coroutines, box colliders and rays. Engine, at the bottom, is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Clones a GameObject with its children and components into the loaded scene.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here; a component passed in gives null to Clone and
            // fails. Unity instead clones the component's object and returns the matching
            // component.
            var clone = Engine.Clone(original as GameObject, null);
            clone.name += "(Clone)";
            return clone as T;
        }

        /// <summary>
        /// A GameObject leaves the scene at the end of the frame; a component is removed now.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                Engine.doomed.Add(go);
            }
            else if (obj is Component component)
            {
                // A component is removed at once in this stub. Unity delays destroying a
                // component, like an object, until after the current Update loop.
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        static bool Alive(Object o) => !(o is null) && !o.destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(o => o.name == name);
        /// <summary>
        /// A tag nobody uses gives null here and an empty array below. Unity throws when the tag is
        /// not defined in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// enabled is a plain field in this stub. Changing it sends no OnEnable or OnDisable, as
        /// Unity's property would.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield now; the frame resumes it after that.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });
    }

    /// <summary>
    /// Position only: the world position is kept relative to the parent, so children follow it.
    /// </summary>
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Vector3 eulerAngles;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set
            {
                var world = position;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public Transform FindChild(string name) => Find(name);
        public void Rotate(Vector3 eulers) => eulerAngles = eulerAngles + eulers;

        /// <summary>
        /// This LookAt turns the object only about the y axis and ignores height. Unity's LookAt
        /// also pitches toward the target.
        /// </summary>
        public void LookAt(Vector3 target) =>
            eulerAngles = new Vector3(0, (float)(Math.Atan2(target.x - position.x, target.z - position.z) * 180 / Math.PI), 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color black => new Color(0, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color magenta => new Color(1, 0, 1);
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component Copy()
        {
            var copy = (Renderer)base.Copy();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class Light : Behaviour
    {
        public Color color;
        public float intensity = 1;
    }

    /// <summary>
    /// There is no audio device: Play plays nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    /// <summary>
    /// There is no renderer: CrossFade keeps the name of the clip it would fade to.
    /// </summary>
    public class Animation : Behaviour
    {
        internal string clipName;
        public void CrossFade(string animation, float fadeLength) => clipName = animation;
    }

    public class Rigidbody : Component { }

    /// <summary>
    /// An axis-aligned box of the given size around its object's position.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// A capsule is tested here as a box of its size. Unity shapes it from its radius and height.
    /// </summary>
    public class CapsuleCollider : Collider { }

    public class Collision
    {
        public Collider collider;
    }

    /// <summary>
    /// A top-down camera: screen x is world x and screen y is world z, from the camera's position.
    /// </summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(transform.position.x + position.x, 0, transform.position.z + position.y);
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest collider box that the ray enters within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var box in Engine.Colliders())
            {
                var center = box.transform.position;
                // Starting near at 0 counts a box the ray begins inside as a hit. Unity's Raycast
                // does not detect a collider that contains the origin.
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = center[i] - ray.origin[i], d = ray.direction[i], half = box.size[i] / 2;
                    if (Math.Abs(d) < 1e-9)
                    {
                        if (Math.Abs(o) > half)
                            far = -1;
                        continue;
                    }
                    float t1 = (o - half) / d, t2 = (o + half) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best)
                {
                    best = near;
                    hitInfo.collider = box;
                }
            }
            return !(hitInfo.collider is null);
        }
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        public static int seed { set => _random = new System.Random(value); }

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;
        /// <summary>
        /// This float range never returns max. Unity's float Random.Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// Set by Quit; the host reads it and ends.
        /// </summary>
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Takes effect at the end of the current frame.
        /// </summary>
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        public static void Quit() => HasQuit = true;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        internal static double time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForFixedUpdate { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponentAttribute : Attribute
    {
        /// <summary>
        /// The required type is ignored. Unity adds the required component when the script is
        /// added.
        /// </summary>
        public RequireComponentAttribute(Type requiredComponent) { }
    }

    /// <summary>
    /// The host's side of the engine: the scene builders that LoadLevel uses, prefabs kept out of
    /// the scene, and the frame.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static string pendingLevel;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public double until;
            public int frame;
        }

        /// <summary>
        /// The active objects of the loaded scene.
        /// </summary>
        public static IEnumerable<GameObject> Live() => objects.Where(o => o.activeInHierarchy);

        internal static List<Collider> Colliders() => Live().SelectMany(o => o.components.OfType<Collider>()).ToList();

        /// <summary>
        /// Takes the object and its children out of the scene, to be cloned by Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (var o in Tree(go))
                objects.Remove(o);
            return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.children.SelectMany(c => Tree(c.gameObject)));

        /// <summary>
        /// Built-in components keep their state; scripts are created afresh with their public
        /// fields copied.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            foreach (var component in original.components)
            {
                var clone = component is MonoBehaviour ? (Component)Activator.CreateInstance(component.GetType()) : component.Copy();
                if (component is MonoBehaviour)
                    foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        field.SetValue(clone, field.GetValue(component));
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children.ToList())
                Clone(child.gameObject, copy.transform);
            return copy;
        }

        static bool Runs(MonoBehaviour script) => !script.destroyed && script.enabled && script.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Scripts() => Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(Runs).ToList();

        /// <summary>
        /// One frame of 0.02 s times timeScale: Start, Update, coroutines, collisions, then the
        /// destroys and a pending scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> fresh;
            while ((fresh = Scripts().Where(s => !s.started).ToList()).Count > 0)
                foreach (var script in fresh.Where(Runs))
                {
                    script.started = true;
                    Send(script, "Start");
                }
            foreach (var script in Scripts())
                if (Runs(script))
                    Send(script, "Update");

            foreach (var routine in routines.ToList())
                if (Ready(routine))
                    Step(routine);

            if (Time.timeScale > 0)
                Collide();

            foreach (var go in doomed.ToList())
            {
                go.transform.parent = null;
                foreach (var o in Tree(go))
                    Remove(o);
            }
            doomed.Clear();

            if (pendingLevel != null)
                Load();
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }

        static void Load()
        {
            objects.ToList().ForEach(Remove);
            routines.Clear();
            touching.Clear();
            Application.loadedLevelName = pendingLevel;
            pendingLevel = null;
            Scenes[Application.loadedLevelName]();
        }

        /// <summary>
        /// Unity finds its messages by name, public or private. What a script throws is written
        /// to standard error, and the frame goes on.
        /// </summary>
        static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        static bool Ready(Routine routine)
        {
            if (routine.owner.destroyed || routine.owner.gameObject.destroyed || !routine.owner.gameObject.activeInHierarchy)
            {
                routines.Remove(routine);
                return false;
            }
            if (routine.wait is WaitForSeconds)
                return Time.time >= routine.until - 1e-6;
            return frame > routine.frame && (!(routine.wait is WaitForFixedUpdate) || Time.timeScale > 0);
        }

        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            try
            {
                if (!routine.body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            routine.wait = routine.body.Current;
            routine.frame = frame;
            if (routine.wait is WaitForSeconds wait)
                routine.until = Time.time + wait.seconds;
            routines.Add(routine);
        }

        /// <summary>
        /// OnCollisionEnter goes to the scripts of both objects when two boxes begin to overlap.
        /// </summary>
        static void Collide()
        {
            var boxes = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (Overlap(boxes[i], boxes[j]) && now.Add((boxes[i], boxes[j])) && !touching.Contains((boxes[i], boxes[j])))
                        entered.Add((boxes[i], boxes[j]));
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (a.destroyed || b.destroyed)
                    continue;
                Touch(a, b);
                Touch(b, a);
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            for (int i = 0; i < 3; i++)
                if (Math.Abs(p[i] - q[i]) * 2 > a.size[i] + b.size[i])
                    return false;
            return true;
        }

        static void Touch(Collider self, Collider other)
        {
            foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (Runs(script))
                    Send(script, "OnCollisionEnter", new Collision { collider = other });
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> _calls = new List<Action>();
            public void AddListener(Action call) => _calls.Add(call);
            public void Invoke() => _calls.ForEach(call => call());
        }
    }
}
