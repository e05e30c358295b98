/*
 * Serves as the BepInEx IL2CPP plugin entry. It registers DamageOverTime with the IL2CPP runtime,
 * applies all Harmony patch classes in this assembly, and shares the plugin log source with
 * LockoutDebug.
 */
using BepInEx;
using BepInEx.IL2CPP;
using BepInEx.Logging;
using HarmonyLib;
using UnhollowerRuntimeLib;

namespace Lockout
{
    [BepInPlugin(GUID, MODNAME, VERSION)]
    public class LockoutMain : BasePlugin
    {
        public const string MODNAME = "Lockout";
        public const string AUTHOR = "ixlevel";
        public const string GUID = AUTHOR + "." + MODNAME;
        public const string VERSION = "1.2.0";

        public static ManualLogSource log;

        public override void Load()
        {
            // Must run before AddComponent<DamageOverTime> can attach it to enemies.
            ClassInjector.RegisterTypeInIl2Cpp<DamageOverTime>();
            new Harmony(GUID).PatchAll();
            log = Log;
        }
    }
}
