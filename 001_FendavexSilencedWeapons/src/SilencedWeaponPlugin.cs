/*
 * BepInEx IL2CPP plugin entry point: Load stores the plugin's log in a static field for other code
 * and applies every Harmony patch class in this assembly under the plugin GUID.
 */
using BepInEx;
using BepInEx.IL2CPP;
using HarmonyLib;
using BepInEx.Logging;

namespace Fendavex.SilencedWeapons
{
    [BepInPlugin(GUID, MODNAME, VERSION)]
    public class SilencedWeaponPlugin : BasePlugin
    {
        public const string MODNAME = "SilencedWeapons";
        public const string AUTHOR = "Fendavex";
        public const string GUID = "dev.fendavex.gtfo.SilencedWeapons";
        public const string VERSION = "1.0.0";

        static ManualLogSource manualLog;
        public static ManualLogSource ManualLog => manualLog;

        public override void Load()
        {
            manualLog = Log;
            new Harmony(GUID).PatchAll();
        }
    }
}
