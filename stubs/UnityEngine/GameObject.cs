// Stand-in for the Unity engine: Object, MonoBehaviour, GameObject and SerializeField, with only
// what the game's files call. Components get their messages from EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        /// <summary>
        /// A destroyed GameObject leaves the frame loop with its components when the next frame
        /// begins, as Unity destroys it at the end of the frame: none of them starts.
        /// </summary>
        public static void Destroy(Object target)
        {
            target.destroyed = true;
        }

        /// <summary>
        /// The stand-in loads no scenes, so every object already lives until the program ends.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class MonoBehaviour : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// Runs the routine to its first yield at once, then once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.StartCoroutine(routine);
        }
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
        }

        /// <summary>
        /// Makes the component and calls its Awake at once, as Unity does.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            EngineLoop.Components.Add(component);
            EngineLoop.Send(component, "Awake");
            return component;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
