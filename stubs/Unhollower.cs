// Stand-in for Unhollower, which wraps the game's IL2CPP objects for managed code: only what the
// plugins call. A managed class must be registered before the game can make it.
using System;
using System.Collections.Generic;

namespace UnhollowerBaseLib
{
    public class Il2CppObjectBase
    {
        /// <summary>
        /// This object as T, or null when it is not one.
        /// </summary>
        public T TryCast<T>() where T : Il2CppObjectBase => this as T;
    }
}

namespace UnhollowerRuntimeLib
{
    public static class ClassInjector
    {
        static readonly HashSet<Type> registered = new HashSet<Type>();

        public static void RegisterTypeInIl2Cpp<T>() where T : class => registered.Add(typeof(T));

        internal static bool IsRegistered(Type type) => registered.Contains(type);
    }
}
