/*
 * Changes how enemies hear shots from weapons listed with custom detection. Fire prefixes on
 * bullet weapons and shotguns add or update a per-player entry in the shared firingPlayers list,
 * recording the weapon just fired. When that player's Noise is then set to Weapon, the setter
 * prefix swaps in a custom noise value if the recorded weapon has custom detection. The detection
 * prefix recognizes that value and computes enemy detection from the weapon's DetectionRange,
 * leaving everything else to the game's own logic. The weapon list is reloaded on entering the
 * offline state, and player entries are cleared after each level.
 */
using System.Collections.Generic;
using HarmonyLib;
using Gear;
using Enemies;
using Player;
using Agents;

namespace Fendavex.SilencedWeapons
{
    static class Hooks
    {
        /// <summary>
        /// Cast to Agent.NoiseType to tag a player's noise as a custom-detection shot;
        /// DetectionHook only takes over when it reads this value back.
        /// </summary>
        const byte SUPER_SILENCED_WEAPON = 10;
        /// <summary>
        /// Cast to Agent.NoiseType and written as the noise type of a detection window that
        /// DetectionHook opens.
        /// </summary>
        const byte DETECT_WINDOW_NOISE = 8;

        /// <summary>
        /// Holds at most one entry per player GlobalID, added on the first shot of a listed weapon
        /// and cleared after the level; lookups scan it linearly.
        /// </summary>
        static List<FiringPlayer> firingPlayers = new List<FiringPlayer>();

        /// <summary>
        /// A struct, so a change made to a copy read from firingPlayers only takes effect once it
        /// is written back at its index.
        /// </summary>
        struct FiringPlayer
        {
            public FiringPlayer(ushort playerID, uint weaponID)
            {
                this.playerID = playerID;
                this.weaponID = weaponID;
                fireTimestamp = Clock.Time;
                firing = true;
            }

            ushort playerID;
            uint weaponID;


            public float FireTimestamp { get => fireTimestamp; }
            public uint WeaponID { set => weaponID = value; }


            bool firing;
            float fireTimestamp;
            public bool Firing
            {
                // True only while firing is set and the clock has passed fireTimestamp; e.g. set
                // true at time 10.0, it reads false until after 11.0.
                get => firing && fireTimestamp < Clock.Time;
                set
                {
                    if (value)
                    {
                        // Setting true pushes the timestamp one second ahead; setting false leaves
                        // the timestamp unchanged.
                        fireTimestamp = Clock.Time + 1;
                    }
                    firing = value;
                }
            }


            public bool Equals(ushort playerID) => this.playerID == playerID;

            public SilencedArchtypeExt GetWeapon()
            {
                if (SilencedArchtypeExt.GetSilencedWeapon(weaponID, out var weapon))
                {
                    return weapon;
                }
                else return null;
            }
        }



