// Stand-in for the Unity engine's scene graph and player loop, so that the game's scripts run under
// dotnet. It is not Unity: only the members that the scripts call, with Unity's documented behaviour
// where a job rests on it. The Engine class at the bottom is for the host, not Unity API.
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

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object x, Object y) { return IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        /// <summary>
        /// In this stub ToString returns the name alone; Unity adds the object's type in
        /// parentheses after the name.
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>
        /// Only a GameObject original is handled in this stub; any other Object gives a null source
        /// and the call throws, while Unity also clones components. A copied field holding an array
        /// or list keeps the same instance as the original, where Unity gives the copy its own,
        /// with references remapped.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            GameObject source = original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                foreach (FieldInfo field in Engine.SerializedFields(pair.Key.GetType()))
                    // References into the copied hierarchy point at the copies, as in Unity.
                    field.SetValue(pair.Value, field.GetValue(pair.Key) is Object value && map.TryGetValue(value, out Object copied) ? copied : field.GetValue(pair.Key));
            copy.transform.SetParent(parent);
            copy.SetActive(source.activeSelf);
            return copy as T;
        }

        // The stand-in destroys at once, where Unity waits for the end of the frame.
        public static void Destroy(Object obj) { DestroyImmediate(obj); }

        /// <summary>
        /// No OnDisable or OnDestroy is called in this stub; Unity calls them on the behaviours of
        /// an object it destroys.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyImmediate(child.gameObject);
                Engine.Deactivate(go);
                foreach (Component component in go.components)
                    component.destroyed = true;
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool isAsset;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating here only stops coroutines, and no OnDisable runs, while Unity calls
        /// OnDisable on each enabled behaviour that leaves the active hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
                Engine.Activate(this);
            else if (wasActive && !activeInHierarchy)
                Engine.Deactivate(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.behaviours.Add(behaviour);
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
                behaviour.Enable();
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // The stand-in keeps local values only: it has no world space.
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }

        /// <summary>
        /// Reparenting in this stub changes only the parent link, with no OnEnable or OnDisable.
        /// Unity sends these when the move changes activeInHierarchy, and by default adjusts local
        /// values to keep the world pose.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal CustomYieldInstruction instruction;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        // Unity calls its messages by name, private or public.
        internal void Call(string methodName)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Here an inactive object's coroutine is refused silently; Unity also returns null,
            // but logs an error.
            if (!gameObject.activeInHierarchy)
                return null;
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.coroutines.Where(c => c.owner == this))
                coroutine.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(Tuple.Create(this, methodName, Time.now + time));
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : CustomYieldInstruction
    {
        readonly double end;

        public WaitForSeconds(float seconds) { end = Time.now + seconds; }

        public override bool keepWaiting { get { return Time.now + Engine.Epsilon < end; } }
    }

    // The host's side of the stand-in, not Unity API: frames, game time and a reset for tests.
    public static class Engine
    {
        internal const double Epsilon = 1e-4;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
        internal static string sceneToLoad;
        static int frameCount;

        // One frame: a scene load asked for in the last one, Start, Update, Invoke, then coroutines.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            if (sceneToLoad != null)
                LoadScene();

            behaviours.RemoveAll(b => b == null);
            List<MonoBehaviour> running = behaviours.Where(b => b.awoken && b.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour behaviour in running.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in running.Where(b => b != null && b.gameObject.activeInHierarchy))
                behaviour.Call("Update");

            foreach (Tuple<MonoBehaviour, string, double> invoke in invokes.Where(i => i.Item3 <= Time.now + Epsilon).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.Item1 != null)
                    invoke.Item1.Call(invoke.Item2);
            }

            coroutines.RemoveAll(c => c.done || c.owner == null);
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.owner != null && coroutine.frame != frameCount && (coroutine.instruction == null || !coroutine.instruction.keepWaiting))
                    Step(coroutine);
            }
        }

        // The given seconds of game time in frames of 1/60 s.
        public static void Run(float seconds)
        {
            for (double end = Time.now + seconds - Epsilon; Time.now < end;)
                Frame(1.0f / 60.0f);
        }

        // Destroys every object, prefabs included, and clears PlayerPrefs, Resources and the clock.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                Object.DestroyImmediate(go);
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            sceneToLoad = null;
            PlayerPrefs.DeleteAll();
            Resources.assets.Clear();
            Time.now = 0;
        }

        // The live scene object of that name, active or not; prefabs are left out.
        public static GameObject Find(string name)
        {
            return objects.Find(o => o.name == name && !IsAsset(o));
        }

        static bool IsAsset(GameObject go)
        {
            return go.transform.parent == null ? go.isAsset : IsAsset(go.transform.parent.gameObject);
        }

        internal static void Say(string what, string message)
        {
            Console.WriteLine("[" + what + "] " + message);
        }

        internal static void Step(Coroutine coroutine)
        {
            coroutine.frame = frameCount;
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }
            // Only a CustomYieldInstruction is waited on in this stub. Any other yielded value, a
            // nested IEnumerator or Coroutine included, lets the routine resume next frame,
            // whereas Unity runs or waits for such a nested routine.
            coroutine.instruction = coroutine.routine.Current as CustomYieldInstruction;
        }

        static void LoadScene()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.kept && !o.isAsset).ToList())
                Object.DestroyImmediate(go);
            Say("scene", "loaded " + sceneToLoad);
            sceneToLoad = null;
        }

        // Awake (once) and OnEnable for each behaviour, then the children that are active themselves.
        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!go.activeInHierarchy)
                    return;
                behaviour.Enable();
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeInHierarchy)
                    Activate(child.gameObject);
        }

        // A deactivated object's coroutines are stopped, and so are those of its children.
        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>())
                behaviour.StopAllCoroutines();
            foreach (Transform child in go.transform)
                Deactivate(child.gameObject);
        }

        // The copy is built inactive, so that no Awake runs before its fields are set.
        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = false;
            copy.transform.SetParent(parent);
            map[source.transform] = copy.transform;
            map[source] = copy;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component added = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(added);
                map[component] = added;
            }
            foreach (Transform child in source.transform)
                Clone(child.gameObject, copy.transform, map).active = child.gameObject.activeSelf;
            return copy;
        }

        // The fields that Unity serializes: public or [SerializeField], no delegates, base classes included.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        yield return field;
        }
    }
}
