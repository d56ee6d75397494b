// Stand-in for the Unity engine: objects, components and the frame loop that the start program steps.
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

        public string name { get; set; }

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0) Engine.Schedule(null, t, () => { Engine.doomed.Add(obj); return -1; });
            else Engine.doomed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
        }

        /// <summary>
        /// Only a GameObject can be copied here, since a component given as original is cast to
        /// null; Unity also takes a component and returns the clone's matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Load(() => Copy(original as GameObject, null));

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)(Object)Engine.Load(() => Copy(original as GameObject, parent));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)(Object)Engine.Load(() =>
            {
                GameObject copy = Copy(original as GameObject, null);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
                return copy;
            });

        // Copies the hierarchy and its components' serialized fields; references into the original point into the copy
        private static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, parent, map);
            copy.name += "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute))) continue;
                        object value = field.GetValue(pair.Key);
                        if (value is Events.UnityEvent call) value = call.Copy(map);
                        // A field holding an array, list or other reference value ends up shared
                        // with the original here, while Unity's Instantiate gives the clone its
                        // own copy of serialized data.
                        field.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                    }
                }
            }
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Add(new Transform());
            Engine.Created(this);
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Add(new T());
            if (Engine.loading == null && activeInHierarchy) component.Wake();
            return component;
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            // Deactivating only clears the flag here and sends no OnDisable, while Unity sends it
            // to each enabled behaviour that goes inactive.
            if (!wasActive && activeInHierarchy && Engine.loading == null) Wake();
        }

        internal void Wake()
        {
            foreach (Component component in components.ToArray()) component.Wake();
            foreach (Transform child in transform.children.ToArray()) if (child.gameObject.activeSelf) child.gameObject.Wake();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            // Inactive children, and this object when inactive, are searched too; Unity's default
            // call skips inactive objects.
            foreach (Transform child in transform.children) if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found == null && transform.parent != null ? transform.parent.gameObject.GetComponentInParent<T>() : found;
        }

        private static IEnumerable<GameObject> Active => FindObjectsOfType<Transform>().Select(t => t.gameObject);
        /// <summary>
        /// The name is matched whole, so a name with a slash finds only an object named exactly so;
        /// Unity reads slashes as a path.
        /// </summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(o => o.name == name);
        /// <summary>
        /// Any tag is accepted and a missing one gives null; Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal bool awake, started;
        internal Dictionary<FieldInfo, object> synced;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal bool Running => !destroyed && gameObject.activeInHierarchy && (!(this is Behaviour b) || b.enabled);

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (Running) Send("OnEnable");
        }

        // Calls a message method by name, private ones too, as the engine does; an exception is logged
        internal void Send(string message, params object[] args)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                for (Type type = GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == message);
                }
                messages[(GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception in " + this + "." + message + ": " + e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            if (!worldPositionStays) return;
            position = p;
            rotation = r;
        }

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

        public Transform root => parent == null ? this : parent.root;

        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        public void LookAt(Vector3 target)
        {
            if ((target - position).magnitude > 0) rotation = Quaternion.LookRotation(target - position);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => Running;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, time, () => { Send(methodName); return -1; });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Schedule(this, time, () => { Send(methodName); return repeatRate; });
        }

        // Runs to its first yield now, then on from the frame loop
        public void StartCoroutine(IEnumerator routine)
        {
            // Any yielded value but WaitForSeconds, a nested IEnumerator included, waits one frame
            // here; Unity runs a yielded IEnumerator to its end first.
            Func<float> step = () => routine.MoveNext() ? (routine.Current as WaitForSeconds)?.seconds ?? 0 : -1;
            float wait = step();
            if (wait >= 0) Engine.Schedule(this, wait, step);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The frame loop, which the start program steps in Unity's place
    public static class Engine
    {
        private class Timer
        {
            public float at;
            public int frame;
            public Component owner;
            public Func<float> run;
        }

        public const float FrameTime = 0.02f;
        public static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> loading;
        internal static readonly List<Object> doomed = new List<Object>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Created(GameObject go)
        {
            (loading ?? objects).Add(go);
        }

        // Builds objects whose Awake waits until their fields are set, as the engine's loader does; an asset never wakes
        public static GameObject Load(Func<GameObject> build, bool asset = false)
        {
            if (loading != null) return build();
            List<GameObject> built = loading = new List<GameObject>();
            GameObject root;
            try
            {
                root = build();
            }
            finally
            {
                loading = null;
            }
            if (asset) return root;
            objects.AddRange(built);
            foreach (GameObject go in built)
            {
                Transform parent = go.transform.parent;
                if ((parent == null || !built.Contains(parent.gameObject)) && go.activeInHierarchy) go.Wake();
            }
            return root;
        }

        internal static void Schedule(Component owner, float delay, Func<float> run)
        {
            timers.Add(new Timer { at = Time.time + delay, frame = frame, owner = owner, run = run });
        }

        private static IEnumerable<Component> Running => objects.ToArray().SelectMany(o => o.components.ToArray()).Where(c => c.Running);

        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Component c in Running.Where(c => !c.started).ToArray())
            {
                c.started = true;
                c.Send("Start");
            }
            foreach (Component c in Running) if (c.started) c.Send("Update");
            foreach (Timer t in timers.ToArray())
            {
                if (t.at > Time.time || t.frame == frame) continue;
                timers.Remove(t);
                // A timer whose owner is disabled or inactive is dropped for good, so a coroutine
                // stops when its behaviour is merely disabled, which does not stop it in Unity.
                if (t.owner is not null && !t.owner.Running) continue;
                float next = t.run();
                if (next >= 0) Schedule(t.owner, next, t.run);
            }
            foreach (Component c in Running) if (c.started) c.Send("LateUpdate");
            Collide();
            foreach (Networking.NetworkBehaviour c in Running.OfType<Networking.NetworkBehaviour>()) c.SyncHooks();
            foreach (Object o in doomed.ToArray()) Remove(o);
            doomed.Clear();
            objects.RemoveAll(o => o.destroyed);
            Input.previous = new HashSet<KeyCode>(Input.held);
        }

        // Sends OnTriggerEnter or OnCollisionEnter to both sides of each pair that begins to overlap
        private static void Collide()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Each collider counts as a sphere of its radius around its transform
                    // position, with no Rigidbody needed and only Enter messages sent; Unity uses
                    // the real shapes, needs a Rigidbody on one side and also sends Stay and Exit
                    // messages.
                    if (!a.Running || !b.Running || Physics.Ignored(a.gameObject.layer, b.gameObject.layer)
                        || (a.transform.position - b.transform.position).magnitude > a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
                    {
                        foreach (Component c in self.gameObject.components.ToArray())
                        {
                            if (trigger) c.Send("OnTriggerEnter", other);
                            else c.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
                        }
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>
        /// Removal marks objects destroyed without sending OnDisable or OnDestroy, both of which
        /// Unity sends.
        /// </summary>
        internal static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
            }
            o.destroyed = true;
        }

        // Ends everything, for a new start in the same process
        public static void Reset()
        {
            foreach (GameObject go in objects) Remove(go);
            objects.Clear();
            timers.Clear();
            doomed.Clear();
            touching.Clear();
            Input.held.Clear();
            Input.previous.Clear();
            frame = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Networking.NetworkServer.active = false;
            SceneManagement.SceneManager.scenes.Clear();
            Resources.assets.Clear();
        }
    }
}