        /// <summary>
        /// Runs before the PlayerAgent Noise setter and may rewrite the value being assigned.
        /// </summary>
        [HarmonyPatch(typeof(PlayerAgent), nameof(Agent.Noise), MethodType.Setter)]
        static class SetNoiseHook
        {
            public static void Prefix(Agent __instance, ref Agent.NoiseType value)
            {
                if (value == Agent.NoiseType.Weapon)
                {
                    // The patch parameter is typed as Agent, so the instance is confirmed to be a
                    // player before its entry is looked up.
                    var player = __instance.TryCast<PlayerAgent>();
                    if (player != null)
                    {
                        for (int i = 0; i < firingPlayers.Count; i++)
                        {
                            FiringPlayer firingPlayer = firingPlayers[i];
                            if (firingPlayer.Equals(__instance.GlobalID))
                            {
                                var weapon = firingPlayer.GetWeapon();
                                if (weapon != null && weapon.HasCustomDetection)
                                {
                                    value = (Agent.NoiseType)SUPER_SILENCED_WEAPON;
                                }
                                else
                                {
                                    // Clears Firing and stores the copy back, so a detection check
                                    // on this player defers to the game's logic until the next
                                    // shot sets Firing again.
                                    firingPlayer.Firing = false;
                                    firingPlayers[i] = firingPlayer;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the game's noise-distance detection check; returning false skips the game's
        /// method and uses output as its result, while returning true lets it run.
        /// </summary>
        [HarmonyPatch(typeof(EnemyDetection), nameof(EnemyDetection.DetectOnNoiseDistance_Conditional_AnimatedWindow))]
        static class DetectionHook
        {
            public static bool Prefix(EnemyDetection __instance, AgentTarget agentTarget, float delta, ref float output)
            {
                // Only noise tagged by SetNoiseHook is handled here.
                if ((byte)agentTarget.m_agent.Noise == SUPER_SILENCED_WEAPON)
                {
                    for (int i = 0; i < firingPlayers.Count; i++)
                    {
                        FiringPlayer firingPlayer = firingPlayers[i];
                        if (firingPlayer.Equals(agentTarget.m_agent.GlobalID))
                        {
                            // When the entry is not firing, or Firing was set less than a second
                            // ago, the game's own check runs.
                            if (!firingPlayer.Firing)
                            {
                                return true;
                            }
                            // An unlisted weapon or a DetectionRange.y of zero skips the custom
                            // logic and falls through to the game's check.
                            var weapon = firingPlayer.GetWeapon();

                            //Player needs to be "firing" when detection occurs
                            if (firingPlayer.FireTimestamp <= Clock.Time && weapon != null && weapon.DetectionRange.y > 0)
                            {
                                // With a DetectionRange of (5, 20), for example, a target at
                                // distance 3 is detected at once, at 10 a noise window opens, and
                                // at 25 the scaled value below is used.
                                if (agentTarget.m_distance < weapon.DetectionRange.x)
                                {
                                    //Instant detection
                                    output = 1000;
                                    return false;
                                }
                                else if (agentTarget.m_distance < weapon.DetectionRange.y)
                                {
                                    //Open noise detection window
                                    if (!agentTarget.m_noiseDetectWindowOpen)
                                    {
                                        // The window opens once per target and remembers where the
                                        // player stood; the player may drift at most 0.25 from
                                        // that point.
                                        agentTarget.m_noiseDetectWindowEdgeReq = 0.25f;
                                        agentTarget.m_noiseDetectWindowOpen = true;
                                        agentTarget.m_noiseDetectWindowPosition = agentTarget.m_position;
                                        agentTarget.m_noiseDetectWindowTimeTotal = 0f;
                                        agentTarget.m_noiseDetectWindow_NoiseType = (Agent.NoiseType)DETECT_WINDOW_NOISE;
                                    }
                                    // Each call while the window is open adds delta, so the
                                    // 2-second limit counts time spent in range across calls.
                                    if (agentTarget.m_noiseDetectWindowOpen)
                                    {
                                        agentTarget.m_noiseDetectWindowTimeTotal += delta;

                                        if (agentTarget.m_noiseDetectWindowTimeTotal > 2.0f)
                                        {
                                            //Always detect in 2 seconds
                                            output = 1000;
                                            return false;
                                        }

                                        // Distance moved since the window opened; e.g. moving 0.3
                                        // exceeds the 0.25 edge and returns 1.1, while standing
                                        // still returns 0.95.
                                        var vec = agentTarget.m_noiseDetectWindowPosition - agentTarget.m_position;
                                        if (vec.magnitude > agentTarget.m_noiseDetectWindowEdgeReq)
                                        {
                                            //Player moved out of the window > instatnt detection
                                            output = 1.1f;
                                            return false;
                                        }
                                        else
                                        {
                                            output = 0.95f;
                                            return false;
                                        }
                                    }
                                }

                                //Weapon was outside hearing range
                                output = __instance.m_noiseDetectionValue * 0.95f;
                                // Beyond DetectionRange.y the result is the enemy's current noise
                                // detection value times 0.95, in place of the game's check.
                                return false;
                            }

                            return true;
                        }
                    }

                    return true;
                }
                else
                {
                    output = 0;// value equals default out value

                    //run original logic
                    return true;
                }
            }
        }


        [HarmonyPatch(typeof(BulletWeapon), nameof(BulletWeapon.Fire))]
        static class BulletWeaponFirePrefix
        {
            public static void Prefix(BulletWeapon __instance)
            {
                // A tracked player's shots, of any weapon, set the weapon that SetNoiseHook then
                // looks up.
                for (int i = 0; i < firingPlayers.Count; i++)
                {
                    FiringPlayer firingPlayer = firingPlayers[i];
                    if (firingPlayer.Equals(__instance.Owner.GlobalID))
                    {
                        firingPlayer.WeaponID = __instance.ArchetypeData.persistentID;
                        // Marks the entry as firing, which also moves its timestamp one second
                        // past now.
                        firingPlayer.Firing = true;
                        firingPlayers[i] = firingPlayer;
                        return;
                    }
                }

                // Only weapons loaded by RefreshList start tracking a player: a first shot of a
                // listed weapon creates the player's entry with its ID.
                if (SilencedArchtypeExt.HasSilencedWeapon(__instance.ArchetypeData.persistentID))
                {
                    firingPlayers.Add(new FiringPlayer(__instance.Owner.GlobalID, __instance.ArchetypeData.persistentID));
                }
            }
        }
        [HarmonyPatch(typeof(BulletWeapon), nameof(BulletWeapon.Fire))]
        static class BulletWeaponFirePostfix
        {
            public static void Postfix(BulletWeapon __instance)
            {
            }
        }

        [HarmonyPatch(typeof(Shotgun), nameof(Shotgun.Fire))]
        static class ShotgunFirePrefix
        {
            public static void Prefix(Shotgun __instance)
            {
                // Shotgun is passed as a BulletWeapon, so shotgun shots update the same entries.
                BulletWeaponFirePrefix.Prefix(__instance);
            }
        }
        [HarmonyPatch(typeof(Shotgun), nameof(Shotgun.Fire))]
        static class ShotgunFirePostfix
        {
            public static void Postfix(Shotgun __instance)
            {
                BulletWeaponFirePostfix.Postfix(__instance);
            }
        }



        [HarmonyPatch(typeof(GS_Offline), nameof(GS_Offline.Enter))]
        static class OnOfflineState
        {
            public static void Prefix()
            {
                // Reloads the listed weapons from the archetype datablock each time the offline
                // state is entered, replacing the previous list.
                SilencedArchtypeExt.RefreshList();
            }
        }

        [HarmonyPatch(typeof(GS_AfterLevel), nameof(GS_AfterLevel.Enter))]
        static class OnAfterLevelState
        {
            public static void Prefix()
            {
                // Drops every player entry so none carries into the next level; a player is added
                // again on their next shot with a listed weapon.
                firingPlayers.Clear();
            }
        }
    }
}
