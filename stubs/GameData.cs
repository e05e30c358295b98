// Stand-in for the game's data blocks: only what the plugins, the example and the tests call. Each
// block type's file is read from the folder that the host sets in Folder.
using System.IO;

namespace GameData
{
    public static class GameDataFolder
    {
        public static string Folder { get; set; } = ".";
    }

    public class GameDataBlockBase<T>
    {
        public uint persistentID { get; set; }

        /// <summary>
        /// The text of the data block file GameData_(T's name)_bin.json.
        /// </summary>
        public static string GetFileContents() => File.ReadAllText(Path.Combine(GameDataFolder.Folder, $"GameData_{typeof(T).Name}_bin.json"));
    }

    public class GameDataBlockListHeader
    {
    }

    public class ArchetypeDataBlock : GameDataBlockBase<ArchetypeDataBlock>
    {
    }

    public class EnemyDataBlock : GameDataBlockBase<EnemyDataBlock>
    {
    }

    public class ChainedPuzzleDataBlock : GameDataBlockBase<ChainedPuzzleDataBlock>
    {
        public bool DisableSurvivalWaveOnComplete { get; set; }
    }

    public class ExpeditionInTierData
    {
        public uint LevelLayoutData { get; set; }
    }
}
