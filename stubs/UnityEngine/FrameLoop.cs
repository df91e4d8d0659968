/*
 * Stand-in for the Unity engine's player loop, which the host calls: each frame runs Start once
 * for each new behaviour, then Update, the coroutines and OnGUI, and lets destroyed objects leave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class FrameLoop
    {
        /// <summary> Time.deltaTime of every frame when above 0; else each frame's real length. </summary>
        public static float fixedStep;

        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<GameObject> destroyed = new List<GameObject>();
        static volatile bool quitting;

        static FrameLoop()
        {
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Quit(); };
        }

        /// <summary> A GameObject kept out of the loop, to be copied with Instantiate. </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        /// <summary> Asks the loop to stop after this frame, as Ctrl+C does. </summary>
        public static void Quit()
        {
            quitting = true;
        }

        /// <summary>
        /// Runs frames until Quit, or the given number of frames. Once quit, every behaviour gets
        /// OnApplicationQuit, then OnDestroy, and the scene is emptied.
        /// </summary>
        public static void Run(int frames = -1)
        {
            var clock = Stopwatch.StartNew();
            while (!quitting && frames-- != 0)
            {
                Thread.Sleep(fixedStep > 0 ? 0 : 10);
                Time.deltaTime = fixedStep > 0 ? fixedStep : (float)clock.Elapsed.TotalSeconds;
                clock.Restart();
                Time.time += Time.deltaTime;
                Time.frameCount++;
                RunFrame();
            }
            if (quitting)
            {
                foreach (var behaviour in Behaviours())
                    Call(behaviour, "OnApplicationQuit");
                destroyed.AddRange(scene);
                LeaveDestroyed();
                quitting = false;
            }
        }

        /// <summary> Behaviours that join the scene during a frame begin on the next one. </summary>
        static void RunFrame()
        {
            var behaviours = Behaviours();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine)
                    behaviour.StartCoroutine(routine);
            }
            foreach (var behaviour in behaviours)
                Call(behaviour, "Update");
            foreach (var behaviour in behaviours)
            {
                foreach (var coroutine in behaviour.coroutines.ToArray())
                {
                    if (coroutine.startFrame != Time.frameCount && behaviour.coroutines.Contains(coroutine) && !coroutine.Step())
                        behaviour.coroutines.Remove(coroutine);
                }
            }
            foreach (var behaviour in behaviours)
                Call(behaviour, "OnGUI");
            LeaveDestroyed();
        }

        /// <summary> Each destroyed object's behaviours get OnDestroy, and the object leaves the scene. </summary>
        static void LeaveDestroyed()
        {
            foreach (var gameObject in destroyed.ToArray())
            {
                foreach (var component in gameObject.components)
                {
                    if (component is MonoBehaviour)
                        Call(component, "OnDestroy");
                    component.destroyed = true;
                }
                gameObject.destroyed = true;
                scene.Remove(gameObject);
            }
            destroyed.Clear();
        }

        /// <summary> The live behaviours of the scene, in the order they were added. </summary>
        static List<MonoBehaviour> Behaviours()
        {
            return scene.ToArray().SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();
        }

        internal static void Add(GameObject gameObject)
        {
            scene.Add(gameObject);
        }

        internal static void Destroy(GameObject obj)
        {
            if (!destroyed.Contains(obj))
                destroyed.Add(obj);
        }

        /// <summary>
        /// Calls a message by name whatever its access, with the value when it takes one. An
        /// exception it throws is logged and the loop goes on.
        /// </summary>
        internal static object Call(Component behaviour, string message, params object[] args)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }
    }
}
