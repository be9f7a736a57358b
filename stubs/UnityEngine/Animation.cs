// Stand-in for the Unity engine: Animator over a controller of AnimationClips (name, length,
// AnimationEvents). Playing a state, or setting a trigger, of a clip's name plays that clip and
// sends its events to the Animator's GameObject at their time; the first clip is the default state,
// played whenever the Animator is enabled. Parameters and speed are recorded. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Animator keeps one Layer per layer index, holding its state name, clip and time. Play
    /// and the calls built on it reset that layer, and OnEngineEnable clears all layers and
    /// restarts from the first clip. Tick advances every layer by the scaled or unscaled delta time
    /// times speed and hands the events crossed in that step to Fire. Fire finds receivers by
    /// reflection on the GameObject's MonoBehaviours.
    /// </summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        ClampForever = 8
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public float floatParameter;
        public int intParameter;
        public string stringParameter = "";
        public Object objectReferenceParameter;
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        // The stand-in sets the length directly, since it holds no curves.
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop;

        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set
            {
                _events.Clear();
                _events.AddRange(value);
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            _events.Add(evt);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        private readonly AnimationClip[] _clips;

        public RuntimeAnimatorController()
        {
            _clips = new AnimationClip[0];
        }

        // Stand-in: a controller whose states are these clips, the first being the default state.
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            _clips = clips;
        }

        public AnimationClip[] animationClips => _clips;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float time;
        internal float clipLength;

        public bool IsName(string name) => stateName == name;
        public float normalizedTime => clipLength > 0f ? time / clipLength : 0f;
        public float length => clipLength;
    }

    public class Animator : Behaviour
    {
        private class Layer
        {
            internal string state;
            internal AnimationClip clip;
            internal float time;
            internal bool firstTick;
        }

        private readonly Dictionary<int, Layer> _layers = new Dictionary<int, Layer>();
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly HashSet<string> _triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => runtimeAnimatorController != null && awoken && !destroyed && gameObjectRaw.activeInHierarchy;

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Layer l = GetLayer(layer < 0 ? 0 : layer);
            l.state = stateName;
            l.clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            l.time = float.IsNegativeInfinity(normalizedTime) || l.clip == null ? 0f : normalizedTime * l.clip.length;
            l.firstTick = true;
        }

        /// <summary>
        /// The transition duration is ignored and the state plays at once, whereas Unity blends
        /// into it over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// A trigger named like a clip plays that clip at once here, whereas in Unity a trigger
        /// only sets a parameter for the controller's transitions.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Any(c => c.name == name))
            {
                Play(name);
                return;
            }
            _triggers.Add(name);
        }

        public void ResetTrigger(string name) => _triggers.Remove(name);
        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public float GetFloat(string name) => _parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = GetLayer(layerIndex);
            return new AnimatorStateInfo { stateName = l.state, time = l.time, clipLength = l.clip != null ? l.clip.length : 0f };
        }

        private Layer GetLayer(int index)
        {
            if (!_layers.TryGetValue(index, out Layer l))
            {
                l = new Layer();
                _layers[index] = l;
            }
            return l;
        }

        internal void OnEngineEnable()
        {
            _layers.Clear();
            AnimationClip first = runtimeAnimatorController?.animationClips.FirstOrDefault();
            if (first != null)
            {
                Play(first.name, 0, 0f);
            }
        }

        internal void Tick()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            foreach (Layer l in _layers.Values.ToList())
            {
                AnimationClip clip = l.clip;
                if (clip == null)
                {
                    continue;
                }
                float from = l.time;
                float to = from + dt;
                bool first = l.firstTick;
                l.firstTick = false;
                if (!clip.isLooping && from >= clip.length && !first)
                {
                    continue;
                }
                List<AnimationEvent> due = new List<AnimationEvent>();
                if (clip.isLooping && clip.length > 0f)
                {
                    for (float cycle = (float)Math.Floor(from / clip.length) * clip.length; cycle <= to; cycle += clip.length)
                    {
                        due.AddRange(clip.events.Where(e => (first ? e.time + cycle >= from : e.time + cycle > from) && e.time + cycle <= to));
                        first = false;
                    }
                }
                else
                {
                    // The time stops at the clip's length, so normalizedTime stays at 1 once a
                    // non-looping clip ends, whereas Unity keeps counting past 1.
                    to = Math.Min(to, clip.length);
                    due.AddRange(clip.events.Where(e => (first ? e.time >= from : e.time > from) && e.time <= to));
                }
                l.time = to;
                foreach (AnimationEvent e in due)
                {
                    if (l.clip != clip || destroyed)
                    {
                        break;
                    }
                    Fire(e);
                }
            }
        }

        private void Fire(AnimationEvent e)
        {
            bool received = false;
            foreach (MonoBehaviour mb in gameObjectRaw.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo[] methods = Messages.Find(mb.GetType(), e.functionName);
                if (methods.Length == 0 || mb.destroyed)
                {
                    continue;
                }
                received = true;
                ParameterInfo[] parameters = methods[0].GetParameters();
                object arg = null;
                if (parameters.Length == 1)
                {
                    Type t = parameters[0].ParameterType;
                    arg = t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter : t == typeof(string) ? e.stringParameter
                        : t == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                }
                Messages.Send(mb, e.functionName, arg);
            }
            if (!received)
            {
                Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' has no receiver!");
            }
        }
    }
}
