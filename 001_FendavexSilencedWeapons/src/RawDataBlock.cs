/*
 * Shape of a datablock JSON file: list headers, the blocks read as T, and the last persistent ID.
 */
using System.Collections.Generic;
using GameData;

namespace Fendavex.SilencedWeapons
{
    class RawDataBlock<T>
    {
        public List<GameDataBlockListHeader> Headers { get; set; }
        public List<T> Blocks { get; set; }
        public uint LastPersistentID { get; set; }
    }
}
