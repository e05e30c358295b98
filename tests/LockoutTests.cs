/*
 * Drives the Lockout plugin by calling the stub game methods in the game's order and checking the
 * state that its hooks leave. Generate sets the expedition layout and then enters the generating
 * state, so later hooks see that level; Track ties a survival wave to a door's chained puzzle in
 * either order; ObjectiveStatus sends an objective change. The plugins load once through the Host
 * fixture and keep their state between tests, so each test first generates the level it needs.
 */
using System;
using System.IO;
using Xunit;
using UnityEngine;
using ChainedPuzzles;
using Enemies;
using GameData;
using LevelGeneration;
using Lockout;

namespace Tests
{
    /// <summary>
    /// The collection supplies the Host fixture and runs these tests alongside the other tests that
    /// share it, never in parallel.
    /// </summary>
    [Collection("Host")]
    public class LockoutTests
    {
        static LockoutLevel Generate(uint layout)
        {
            RundownManager.Current = new RundownManager { m_activeExpedition = new ExpeditionInTierData { LevelLayoutData = layout } };
            new GS_Generating().Enter();
            return GameInfo.CurrentLevel;
        }

        /// <summary>
        /// The puzzle's SurvivalWaveID equals the wave's EventID, and spawnFirst chooses whether
        /// the wave spawns before or after the door activates the puzzle.
        /// </summary>
        static SurvivalWave Track(ushort waveID, bool spawnFirst, bool disableOnComplete = false)
        {
            var wave = new SurvivalWave { EventID = waveID };
            var puzzle = new ChainedPuzzleInstance { SurvivalWaveID = waveID, Data = { DisableSurvivalWaveOnComplete = disableOnComplete } };
            if (spawnFirst)
            {
                wave.OnSpawn();
            }
            new LG_SecurityDoor_Locks { ChainedPuzzleToSolve = puzzle }.OnDoorState(new pDoorState { status = eDoorStatus.ChainedPuzzleActivated }, false);
            if (!spawnFirst)
            {
                wave.OnSpawn();
            }
            return wave;
        }

        static void ObjectiveStatus(eWardenObjectiveStatus status)
        {
            // Only second_status of the new state varies here; the old state is left at its
            // default.
            new WardenObjectiveManager().OnStateChange(default, new pWardenObjectiveState { second_status = status }, false);
        }

        [Fact]
        public void GeneratingIdentifiesTheLevelAndLobbyClearsIt()
        {
            Assert.Equal(LockoutLevel.A1, Generate(658160));
            Assert.Equal(LockoutLevel.C1, Generate(658172));
            Assert.Equal(LockoutLevel.D2, Generate(658175));
            Assert.Equal(LockoutLevel.Unknown, Generate(658174));

            // With no active expedition, generating still gives Unknown rather than failing.
            RundownManager.Current = new RundownManager();
            new GS_Generating().Enter();
            Assert.Equal(LockoutLevel.Unknown, GameInfo.CurrentLevel);

            new GS_Lobby().Enter();
            Assert.Equal(LockoutLevel.None, GameInfo.CurrentLevel);
        }

        [Fact]
        public void D2SkipsTheCageSpawn()
        {
            // The cage starts in use so that reading false afterwards shows that the hook skipped
            // the stub body on 658175.
            ElevatorRide.Current = new ElevatorRide { m_cargoCageInUse = true };
            Generate(658175);
            new ElevatorCargoCage().SpawnObjectiveItemsInLandingArea();
            Assert.False(ElevatorRide.Current.m_cargoCageInUse);

            Generate(658173);
            new ElevatorCargoCage().SpawnObjectiveItemsInLandingArea();
            Assert.True(ElevatorRide.Current.m_cargoCageInUse);
        }

        [Fact]
        public void StartupErrorOnD1StopsEveryErrorWave()
        {
            Generate(658173);
            var puzzleFirst = Track(1, spawnFirst: false);
            var spawnFirst = Track(2, spawnFirst: true);
            var plain = new SurvivalWave { EventID = 3 };
            plain.OnSpawn();
            var stopsOnComplete = Track(4, spawnFirst: false, disableOnComplete: true);

            ObjectiveStatus(eWardenObjectiveStatus.ReactorShutdown_StartupError);
            Assert.True(puzzleFirst.Stopped);
            Assert.True(spawnFirst.Stopped);
            // Wave 3 was never tied to a puzzle and wave 4's puzzle disables its wave on
            // completion, so the error leaves both running.
            Assert.False(plain.Stopped);
            Assert.False(stopsOnComplete.Stopped);
        }

        [Fact]
        public void NothingStopsOffD1OnOtherStatusOrAfterGenerating()
        {
            Generate(658175);
            var wave = Track(5, spawnFirst: false);
            ObjectiveStatus(eWardenObjectiveStatus.ReactorShutdown_StartupError);
            Assert.False(wave.Stopped);

            Generate(658173);
            wave = Track(6, spawnFirst: false);
            ObjectiveStatus(eWardenObjectiveStatus.None);
            Assert.False(wave.Stopped);

            // Generating 658173 again drops the waves tracked earlier, so wave 6 is not stopped by
            // the error that follows.
            Generate(658173);
            ObjectiveStatus(eWardenObjectiveStatus.ReactorShutdown_StartupError);
            Assert.False(wave.Stopped);
        }

        [Fact]
        public void Type46NewbornTakesDamageOncePerSecondUntilDead()
        {
            var newborn = new EnemyAgent { EnemyData = { persistentID = 46 }, Damage = { Health = 0.25f } };
            new EAB_Birthing().OnGaveBirth(newborn);
            var damageOverTime = newborn.gameObject.GetComponent<DamageOverTime>();

            // Trace: at 50 health drops from 0.25 to 0.125, at 50.9 it holds, at 51.5 it reaches
            // 0, and the next Update removes the component.
            Clock.Time = 50;
            damageOverTime.Update();
            Assert.Equal(0.125f, newborn.Damage.Health);
            Clock.Time = 50.9f;
            damageOverTime.Update();
            Assert.Equal(0.125f, newborn.Damage.Health);
            Clock.Time = 51.5f;
            damageOverTime.Update();
            Assert.Equal(0f, newborn.Damage.Health);
            damageOverTime.Update();
            Assert.Null(newborn.gameObject.GetComponent<DamageOverTime>());

            // Only type 46 gets the component; type 45 gets none.
            var other = new EnemyAgent { EnemyData = { persistentID = 45 }, Damage = { Health = 1 } };
            new EAB_Birthing().OnGaveBirth(other);
            Assert.Null(other.gameObject.GetComponent<DamageOverTime>());
        }

        [Fact]
        public void DebugWritesToThePluginLogAtEachLevel()
        {
            // ManualLogSource writes to Console, so output is captured here and restored before
            // the assert; a null argument is expected to print as "Null".
            var log = new StringWriter();
            var standardOutput = Console.Out;
            Console.SetOut(log);
            LockoutDebug.LogWarning(null);
            LockoutDebug.LogError("text");
            LockoutDebug.LogInfo(new Vector3(1, 2, 3));
            Console.SetOut(standardOutput);
            Assert.Equal(new[] { "[Warning:Lockout] Null", "[Error:Lockout] text", "[Info:Lockout] (1, 2, 3)" }, log.ToString().TrimEnd().Split(Environment.NewLine));
        }
    }
}
