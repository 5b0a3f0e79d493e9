// Stand-in for Unity's cameras, materials, renderers, particles, fonts, text meshes and animation
// (UnityEngine). There is no renderer: each keeps the state the scripts set, for the host to
// show. Animation clips are art; the host stands in their events with Animator clips.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Animator's Tick runs the clips added to it, once per tick in which a clip's trigger is set
    /// or repeatedly while its bool holds, and sends each clip's method to every MonoBehaviour on
    /// its GameObject.
    /// </summary>
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public int GetInt(string name) => ints.TryGetValue(name, out int value) ? value : 0;

        public void SetInt(string name, int value)
        {
            ints[name] = value;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Font : Object
    {
        public Material material;
    }

    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Starts true and only Stop clears it; in Unity it is true only while a clip actually
        /// plays.
        /// </summary>
        public bool isPlaying { get; private set; } = true;

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        /// <summary>
        /// Only an exact match counts; Unity also accepts the layer-qualified path.
        /// </summary>
        public bool IsName(string name) => name == state;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly HashSet<string> bools = new HashSet<string>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly List<Clip> clips = new List<Clip>();
        private string state;

        public bool GetBool(string name) => bools.Contains(name);

        public void SetBool(string name, bool value)
        {
            if (value)
            {
                bools.Add(name);
            }
            else
            {
                bools.Remove(name);
            }
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
        }

        /// <summary>
        /// The layer index is ignored and only Play changes the state; Unity keeps a state per
        /// layer and moves it through transitions.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        /// <summary>
        /// Stand-in only: a looping clip that, while the bool is true, calls the method on this
        /// object's scripts once every period, sped up by the float parameter.
        /// </summary>
        public void AddLoopClip(string whileBool, string speedFloat, float period, string method)
        {
            clips.Add(new Clip { condition = whileBool, speed = speedFloat, period = period, method = method });
        }

        /// <summary>
        /// Stand-in only: a clip that calls the method on this object's scripts once each time
        /// the trigger is set.
        /// </summary>
        public void AddTriggerClip(string trigger, string method)
        {
            clips.Add(new Clip { condition = trigger, method = method, onTrigger = true });
        }

        internal override void Tick()
        {
            foreach (Clip clip in clips)
            {
                if (clip.onTrigger)
                {
                    if (triggers.Remove(clip.condition))
                    {
                        Event(clip.method);
                    }
                    continue;
                }
                clip.time = GetBool(clip.condition) ? clip.time + Time.deltaTime * GetFloat(clip.speed) : 0f;
                for (; clip.time >= clip.period && GetBool(clip.condition); clip.time -= clip.period)
                {
                    Event(clip.method);
                }
            }
        }

        private void Event(string method)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Send(method);
            }
        }

        private class Clip
        {
            public string condition;
            public string speed;
            public string method;
            public float period;
            public float time;
            public bool onTrigger;
        }
    }
}
