// Stand-in for the Unity engine's player loop: scene loading, the frame, messages, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host registers the builder of scene 0, loads it and then runs the loop a frame at a time.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(Behaviour target, string method, double time)> invokes = new List<(Behaviour, string, double)>();
        internal static bool loadRequested;
        internal static bool quitRequested;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Makes in code what scene 0 holds.
        /// </summary>
        public static Action Builder;

        /// <summary>
        /// Drops the scene, builds scene 0 again and wakes its objects in creation order.
        /// </summary>
        public static void Load()
        {
            foreach (var obj in objects.ToList())
            {
                Kill(obj);
            }
            invokes.Clear();
            loadRequested = quitRequested = false;
            Application.isPlaying = true;
            Builder();
            // Awake goes to the behaviours of every object in the scene, inactive ones included;
            // Unity wakes only objects that are active.
            foreach (var behaviour in objects.Where(o => o.InScene).SelectMany(o => o.components).OfType<Behaviour>().ToList())
            {
                Wake(behaviour);
            }
        }

        /// <summary>
        /// Makes an object that lives outside the scene, to be cloned by Instantiate.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { prefab = true };
        }

        /// <summary>
        /// One frame: Start, the physics step, Update, LateUpdate, due Invokes, then Destroys and a requested load.
        /// </summary>
        public static void Frame()
        {
            Time.now += Time.deltaTime;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            // Physics steps once a frame by deltaTime, whereas Unity steps at a fixed timestep,
            // zero or more times a frame.
            Physics.Step(Time.deltaTime);
            foreach (var message in new[] { "Update", "LateUpdate" })
            {
                foreach (var behaviour in Behaviours().Where(b => b.started))
                {
                    if (behaviour.isActiveAndEnabled)
                    {
                        Call(behaviour, message);
                    }
                }
            }
            var due = invokes.Where(i => i.target.destroyed || i.time <= Time.now + 1e-6).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (var invoke in due.Where(i => !i.target.destroyed))
            {
                Call(invoke.target, invoke.method);
            }
            foreach (var obj in doomed.ToList())
            {
                Kill(obj);
            }
            doomed.Clear();
            Input.down.Clear();
            if (loadRequested)
            {
                Load();
            }
            if (quitRequested)
            {
                Application.isPlaying = false;
            }
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(o => o.InScene && o.activeInHierarchy).ToList();
        }

        private static List<Behaviour> Behaviours()
        {
            return Live().SelectMany(o => o.components).OfType<Behaviour>().ToList();
        }

        private static void Wake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        /// <summary>
        /// Sends a message by name to a component, private or public; an exception is logged and the frame goes on.
        /// </summary>
        internal static void Call(Component target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = Find(target.GetType(), name);
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Message(GameObject target, string name, object arg)
        {
            foreach (var behaviour in target.components.OfType<Behaviour>().ToList())
            {
                Call(behaviour, name, arg);
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            return type == typeof(Component) ? null : type.GetMethod(name, flags) ?? Find(type.BaseType, name);
        }

        private static void Kill(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList())
                {
                    Kill(child.gameObject);
                }
                gameObject.transform.SetParent(null, false);
                // Components are only marked destroyed, and no OnDisable or OnDestroy is sent,
                // while Unity sends OnDestroy to behaviours that had woken.
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Clones the object's whole hierarchy, copying fields as serialization does and pointing those that refer
        /// into the original at the clone's own parts; the clone wakes at once.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Copy(source, map);
            root.name = source.name + "(Clone)";
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            // Every instance field without NonSerialized is copied, private ones
                            // included, and references to anything but engine objects are shared
                            // with the original. Unity copies only serialized fields and gives the
                            // clone its own copies of serialized lists and classes.
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            foreach (var behaviour in map.Values.OfType<Behaviour>().ToList())
            {
                Wake(behaviour);
            }
            return map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out var mapped))
            {
                return mapped;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }
    }
}
