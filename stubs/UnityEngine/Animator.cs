// Stand-in for the Unity engine's Animator: the engine is not available here. No blending: an
// animator runs the states of a plain controller description that the host hands it (each state's
// length, the state after it, possibly chosen by a bool parameter, animation events at given times,
// sent by name to the animator's object as the engine does, and at most a turn of child transforms
// from one local rotation to another over the state, so that a swung sword moves).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Host-facing: the plain controller description. State paths are under "Base Layer.", e.g.
    /// "Idle.Idle_Sword"; Play finds a state by its path or by its last part.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public string DefaultState;
        public readonly Dictionary<string, AnimatorStateDescription> States = new Dictionary<string, AnimatorStateDescription>();

        /// <summary>
        /// Host-facing: adds a state; the first one added is the default state.
        /// </summary>
        public AnimatorStateDescription State(string path, float length)
        {
            var state = new AnimatorStateDescription { Path = path, Length = length };
            States[path] = state;
            int dot = path.LastIndexOf('.');
            if (dot >= 0)
            {
                States[path.Substring(dot + 1)] = state;
            }
            DefaultState = DefaultState ?? path;
            return state;
        }
    }

    public class AnimatorStateDescription
    {
        public string Path;
        public float Length;
        public readonly List<(string condition, string state)> Next = new List<(string, string)>();
        public readonly List<(float time, string function)> Events = new List<(float, string)>();
        public readonly List<(string path, Vector3 from, Vector3 to)> Turns = new List<(string, Vector3, Vector3)>();

        /// <summary>
        /// Host-facing: the state that follows once this one has run its length; with a condition,
        /// only while that bool parameter is true. The first that applies is taken; with none, the
        /// state holds.
        /// </summary>
        public AnimatorStateDescription Then(string state, string condition = null)
        {
            Next.Add((condition, state));
            return this;
        }

        /// <summary>
        /// Host-facing: an animation event at the given time into the state.
        /// </summary>
        public AnimatorStateDescription Event(float time, string function)
        {
            Events.Add((time, function));
            return this;
        }

        /// <summary>
        /// Host-facing: turns the child at the path (below the animator's object, parts joined by
        /// '/') from one local rotation to another over the state's length.
        /// </summary>
        public AnimatorStateDescription Turn(string path, Vector3 from, Vector3 to)
        {
            Turns.Add((path, from, to));
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        AnimatorStateDescription _state;
        float _time;
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.States.TryGetValue(stateName.Replace("Base Layer.", ""), out AnimatorStateDescription state))
            {
                enter(state, normalizedTime * state.Length);
            }
        }

        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float value) ? value : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            currentState();
            return _state == null ? default : new AnimatorStateInfo
            {
                fullPathHash = StringToHash("Base Layer." + _state.Path),
                normalizedTime = _state.Length > 0f ? _time / _state.Length : 1f
            };
        }

        AnimatorStateDescription currentState()
        {
            if (_state == null && runtimeAnimatorController?.DefaultState != null)
            {
                enter(runtimeAnimatorController.States[runtimeAnimatorController.DefaultState], 0f);
            }
            return _state;
        }

        void enter(AnimatorStateDescription state, float time)
        {
            _state = state;
            // Events at the entry time still fire on the next tick.
            _time = time - 1e-4f;
        }

        internal void Tick(float deltaTime)
        {
            AnimatorStateDescription state = currentState();
            if (state == null)
            {
                return;
            }
            float before = _time;
            _time += deltaTime * speed;
            foreach (var turn in state.Turns)
            {
                Transform target = transform;
                foreach (string part in turn.path.Split('/'))
                {
                    for (int i = 0; i < target.childCount; i++)
                    {
                        if (target.GetChild(i).name == part)
                        {
                            target = target.GetChild(i);
                            break;
                        }
                    }
                }
                float progress = state.Length > 0f ? Mathf.Clamp01(_time / state.Length) : 1f;
                target.localRotation = Quaternion.Slerp(Quaternion.Euler(turn.from), Quaternion.Euler(turn.to), progress);
            }
            foreach (var animationEvent in state.Events)
            {
                if (animationEvent.time > before && animationEvent.time <= _time)
                {
                    if (!Engine.SendToGameObject(gameObject, animationEvent.function))
                    {
                        Debug.LogError("AnimationEvent '" + animationEvent.function + "' has no receiver on " + name);
                    }
                    if (_state != state)
                    {
                        return;
                    }
                }
            }
            if (_time >= state.Length)
            {
                foreach (var next in state.Next)
                {
                    if (next.condition == null || GetBool(next.condition))
                    {
                        enter(runtimeAnimatorController.States[next.state], 0f);
                        return;
                    }
                }
                _time = state.Length;
            }
        }
    }
}
