// Stand-in for BepInEx's IL2CPP build, the host that loads the plugins: only what the plugins and
// the example call. The host creates a [BepInPlugin] class and calls its Load.
using System;
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }
}

namespace BepInEx.IL2CPP
{
    public abstract class BasePlugin
    {
        /// <summary>
        /// Named after the plugin's [BepInPlugin].
        /// </summary>
        public ManualLogSource Log { get; }

        protected BasePlugin()
        {
            Log = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        }

        public abstract void Load();
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Writes each line to standard output as "[Level:Source] message".
    /// </summary>
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public string SourceName { get; }

        public void LogDebug(object data) => Write("Debug", data);
        public void LogError(object data) => Write("Error", data);
        public void LogFatal(object data) => Write("Fatal", data);
        public void LogInfo(object data) => Write("Info", data);
        public void LogMessage(object data) => Write("Message", data);
        public void LogWarning(object data) => Write("Warning", data);

        void Write(string level, object data) => Console.WriteLine($"[{level}:{SourceName}] {data}");
    }
}
