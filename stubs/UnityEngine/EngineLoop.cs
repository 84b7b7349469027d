// Stand-in for the Unity engine's player loop: the frame loop, coroutines and the messages that
// Unity sends to components. The start and the tests drive it; it is no Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> Components = new List<MonoBehaviour>();
        private static readonly List<IEnumerator> _coroutines = new List<IEnumerator>();

        /// <summary>
        /// The text that the last OnGUI pass drew.
        /// </summary>
        public static string Screen
        {
            get { return GUILayout.Shown; }
        }

        /// <summary>
        /// A line typed at the screen: "N" clicks button N, "N text" types text into field N. The
        /// next OnGUI pass returns it.
        /// </summary>
        public static void Input(string line)
        {
            GUILayout.Input(line);
        }

        /// <summary>
        /// One frame: destroyed GameObjects' components leave, Start for new components, Update,
        /// the waiting coroutines, then OnGUI: once for the typed input, if any, and once to draw
        /// the screen.
        /// </summary>
        public static void Frame()
        {
            Components.RemoveAll(component => component.gameObject.destroyed);
            IEnumerator[] waiting = _coroutines.ToArray();
            foreach (MonoBehaviour component in Components.ToArray())
            {
                if (!component.started)
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }
            SendAll("Update");
            foreach (IEnumerator routine in waiting)
            {
                WWW www = routine.Current as WWW;
                if ((www == null || www.isDone) && !Step(routine))
                {
                    _coroutines.Remove(routine);
                }
            }
            if (GUILayout.HasInput)
            {
                SendAll("OnGUI");
                GUILayout.EndPass();
            }
            SendAll("OnGUI");
            GUILayout.EndPass();
        }

        /// <summary>
        /// Runs frames until no coroutine waits any more; false when seconds pass first.
        /// </summary>
        public static bool RunUntilIdle(double seconds = 10)
        {
            Stopwatch clock = Stopwatch.StartNew();
            do
            {
                Frame();
                Thread.Sleep(1);
            }
            while (_coroutines.Count > 0 && clock.Elapsed.TotalSeconds < seconds);
            return _coroutines.Count == 0;
        }

        /// <summary>
        /// OnApplicationPause reaches the (bool) form, or else the parameterless one.
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour component in Components.ToArray())
            {
                if (!Send(component, "OnApplicationPause", paused))
                {
                    Send(component, "OnApplicationPause");
                }
            }
        }

        public static void Quit()
        {
            SendAll("OnApplicationQuit");
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            if (Step(routine))
            {
                _coroutines.Add(routine);
            }
        }

        /// <summary>
        /// Runs the routine to its next yield; false once it has ended. An exception is logged and
        /// ends that routine only.
        /// </summary>
        private static bool Step(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour component in Components.ToArray())
            {
                Send(component, message);
            }
        }

        /// <summary>
        /// Calls the component's message method, private or not; false when it declares none. An
        /// exception is logged, as Unity does.
        /// </summary>
        internal static bool Send(MonoBehaviour component, string message, params object[] args)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == message && method.GetParameters().Length == args.Length)
                    {
                        try
                        {
                            method.Invoke(component, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogError(e.InnerException);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
