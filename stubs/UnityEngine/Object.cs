/*
 * Stand-in for the Unity engine, not the engine itself: objects, components and behaviours with
 * the members the scripts call. FrameLoop runs the behaviours; there is no physics or rendering.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary> False for null and for an object that was destroyed. </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        /// <summary> The object gets OnDestroy and leaves the frame loop at the end of the frame. </summary>
        public static void Destroy(GameObject obj)
        {
            FrameLoop.Destroy(obj);
        }

        /// <summary> A copy of the GameObject and of its components' fields, placed at position, that joins the frame loop. </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name);
            foreach (var component in original.components)
            {
                if (component is Transform)
                    continue;
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.coroutines = new List<Coroutine>();
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }

        /// <summary> A new object in the scene; FrameLoop.Prefab makes one kept out of the loop. </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
                FrameLoop.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var component in components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }

        /// <summary> Calls the method of that name on each MonoBehaviour of the object. </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.ToArray())
            {
                if (behaviour is MonoBehaviour)
                    FrameLoop.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary> Runs the routine to its first yield now, then on each frame after Update. </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (coroutine.Step())
                coroutines.Add(coroutine);
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }
    }

    /// <summary> A running routine: yield null waits a frame, a yielded IEnumerator runs to its end first. </summary>
    internal class Coroutine
    {
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal readonly int startFrame = Time.frameCount;

        internal Coroutine(IEnumerator routine)
        {
            routines.Push(routine);
        }

        /// <summary> Runs to the next yield; false once the routine has ended. </summary>
        internal bool Step()
        {
            while (routines.Count > 0)
            {
                var routine = routines.Peek();
                if (!routine.MoveNext())
                    routines.Pop();
                else if (routine.Current is IEnumerator nested)
                    routines.Push(nested);
                else
                    return true;
            }
            return false;
        }
    }

    /// <summary> No hierarchy: local values are the object's own. </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localEulerAngles;

        public Vector3 localPosition
        {
            get { return position; }
            set { position = value; }
        }

        public Quaternion rotation
        {
            get { return new Quaternion { eulerAngles = localEulerAngles }; }
            set { localEulerAngles = value.eulerAngles; }
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }
    }
}
