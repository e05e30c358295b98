/*
 * Tests how the SilencedWeapons plugin lists weapons from the archetype file, retags a listed
 * shot's noise and changes what enemies hear from that player over time. EnterOffline writes a
 * block file to a new temporary folder and enters the offline state, which builds the list; Shoot
 * fires a weapon with a given ID; Hear asks a shared enemy detection. The constructor runs before
 * each test: it enters the after-level state to drop players tracked by an earlier test, then
 * lists weapons 7 and 9.
 */
using System.IO;
using Xunit;
using UnityEngine;
using Agents;
using Enemies;
using GameData;
using Gear;
using Player;
using Fendavex.SilencedWeapons;

namespace Tests
{
    [Collection("Host")]
    public class SilencedWeaponsTests
    {
        /// <summary>
        /// Weapon 8 is absent from the file, so it stays unlisted; weapon 9's range (1, 2) is much
        /// shorter than weapon 7's range (5, 20).
        /// </summary>
        const uint Listed = 7, Unlisted = 8, OtherListed = 9;

        public SilencedWeaponsTests()
        {
            new GS_AfterLevel().Enter();
            EnterOffline("""
                {"persistentID":7,"HasCustomDetection":true,"DetectionRange":{"x":5,"y":20}},
                {"persistentID":9,"HasCustomDetection":true,"DetectionRange":{"x":1,"y":2}}
                """);
        }

        static void EnterOffline(string blocks)
        {
            GameDataFolder.Folder = Directory.CreateTempSubdirectory().FullName;
            // The $$ raw string keeps single braces literal and pastes the blocks in through
            // {{blocks}}.
            File.WriteAllText(Path.Combine(GameDataFolder.Folder, "GameData_ArchetypeDataBlock_bin.json"), $$"""{"Headers":[],"Blocks":[{{blocks}}],"LastPersistentID":9}""");
            new GS_Offline().Enter();
        }

        static PlayerAgent Shoot(PlayerAgent player, uint weaponID, BulletWeapon weapon = null)
        {
            weapon ??= new BulletWeapon();
            weapon.Owner = player;
            weapon.ArchetypeData.persistentID = weaponID;
            weapon.Fire();
            return player;
        }

        /// <summary>
        /// The stub returns m_noiseDetectionValue unchanged, so any output other than 0.4 comes
        /// from the plugin's hook.
        /// </summary>
        static readonly EnemyDetection enemy = new EnemyDetection { m_noiseDetectionValue = 0.4f };

        static float Hear(AgentTarget target, float delta = 0.5f)
        {
            enemy.DetectOnNoiseDistance_Conditional_AnimatedWindow(target, delta, out float output);
            return output;
        }

        [Fact]
        public void OfflineStateListsMarkedWeaponsFirstOfEachID()
        {
            EnterOffline("""
                {"persistentID":1,"HasCustomDetection":true,"DetectionRange":{"x":5,"y":20}},
                {"persistentID":1,"HasCustomDetection":true,"DetectionRange":{"x":1,"y":2}},
                {"persistentID":2,"name":"plain"},
                {"persistentID":3,"HasCustomDetection":false,"DetectionRange":{"x":1,"y":2}}
                """);
            // Of the two blocks with ID 1, the first is kept, so the range is (5, 20), not (1, 2).
            Assert.True(SilencedArchtypeExt.GetSilencedWeapon(1, out var weapon));
            Assert.Equal((5f, 20f), (weapon.DetectionRange.x, weapon.DetectionRange.y));
            // A block without HasCustomDetection, or with it set to false, is not listed.
            Assert.False(SilencedArchtypeExt.HasSilencedWeapon(2));
            Assert.False(SilencedArchtypeExt.HasSilencedWeapon(3));

            // Entering offline again replaces the list, and HasCustomDetection alone is enough to
            // list a block that has no DetectionRange.
            EnterOffline("""{"persistentID":2,"HasCustomDetection":true}""");
            Assert.False(SilencedArchtypeExt.HasSilencedWeapon(1));
            Assert.True(SilencedArchtypeExt.HasSilencedWeapon(2));
        }

