// Stand-in for the Unity engine: only what the plugins, the example and the tests call. Nothing is
// rendered or simulated; the host (the example or a test) makes objects and calls their Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnhollowerBaseLib;
using UnhollowerRuntimeLib;

namespace UnityEngine
{
    public class Object : Il2CppObjectBase
    {
        /// <summary>
        /// Takes a component off its object.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Makes T through its IntPtr constructor, as the game makes an injected class; refuses a
        /// class that ClassInjector has not registered.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            if (!ClassInjector.IsRegistered(typeof(T)))
            {
                throw new InvalidOperationException($"{typeof(T)} is not registered in Il2Cpp");
            }
            var component = (T)Activator.CreateInstance(typeof(T), IntPtr.Zero);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        /// <summary>
        /// A component that is not added to an object has one of its own.
        /// </summary>
        public GameObject gameObject { get; internal set; } = new GameObject();
    }

    public class MonoBehaviour : Component
    {
        public MonoBehaviour()
        {
        }

        public MonoBehaviour(IntPtr pointer)
        {
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
