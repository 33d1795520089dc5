/*
 * Stand-in for Unity's object model and player loop (UnityEngine, UnityEngine.SceneManagement):
 * Object, GameObject, Component, MonoBehaviour, Transform, coroutines, scenes, and Engine, the part
 * a host program drives (scene builders, frames). Messages are found by name, as Unity does.
 * Transforms add positions and z turns down the hierarchy, with no scaling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>True once destroyed; a destroyed object compares equal to null, as in Unity.</summary>
        internal virtual bool Gone => false;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Gone, bNull = b is null || b.Gone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Instantiate(original, position, rotation, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = Engine.Clone(original, parent);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, -1);

        /// <summary>Takes effect after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t)
        {
            // Only a GameObject is queued; a component or other object passed here is ignored,
            // unlike Unity, where Destroy on a component removes that component.
            if (obj is GameObject go && !go.Gone) Engine.destroys.Add((go, t < 0 ? -1 : Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) =>
            Engine.Active().SelectMany(go => go.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;

        public string tag = "Untagged";
        /// <summary>Set by the host on a prefab's root: the prefab and its children are not in the scene.</summary>
        public bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        internal override bool Gone => destroyed;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && (transform.parent is null ? !isPrefab : transform.parent.gameObject.InScene);

        /// <summary>
        /// Only flips the flag: no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake is not called here but waits for the scene load or the next Frame, unlike Unity,
        /// which calls Awake inside AddComponent on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                if (transform is not null)
                {
                    // A RectTransform takes the plain Transform's place, keeping its parent.
                    Transform parent = transform.parent;
                    transform.SetParent(null, false);
                    t.SetParent(parent, false);
                    components.Remove(transform);
                }
                transform = t;
            }
            components.Add(component);
            return component;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(go => go.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Gone => gameObject.Gone;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, body = routine };
            Engine.Step(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // A child's offset is not turned by its parent's rotation, unlike Unity's Transform.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : Quaternion.Euler(parent.rotation.eulerAngles + localRotation.eulerAngles);
            set => localRotation = parent is null ? value : Quaternion.Euler(value.eulerAngles - parent.rotation.eulerAngles);
        }

        float Angle => rotation.eulerAngles.z * Mathf.Deg2Rad;

        /// <summary>The local x axis; setting it turns the transform about z.</summary>
        public Vector3 right
        {
            get => new Vector3(Mathf.Cos(Angle), Mathf.Sin(Angle));
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }

        /// <summary>The local y axis; setting it turns the transform about z.</summary>
        public Vector3 up
        {
            get => new Vector3(-Mathf.Sin(Angle), Mathf.Cos(Angle));
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion turn = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = turn;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        /// <summary>
        /// The rect starts at 0, 0 whatever the pivot, unlike Unity, where the default centre pivot
        /// gives x and y of minus half the size.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal float resumeAt;
        internal int frame;
    }

    /// <summary>
    /// Unity's player loop, driven by the host: scenes are built by the host's builders, and each
    /// call of Frame runs one frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject go, float at)> destroys = new List<(GameObject, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static int frameCount;

        /// <summary>The builder of each scene, by build index; each makes the scene's objects.</summary>
        public static readonly List<Action> Scenes = new List<Action>();

        /// <summary>Every active object of the scene, prefabs left out.</summary>
        public static List<GameObject> Active() => objects.Where(go => go.InScene && go.activeInHierarchy).ToList();

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(MonoBehaviour b) => !b.Gone && b.gameObject.InScene && b.gameObject.activeInHierarchy;

        internal static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToList())
            {
                DestroyNow(go);
            }
            destroys.Clear();
            coroutines.Clear();
            contacts.Clear();
            Scenes[index]();
            foreach (MonoBehaviour b in Behaviours()) Awake(b);
            foreach (MonoBehaviour b in Behaviours()) Send(b, "OnApplicationFocus", true);
        }

        /// <summary>Runs one frame of the given real seconds, scaled by Time.timeScale.</summary>
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.frameTime = seconds;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours()) Awake(b);
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                // A behaviour that is disabled on its first frame is still marked started and
                // never gets Start, unlike Unity, which calls Start when the behaviour is first
                // enabled.
                if (Live(b) && b.enabled) Send(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Live(b) && b.enabled) Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.frame < frameCount && Time.time >= c.resumeAt) Step(c);
            }
            foreach (var d in destroys.Where(d => d.at >= 0 && Time.time >= d.at).ToList())
            {
                DestroyNow(d.go);
            }
            // Physics runs once per frame on the frame's delta, after Update and coroutines,
            // unlike Unity, which steps it at a fixed interval before Update.
            Physics(Time.deltaTime);
            foreach (var d in destroys.Where(d => d.at < 0).ToList())
            {
                DestroyNow(d.go);
            }
            Input.EndFrame();
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken || !Live(b)) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        /// <summary>Runs a coroutine to its next yield; a dead owner ends it.</summary>
        internal static void Step(Coroutine c)
        {
            coroutines.Remove(c);
            if (!Live(c.owner)) return;
            c.frame = frameCount;
            try
            {
                if (!c.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            c.resumeAt = c.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            coroutines.Add(c);
        }

        /// <summary>Calls a message method by name, if the behaviour has one; errors are logged, as in Unity.</summary>
        static void Send(MonoBehaviour b, string message, object argument = null)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Length == 0 ? null : new[] { argument }, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            for (int i = go.transform.childCount - 1; i >= 0; i--)
            {
                DestroyNow(go.transform.GetChild(i).gameObject);
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Send(b, "OnDestroy");
            }
            go.destroyed = true;
            go.transform.SetParent(null, false);
            objects.Remove(go);
            destroys.RemoveAll(d => ReferenceEquals(d.go, go));
        }

        /// <summary>
        /// Copies an object with its children and components. Public and [SerializeField] fields are
        /// copied; those that point into the original point into the copy.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(original, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized)
                        {
                            // Arrays get a new copy with remapped elements, but any other
                            // reference, such as a List, is shared by the original and the clone,
                            // unlike Unity, which copies serialized lists.
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) Awake(b);
            return clone;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                {
                    map[component] = component is RectTransform ? copy.Attach(new RectTransform()) : copy.transform;
                }
                else
                {
                    map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                }
            }
            Transform from = original.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rect)
            {
                ((RectTransform)to).anchoredPosition = rect.anchoredPosition;
                ((RectTransform)to).sizeDelta = rect.sizeDelta;
            }
            for (int i = 0; i < from.childCount; i++)
            {
                CopyTree(from.GetChild(i).gameObject, map).transform.SetParent(to, false);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
            if (value is Array array)
            {
                var copied = (Array)array.Clone();
                for (int i = 0; i < copied.Length; i++) copied.SetValue(Remap(array.GetValue(i), map), i);
                return copied;
            }
            return value;
        }

        /// <summary>
        /// Moves bodies by their velocity, slowed by drag, then sends a trigger or collision message
        /// to both objects of each pair of colliders that starts to overlap, where one has a body.
        /// </summary>
        static void Physics(float dt)
        {
            if (dt <= 0) return;
            List<GameObject> active = Active();
            foreach (Rigidbody2D body in active.Select(go => go.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                // Bodies move by velocity alone: there is no gravity and no push-back, so they
                // pass through each other and through walls, unlike Unity.
                body.transform.position += (Vector3)(body.velocity * dt);
                body.velocity = body.velocity * Mathf.Max(0, 1 - body.drag * dt);
            }
            List<Collider2D> colliders = active.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null)) continue;
                    if (!a.Overlaps(b)) continue;
                    touching.Add((a, b));
                    // Only a pair that starts to overlap is reported; no Stay or Exit messages are
                    // sent, unlike Unity.
                    if (contacts.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                    {
                        foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        {
                            if (!Live(behaviour) || !behaviour.enabled) continue;
                            if (trigger) Send(behaviour, "OnTriggerEnter2D", other);
                            else Send(behaviour, "OnCollisionEnter2D", new Collision2D(other));
                        }
                    }
                }
            }
            contacts.Clear();
            contacts.UnionWith(touching);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys every scene object and builds the scene again with the host's builder.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
