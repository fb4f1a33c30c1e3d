// Stand-in for the Unity engine's core (UnityEngine): objects and components, the player loop that
// calls the scripts, coroutines, time, Resources, PlayerPrefs and scene loading. There is no
// renderer; the start (examples/Play) builds each scene in code and drives the loop through Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// This stub places the clone at parent.position plus the prefab's position, ignoring the
        /// parent's rotation and scale, which Unity applies; it also accepts only a GameObject,
        /// whereas Unity can clone components too.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            var prefab = (GameObject)original;
            return Instantiate(original, parent.position + prefab.transform.position, prefab.transform.rotation, parent);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var prefab = (GameObject)original;
            var copy = prefab.Copy(position - prefab.transform.position, parent);
            copy.name = prefab.name + "(Clone)";
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.scene.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// In this stub only the flag changes; Unity would also send OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, which calls Awake at once on an active object, this stub waits for the
            // next Player.Frame.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        // A copy with its children and a copy of each component, moved by offset, in the scene.
        internal GameObject Copy(Vector3 offset, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.position = transform.position + offset;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.parent = parent;
            foreach (var component in components.Skip(1))
                copy.components.Add(component.CopyTo(copy));
            foreach (var child in transform.children)
                child.gameObject.Copy(offset, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            // A shallow copy: fields that point into the prefab keep pointing there, whereas
            // Unity's Instantiate redirects references within the copied hierarchy to the clone.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        /// <summary>
        /// In this stub position is world-only, so moving a parent does not move its children as it
        /// does in Unity.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            var turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public void StartCoroutine(IEnumerator routine) => Player.StartRoutine(this, routine, null);
        public void StartCoroutine(string methodName) => Player.StartRoutine(this, (IEnumerator)Method(methodName).Invoke(this, null), methodName);
        /// <summary>
        /// This stops a routine with that enumerator whichever behaviour started it; Unity's
        /// StopCoroutine acts only on this behaviour's coroutines.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => Player.StopRoutines(r => r.root == routine);
        public void StopCoroutine(string methodName) => Player.StopRoutines(r => r.owner == this && r.method == methodName);

        MethodInfo Method(string name)
        {
            var key = (GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method;
        }

        // Calls the script's method of that name, private ones too, as the engine does.
        internal void Send(string message, params object[] args) => Method(message)?.Invoke(this, args);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// A fixed 0.02 s per frame scaled by timeScale, where Unity's value varies with frame
        /// time.
        /// </summary>
        public static float deltaTime => Player.FrameSeconds * timeScale;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        /// <summary>
        /// NextDouble never reaches 1, so maxInclusive itself is never returned, unlike Unity's
        /// float Range.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Registers an asset built by the start; a registered object leaves the scene and never runs.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject prefab)
                Remove(prefab.transform);
        }

        static void Remove(Transform transform)
        {
            Player.scene.Remove(transform.gameObject);
            transform.children.ForEach(Remove);
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
        /// <summary>
        /// The type is ignored here; Unity returns only an asset of that type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => Load(path);
    }

    public static class PlayerPrefs
    {
        // The file that Save writes and the first use reads, as key=value lines; null keeps them in memory.
        public static string file;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= file != null && File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            if (file != null)
                File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    /// <summary>
    /// The engine's part that the start plays: scene builders by build index, frames, and contacts.
    /// </summary>
    public static class Player
    {
        public const float FrameSeconds = 0.02f;
        public static readonly List<Action> builders = new List<Action>();
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static int activeScene, pendingScene = -1;
        static double now;
        static int frame;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Contact> contacts = new List<Contact>();

        /// <summary>Empties the scene, with OnDestroy on each behaviour, and runs the builder of that index.</summary>
        public static void Load(int buildIndex)
        {
            foreach (var behaviour in Behaviours(scene.ToList()).Where(b => b.awoken))
                behaviour.Send("OnDestroy");
            scene.Clear();
            routines.Clear();
            contacts.Clear();
            activeScene = buildIndex;
            pendingScene = -1;
            builders[buildIndex]();
        }

        public static void Frame()
        {
            frame++;
            now += Time.deltaTime;
            for (int i = 0; i < scene.Count; i++)
                foreach (var behaviour in Behaviours(new[] { scene[i] }).Where(b => !b.awoken).ToList())
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            for (int i = 0; i < scene.Count; i++)
                foreach (var behaviour in Behaviours(new[] { scene[i] }).Where(b => !b.started).ToList())
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            // FixedUpdate runs exactly once per frame here; Unity may run it zero or several times
            // in a frame.
            SendAll("FixedUpdate");
            PhysicsStep();
            SendAll("Update");
            foreach (var routine in routines.ToList())
                if (!routine.done && routine.frame < frame && now >= routine.resumeAt - 1e-6)
                    routine.Step();
            routines.RemoveAll(r => r.done);
            if (pendingScene >= 0)
                Load(pendingScene);
        }

        /// <summary>A and B come into contact: OnCollisionEnter in the next physics step, then OnCollisionStay.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            if (FindContact(a, b) == null)
                contacts.Add(new Contact { a = a, b = b });
        }

        /// <summary>A and B come apart: OnCollisionExit in the next physics step.</summary>
        public static void Part(GameObject a, GameObject b)
        {
            var contact = FindContact(a, b);
            if (contact != null)
                contact.parting = true;
        }

        static Contact FindContact(GameObject a, GameObject b) =>
            contacts.Find(c => c.a == a && c.b == b || c.a == b && c.b == a);

        static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects) =>
            objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.isActiveAndEnabled);

        static void SendAll(string message)
        {
            foreach (var behaviour in Behaviours(scene.ToList()).ToList())
                if (behaviour.isActiveAndEnabled)
                    behaviour.Send(message);
        }

        static void PhysicsStep()
        {
            foreach (var component in scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList())
                if (component is Rigidbody body)
                    body.Move(Time.deltaTime);
                else if (component is AI.NavMeshAgent agent && agent.enabled)
                    agent.Move(Time.deltaTime);
            foreach (var contact in contacts.ToList())
            {
                string message = !contact.entered ? "OnCollisionEnter" : contact.parting ? "OnCollisionExit" : "OnCollisionStay";
                contact.entered = true;
                if (message == "OnCollisionExit")
                    contacts.Remove(contact);
                // Sent to every active behaviour on both objects with no check for colliders or
                // rigidbodies, which Unity needs before it reports a collision.
                foreach (var behaviour in Behaviours(new[] { contact.a }).ToList())
                    behaviour.Send(message, new Collision { gameObject = contact.b });
                foreach (var behaviour in Behaviours(new[] { contact.b }).ToList())
                    behaviour.Send(message, new Collision { gameObject = contact.a });
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator root, string method)
        {
            var routine = new Routine { owner = owner, root = root, method = method };
            routine.stack.Push(root);
            routines.Add(routine);
            routine.Step();
        }

        internal static void StopRoutines(Predicate<Routine> match) => routines.FindAll(match).ForEach(r => r.done = true);

        class Contact
        {
            public GameObject a, b;
            public bool entered, parting;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public string method;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public double resumeAt;
            public int frame;
            public bool done;

            // Runs to the next yield: null waits a frame, WaitForSeconds that much game time, and a
            // yielded IEnumerator runs nested.
            public void Step()
            {
                frame = Player.frame;
                while (!done && stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                        stack.Pop();
                    else if (top.Current is IEnumerator nested)
                        stack.Push(nested);
                    else
                    {
                        resumeAt = now + ((top.Current as WaitForSeconds)?.seconds ?? 0);
                        return;
                    }
                }
                done = true;
            }
        }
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
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Player.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Player.activeScene };
    }
}
