// Stand-in for the Unity engine's player loop: the engine is not available here. It calls the
// messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, collision and trigger messages,
// animation events) by name whatever their access, only the most derived one, and clones
// hierarchies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        internal static readonly List<Collider> _colliders = new List<Collider>();
        internal static readonly List<Rigidbody> _rigidbodies = new List<Rigidbody>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly List<(MonoBehaviour behaviour, string method, float time)> _invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Host-facing: runs one frame: physics, Start and Update, invokes, animators, then the
        /// destruction of what was destroyed during the frame.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Physics.Simulate(Time.deltaTime);

            Behaviour[] snapshot = _behaviours.ToArray();
            foreach (Behaviour behaviour in snapshot)
            {
                if (isRunning(behaviour) && !behaviour._started)
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (Behaviour behaviour in snapshot)
            {
                if (isRunning(behaviour) && behaviour._started)
                {
                    Send(behaviour, "Update");
                }
            }

            for (int i = 0; i < _invokes.Count; i++)
            {
                var invoke = _invokes[i];
                if (invoke.time <= Time.time)
                {
                    _invokes.RemoveAt(i--);
                    if (invoke.behaviour != null)
                    {
                        Send(invoke.behaviour, invoke.method);
                    }
                }
            }

            foreach (Behaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour is Animator animator && isRunning(animator))
                {
                    animator.Tick(Time.deltaTime);
                }
            }

            processDestroy();
            Input.EndFrame();
        }

        /// <summary>
        /// Host-facing: empties the scene and resets time, input and registered resources, so that
        /// a new scene can be built.
        /// </summary>
        public static void Reset()
        {
            // Objects are only marked destroyed here, and no OnDisable or OnDestroy is sent,
            // unlike the unloading of a scene in Unity, which sends both.
            foreach (GameObject gameObject in _objects)
            {
                gameObject._destroyed = true;
                foreach (Component component in gameObject._components)
                {
                    component._destroyed = true;
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _colliders.Clear();
            _rigidbodies.Clear();
            _toDestroy.Clear();
            _invokes.Clear();
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
        }

        static bool isRunning(Behaviour behaviour) =>
            !behaviour._destroyed && behaviour._enabled && behaviour._awoken && IsLive(behaviour.gameObject);

        internal static bool IsLive(GameObject gameObject)
        {
            if (gameObject._destroyed || !gameObject._activeSelf)
            {
                return false;
            }
            Transform parent = gameObject.transform.parent;
            return parent == null ? !gameObject._isPrefab : IsLive(parent.gameObject);
        }

        internal static void Register(GameObject gameObject)
        {
            _objects.Add(gameObject);
        }

        internal static void Register(Component component)
        {
            if (component is Behaviour behaviour)
            {
                _behaviours.Add(behaviour);
            }
            else if (component is Collider collider)
            {
                _colliders.Add(collider);
            }
            else if (component is Rigidbody rigidbody)
            {
                _rigidbodies.Add(rigidbody);
            }
        }

        static void unregister(Component component)
        {
            component._destroyed = true;
            if (component is Behaviour behaviour)
            {
                _behaviours.Remove(behaviour);
            }
            else if (component is Collider collider)
            {
                _colliders.Remove(collider);
            }
            else if (component is Rigidbody rigidbody)
            {
                _rigidbodies.Remove(rigidbody);
            }
        }

        /// <summary>
        /// Awake on a component of a live object, then OnEnable if it is enabled.
        /// </summary>
        internal static void Wake(Component component)
        {
            if (!(component is Behaviour behaviour) || behaviour._destroyed)
            {
                return;
            }
            if (!behaviour._awoken)
            {
                behaviour._awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour._enabled && !behaviour._enableSent && IsLive(behaviour.gameObject))
            {
                behaviour._enableSent = true;
                Send(behaviour, "OnEnable");
            }
        }

        static void sleep(Component component)
        {
            if (component is Behaviour behaviour && behaviour._enableSent)
            {
                behaviour._enableSent = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void OnLiveChanged(GameObject gameObject, bool wasLive)
        {
            bool isLive = IsLive(gameObject);
            if (isLive && !wasLive)
            {
                forEachActive(gameObject, Wake);
            }
            else if (wasLive && !isLive)
            {
                forEachActive(gameObject, sleep);
            }
        }

        static void forEachActive(GameObject gameObject, Action<Component> action)
        {
            if (!gameObject._activeSelf || gameObject._destroyed)
            {
                return;
            }
            foreach (Component component in gameObject._components.ToArray())
            {
                action(component);
            }
            foreach (Transform child in gameObject.transform._children.ToArray())
            {
                forEachActive(child.gameObject, action);
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (behaviour._enabled && behaviour._awoken && IsLive(behaviour.gameObject))
            {
                Wake(behaviour);
            }
            else if (!behaviour._enabled)
            {
                sleep(behaviour);
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour behaviour, string method, float delay)
        {
            _invokes.Add((behaviour, method, Time.time + delay));
        }

        internal static void QueueDestroy(Object obj)
        {
            _toDestroy.Add(obj);
        }

        static void processDestroy()
        {
            while (_toDestroy.Count > 0)
            {
                Object[] pending = _toDestroy.ToArray();
                _toDestroy.Clear();
                foreach (Object obj in pending)
                {
                    if (obj._destroyed)
                    {
                        continue;
                    }
                    if (obj is GameObject gameObject)
                    {
                        destroyGameObject(gameObject);
                    }
                    else if (obj is Component component && !(component is Transform))
                    {
                        sleep(component);
                        if (component is Behaviour behaviour && behaviour._awoken)
                        {
                            Send(behaviour, "OnDestroy");
                        }
                        component.gameObject._components.Remove(component);
                        unregister(component);
                    }
                }
            }
        }

        static void destroyGameObject(GameObject gameObject)
        {
            var all = new List<GameObject>();
            collectTree(gameObject, all);
            foreach (GameObject each in all)
            {
                foreach (Component component in each._components.ToArray())
                {
                    sleep(component);
                }
            }
            foreach (GameObject each in all)
            {
                foreach (Component component in each._components.ToArray())
                {
                    if (component is Behaviour behaviour && behaviour._awoken)
                    {
                        Send(behaviour, "OnDestroy");
                    }
                }
            }
            Transform parent = gameObject.transform.parent;
            if (parent != null)
            {
                parent._children.Remove(gameObject.transform);
            }
            foreach (GameObject each in all)
            {
                foreach (Component component in each._components)
                {
                    unregister(component);
                }
                each._destroyed = true;
                _objects.Remove(each);
            }
        }

        static void collectTree(GameObject gameObject, List<GameObject> all)
        {
            all.Add(gameObject);
            foreach (Transform child in gameObject.transform._children)
            {
                collectTree(child.gameObject, all);
            }
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject gameObject in _objects)
            {
                if (!IsLive(gameObject))
                {
                    continue;
                }
                foreach (Component component in gameObject._components)
                {
                    // Only components can match, so asking for GameObject gives an empty array
                    // here, whereas Unity returns the active GameObjects.
                    if (component is T match && !component._destroyed)
                    {
                        found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the named message on a component, passing the argument when the method takes one.
        /// An exception is logged, as the engine does, and the frame goes on.
        /// </summary>
        internal static void Send(Component component, string message, object argument = null)
        {
            MethodInfo method = findMessage(component.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Sends a message to every script on the object, as SendMessage and animation events do.
        /// </summary>
        internal static bool SendToGameObject(GameObject gameObject, string message, object argument = null)
        {
            bool received = false;
            foreach (Component component in gameObject._components.ToArray())
            {
                if (component is Behaviour behaviour && behaviour._awoken && findMessage(component.GetType(), message) != null)
                {
                    received = true;
                    Send(component, message, argument);
                }
            }
            return received;
        }

        static MethodInfo findMessage(Type type, string message)
        {
            if (_messages.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == message && method.GetParameters().Length <= 1)
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            _messages[(type, message)] = found;
            return found;
        }

        // ------------------------------------------------------------------------------------------
        // Instantiate
        // ------------------------------------------------------------------------------------------
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = cloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (var pair in map)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    copyFields(component, pair.Value, component.GetType(), map);
                }
            }
            copy._isPrefab = false;
            OnLiveChanged(copy, false);
            return map[original];
        }

        static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            // The clone stays out of the scene until all its fields are set.
            copy._isPrefab = parent == null;
            copy.tag = source.tag;
            copy._activeSelf = source._activeSelf;
            Transform transform = copy.transform;
            transform.localPosition = source.transform.localPosition;
            transform.localRotation = source.transform.localRotation;
            transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)transform).anchoredPosition = rect.anchoredPosition;
            }
            if (parent != null)
            {
                transform._parent = parent;
                parent._children.Add(transform);
            }
            map[source] = copy;
            map[source.transform] = transform;

            foreach (Component component in source._components)
            {
                if (component is Transform || component._destroyed)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone._gameObject = copy;
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone)._enabled = behaviour._enabled;
                }
                copy._components.Add(clone);
                Register(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform._children)
            {
                cloneTree(child.gameObject, transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Copies the serialized fields: public or [SerializeField], of engine objects (pointed at the
        /// copy when they lie inside the cloned hierarchy), values, arrays, lists and [Serializable]
        /// classes of the game (deep-copied).
        /// </summary>
        static void copyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (tryCopy(field.GetValue(source), field.FieldType, map, out object value))
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        /// <summary>
        /// Every value type counts as serialized here, whereas Unity skips a struct of the game
        /// that lacks [Serializable].
        /// </summary>
        static bool isSerialized(Type type) =>
            typeof(Object).IsAssignableFrom(type) || type.IsValueType || type == typeof(string) || type.IsArray
            || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            || (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type));

        static bool tryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (!isSerialized(type))
            {
                return false;
            }
            // A null array, list or [Serializable] class stays null in the copy, whereas Unity's
            // serializer gives an empty array or list or a default-constructed instance.
            if (value == null || type.IsValueType || value is string)
            {
                return true;
            }
            if (value is Object obj)
            {
                result = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                return true;
            }
            if (value is Array array)
            {
                Type elementType = type.GetElementType();
                Array copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    tryCopy(array.GetValue(i), elementType, map, out object element);
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (value is IList list)
            {
                Type elementType = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    tryCopy(item, elementType, map, out object element);
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            // The copy takes the value's runtime type, so an instance of a subclass stays a
            // subclass, whereas Unity's serializer, without [SerializeReference], rebuilds it as
            // the field's declared type.
            object instance = Activator.CreateInstance(value.GetType(), true);
            copyFields(value, instance, value.GetType(), map);
            result = instance;
            return true;
        }
    }
}
