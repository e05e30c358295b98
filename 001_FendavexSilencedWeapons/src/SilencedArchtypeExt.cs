/*
 * Holds per-weapon detection settings read from the archetype datablock file, along with a static
 * list of the weapons that have custom detection. RefreshList clears that list and refills it from
 * the file, and the two lookups scan it by persistentID for Hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using GameData;

namespace Fendavex.SilencedWeapons
{
    public class SilencedArchtypeExt
    {
        /// <summary>
        /// Holds only entries whose HasCustomDetection was true at the last RefreshList; it stays
        /// empty until RefreshList first runs.
        /// </summary>
        static List<SilencedArchtypeExt> silencedWeapons = new List<SilencedArchtypeExt>();

        /// <summary>
        /// Id of the weapon (persistentID)
        /// </summary>
        public uint persistentID { get; set; }
        /// <summary>
        /// If the weapon has custom silenced detection data
        /// </summary>
        public bool HasCustomDetection { get; set; } = false;
        /// <summary>
        /// Stores the distance range where enemies hear a silenced weapon (x: instant detection, y: hearing range)
        /// </summary>
        public Vector2 DetectionRange { get; set; }


        /// <summary>
        /// Returns the first entry with a matching ID; with no match, data is null and the result
        /// is false.
        /// </summary>
        public static bool GetSilencedWeapon(uint archtypeID, out SilencedArchtypeExt data)
        {
            for (int i = 0; i < silencedWeapons.Count; i++)
            {
                var silencedWeapon = silencedWeapons[i];
                if (silencedWeapon.persistentID == archtypeID)
                {
                    data = silencedWeapon;
                    return true;
                }
            }

            data = null;
            return false;
        }

        public static bool HasSilencedWeapon(uint archtypeID)
        {
            for (int i = 0; i < silencedWeapons.Count; i++)
            {
                var silencedWeapon = silencedWeapons[i];
                if (silencedWeapon.persistentID == archtypeID)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void RefreshList()
        {
            silencedWeapons.Clear();

            // The archetype datablock's JSON is read into this type; fields the JSON lacks keep
            // their defaults, so HasCustomDetection stays false and DetectionRange stays zero.
            var dataBlockData = JsonConvert.DeserializeObject<RawDataBlock<SilencedArchtypeExt>>(GameDataBlockBase<ArchetypeDataBlock>.GetFileContents());

            for (int i = 0; i < dataBlockData.Blocks.Count; i++)
            {
                SilencedArchtypeExt weapon = dataBlockData.Blocks[i];
                if (weapon.HasCustomDetection)
                {
                    silencedWeapons.Add(weapon);
                }
            }
        }
    }
}
