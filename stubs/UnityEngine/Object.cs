// Stand-in for Unity's engine core (UnityEngine): objects, game objects, components and the
// messages Unity sends them. Only what the game's scripts call, plus the few members the host
// needs, marked "stand-in only".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // equality is Unity's: a destroyed object equals null
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.ActiveComponents().OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Clones the object and its children, pointing references inside it at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Copy(original, map);
            foreach (Component component in map.Values.OfType<Component>())
            {
                Remap(component, map);
            }
            clone.transform.parentTransform = null;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // Instantiate always leaves the clone active here, even when the original is inactive;
            // Unity's clone takes the original's activeSelf, so an inactive original gives an
            // inactive clone there.
            clone.active = false;
            clone.SetActive(true);
            return clone;
        }

        private static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            // The root clone keeps the original's name unchanged in this stub, whereas Unity
            // appends "(Clone)" to the name of the instantiated root.
            var copy = (GameObject)source.MemberwiseClone();
            copy.components = new List<Component>();
            copy.scene = SceneManager.current;
            map[source] = copy;
            Engine.objects.Add(copy);
            foreach (Component component in source.components)
            {
                // The component copy is a shallow member-by-member copy. Remap later replaces only
                // Object fields, Object arrays and Transform lists, so any other list or array
                // field stays the same instance in the original and the clone. Unity gives the
                // clone its own copy of serialized lists and arrays.
                var clone = (Component)component.MemberwiseClone();
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.coroutines = new List<Coroutine>();
                }
                map[component] = clone;
                copy.components.Add(clone);
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, map);
            }
            return copy;
        }

        private static void Remap(object target, Dictionary<object, object> map)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(target);
                    if (value is Object && map.TryGetValue(value, out object mapped))
                    {
                        field.SetValue(target, mapped);
                    }
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (array[i] is object element && map.TryGetValue(element, out mapped))
                            {
                                copy[i] = (Object)mapped;
                            }
                        }
                        field.SetValue(target, copy);
                    }
                    else if (value is List<Transform> list)
                    {
                        field.SetValue(target, list.ConvertAll(t => (Transform)map[t]));
                    }
                }
            }
        }
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManager.current;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];

        public Scene scene { get; internal set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            List<GameObject> wasActive = Subtree().Where(go => go.activeInHierarchy).ToList();
            if (!value && !Engine.building)
            {
                Engine.Deactivate(wasActive);
            }
            active = value;
            if (value && !Engine.building)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null)
                {
                    AddComponent(required.type);
                }
            }
            Component component = Attach((Component)Activator.CreateInstance(type, true));
            if (!Engine.building && activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Engine.Awaken(behaviour);
            }
            return component;
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            return Subtree().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Subtree())
                {
                    yield return go;
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                {
                    behaviour.Send(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        /// <summary>
        /// The engine's own per-frame work for this behaviour; a script's Update.
        /// </summary>
        internal virtual void Tick()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unlike Unity, this stub starts the coroutine and runs its first step even when the
            // object is inactive. Unity refuses to start a coroutine on an inactive GameObject and
            // logs an error instead.
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.stopped = true;
                coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines)
            {
                coroutine.stopped = true;
            }
            coroutines.Clear();
        }

        internal override void Tick()
        {
            if (started)
            {
                Send("Update");
            }
        }

        /// <summary>
        /// Calls a message method by name, private ones and those of base classes included, as
        /// Unity does.
        /// </summary>
        internal object Send(string message, params object[] args)
        {
            Type type = GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
            this.type = type;
        }

        public Type type { get; }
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

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private int yieldFrame;
        private float resumeTime;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready()
        {
            if (Engine.frameCount == yieldFrame)
            {
                return false;
            }
            // Any other yielded value lets the coroutine go on the next frame, including a yielded
            // Coroutine. Unity waits until a yielded Coroutine has finished before resuming.
            return routine.Current switch
            {
                WaitForSeconds _ => Time.time >= resumeTime - 0.0001f,
                WaitUntil wait => wait.predicate(),
                _ => true
            };
        }

        internal void Step()
        {
            bool running = routine.MoveNext();
            if (stopped)
            {
                return;
            }
            if (!running)
            {
                owner.StopCoroutine(this);
                return;
            }
            yieldFrame = Engine.frameCount;
            if (routine.Current is WaitForSeconds wait)
            {
                resumeTime = Time.time + wait.seconds;
            }
        }
    }

    /// <summary>
    /// Stand-in only: the host's frame driver. Each frame: Start for new scripts, trigger
    /// contacts, Update (and the engine's own behaviours), coroutines, LateUpdate, then a
    /// scene load asked for during the frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static int frameCount;
        internal static bool inFrame;

        /// <summary>
        /// Stand-in only: every object of the loaded scene, active or not, in creation order.
        /// </summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (IsLive(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    if (behaviour.Send("Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            Physics.Step();
            foreach (Behaviour behaviour in Live<Behaviour>())
            {
                if (IsLive(behaviour))
                {
                    behaviour.Tick();
                }
            }
            foreach (MonoBehaviour behaviour in ActiveComponents().OfType<MonoBehaviour>().ToArray())
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
                {
                    if (!coroutine.stopped && behaviour.gameObject.activeInHierarchy && coroutine.Ready())
                    {
                        coroutine.Step();
                    }
                }
            }
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (IsLive(behaviour) && behaviour.started)
                {
                    behaviour.Send("LateUpdate");
                }
            }
            Input.EndFrame();
            inFrame = false;
            SceneManager.LoadPending();
        }

        /// <summary>
        /// Stand-in only: plays the given game time in frames.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        private static T[] Live<T>() where T : Behaviour
        {
            return ActiveComponents().OfType<T>().Where(b => b.enabled).ToArray();
        }

        internal static IEnumerable<Component> ActiveComponents() => objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components);

        private static bool IsLive(Behaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        internal static void Awaken(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            behaviour.Send("Awake");
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.Send("OnEnable");
            }
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in root.Subtree().ToList())
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!go.activeInHierarchy)
                    {
                        break;
                    }
                    if (!behaviour.awoken)
                    {
                        Awaken(behaviour);
                    }
                    else if (behaviour.enabled)
                    {
                        behaviour.Send("OnEnable");
                    }
                }
            }
        }

        internal static void Deactivate(IEnumerable<GameObject> wasActive)
        {
            foreach (MonoBehaviour behaviour in wasActive.SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.awoken && behaviour.enabled)
                {
                    behaviour.Send("OnDisable");
                }
                behaviour.StopAllCoroutines();
            }
        }

        internal static void Unload()
        {
            Deactivate(objects.Where(go => go.activeInHierarchy).ToList());
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
        }
    }
}
