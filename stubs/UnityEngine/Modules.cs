// Stand-in for Unity's navigation, scene, UI, event system and event modules (UnityEngine.AI,
// .SceneManagement, .UI, .EventSystems, .Events): the members the scripts and the host use.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks its object straight to the destination at its speed while enabled.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private Vector3 destination;

        public bool hasPath { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        internal override void Tick()
        {
            Vector3 toGo = destination - transform.position;
            if (!hasPath || toGo.sqrMagnitude == 0f)
            {
                return;
            }
            transform.forward = toGo;
            transform.position = toGo.magnitude <= speed * Time.deltaTime ? destination : transform.position + toGo.normalized * speed * Time.deltaTime;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;
        internal static Scene current;

        /// <summary>
        /// Stand-in only: the host's code that builds a scene, as Unity's loader would from the
        /// scene file. No message is sent while it builds.
        /// </summary>
        public static void AddScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        /// <summary>
        /// Asked for during a frame, the scene is swapped at the end of that frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!Engine.inFrame)
            {
                LoadPending();
            }
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            Action build = builders[pending];
            Engine.Unload();
            current = new Scene { name = pending };
            pending = null;
            Engine.building = true;
            try
            {
                build();
            }
            finally
            {
                Engine.building = false;
            }
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parent is null && go.activeSelf)
                {
                    Engine.Activate(go);
                }
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        private float fill = 1f;

        public Color color;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Button : MonoBehaviour, IPointerDownHandler
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            if (interactable)
            {
                Select();
            }
        }

        public void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// A click runs onClick only while the button is interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                onClick.Invoke();
            }
        }
    }
}