        [Fact]
        public void ListedShotRetagsItsPlayersNoise()
        {
            var player = Shoot(new PlayerAgent { GlobalID = 1 }, Listed);
            Assert.Equal(10, (byte)player.Noise);
            // An unlisted shot by the same player sets the noise back to Weapon, and a listed
            // Shotgun is retagged like a BulletWeapon.
            Assert.Equal(Agent.NoiseType.Weapon, Shoot(player, Unlisted).Noise);
            Assert.Equal(10, (byte)Shoot(new PlayerAgent { GlobalID = 2 }, Listed, new Shotgun()).Noise);
            Assert.Equal(Agent.NoiseType.Weapon, Shoot(new PlayerAgent { GlobalID = 3 }, Unlisted).Noise);
        }

        [Fact]
        public void EnemiesHearRetaggedNoiseByTheWeaponsRange()
        {
            Clock.Time = 100;
            var player = Shoot(new PlayerAgent { GlobalID = 1 }, Listed);
            Assert.Equal(0.4f, Hear(new AgentTarget { m_agent = player, m_distance = 1 }));

            Clock.Time = 100.5f;
            // Half a second on, 4.9 is before the near end and gives 1000, while 5 gives 0.95;
            // moving the target by 0.3 raises this to 1.1, and a delta of 1.5 gives 1000.
            Assert.Equal(1000, Hear(new AgentTarget { m_agent = player, m_distance = 4.9f }));
            var window = new AgentTarget { m_agent = player, m_distance = 5 };
            Assert.Equal(0.95f, Hear(window));
            window.m_position = new Vector3(0.3f, 0, 0);
            Assert.Equal(1.1f, Hear(window));
            window.m_position = Vector3.zero;
            Assert.Equal(1000, Hear(window, 1.5f));
            Assert.Equal(0.38f, Hear(new AgentTarget { m_agent = player, m_distance = 20 }), 0.0001f);

            // After a weapon 9 shot, 4.9 lies past its far end of 2 and gives the same 0.38 that
            // distance 20 gave under weapon 7.
            Shoot(player, OtherListed);
            Clock.Time = 102;
            Assert.Equal(0.38f, Hear(new AgentTarget { m_agent = player, m_distance = 4.9f }), 0.0001f);

            var unlisted = Shoot(new PlayerAgent { GlobalID = 2 }, Unlisted);
            Assert.Equal(0.4f, Hear(new AgentTarget { m_agent = unlisted, m_distance = 1 }));
        }

        [Fact]
        public void LaterShotRestartsTheDelay()
        {
            Clock.Time = 10;
            var player = Shoot(new PlayerAgent { GlobalID = 1 }, Listed);
            // The second shot restarts the timing, so at 20.5 the output stays 0.4 and at 21.5 it
            // becomes 1000.
            Clock.Time = 20;
            Shoot(player, Listed);
            Clock.Time = 20.5f;
            Assert.Equal(0.4f, Hear(new AgentTarget { m_agent = player, m_distance = 1 }));
            Clock.Time = 21.5f;
            Assert.Equal(1000, Hear(new AgentTarget { m_agent = player, m_distance = 1 }));
        }

        [Fact]
        public void AfterLevelDropsTrackedPlayers()
        {
            var player = Shoot(new PlayerAgent { GlobalID = 1 }, Listed);
            new GS_AfterLevel().Enter();
            // After the level ends, the tracked player is dropped, so a plain Weapon noise holds
            // until another listed shot retags it to 10.
            player.Noise = Agent.NoiseType.Weapon;
            Assert.Equal(Agent.NoiseType.Weapon, player.Noise);
            Assert.Equal(10, (byte)Shoot(player, Listed).Noise);
        }
    }
}
