using System.Collections.Generic;
using HarmonyLib;
using ChainedPuzzles;

namespace Lockout
{
	public static class Hooks
	{
		private enum InitializeType
		{
			ChainedPuzzle,
			SurvivalWave
		}

		/// <summary>
		/// Cleared on lobby entry and on level generation, so entries never carry over between
		/// runs.
		/// </summary>
		static List<EnemyWave> waves = new();

		/// <summary>
		/// A door puzzle and its survival wave can arrive in either order; whichever comes first
		/// creates the entry and the other fills in its half through Initialize.
		/// </summary>
		private class EnemyWave
		{
			public ushort WaveID => waveID;
			public bool IsError => isError;

			private ushort waveID;
			private bool isError;
			private ChainedPuzzleInstance puzzle;
			private SurvivalWave wave;
			private InitializeType type;

			public EnemyWave(ChainedPuzzleInstance puzzle)
			{
				this.waveID = puzzle.GetSetSurvivalWaveID();
				this.type = InitializeType.ChainedPuzzle;
				this.puzzle = puzzle;
				// A wave that keeps running after its puzzle completes counts as an error wave.
				this.isError = !puzzle.Data.DisableSurvivalWaveOnComplete; // Used to check if is an error wave on exit like in D1
			}

			public EnemyWave(SurvivalWave wave)
			{
				// Created from the spawn alone, isError stays false until a matching puzzle
				// supplies it.
				this.waveID = wave.EventID;
				this.type = InitializeType.SurvivalWave;
				this.wave = wave;
			}

			public void Initialize(SurvivalWave wave)
			{
				if (this.type == InitializeType.ChainedPuzzle)
					this.wave = wave;
			}

			public void Initialize(ChainedPuzzleInstance puzzle)
			{
				if (this.type == InitializeType.SurvivalWave)
				{
					this.puzzle = puzzle;
					this.isError = !puzzle.Data.DisableSurvivalWaveOnComplete;
				}
			}

			/// <summary>
			/// Equality and hash use only the wave ID, matching how the hooks look entries up by
			/// ID.
			/// </summary>
			public override bool Equals(object obj)
			{
				return obj is EnemyWave wave ? wave.waveID == this.waveID : false;
			}

			public override int GetHashCode()
			{
				return waveID.GetHashCode();
			}

			public void EndWave()
			{
				// Null when the puzzle was seen but its wave never spawned; then there is nothing
				// to stop.
				this.wave?.StopEvent();
			}
		}

		/// <summary>
		/// Prevent spawning of the generator for D2.
		/// </summary>
		[HarmonyPatch(typeof(ElevatorCargoCage), nameof(ElevatorCargoCage.SpawnObjectiveItemsInLandingArea))]
		public static class NoObjectiveItemSpawning
		{
			public static bool Prefix(ElevatorCargoCage __instance)
			{
				if (GameInfo.CurrentLevel == LockoutLevel.D2)
				{
					// Marks the cage unused, since skipping the original spawn leaves nothing for
					// it to carry.
					ElevatorRide.Current.m_cargoCageInUse = false;
					return false;
				}

				return true;
			}
		}
		
		/// <summary>
		/// This is used to track chained puzzle waves for ChainedPuzzleInstances that are started
		/// from the opening of locks
		/// </summary>
		[HarmonyPatch(typeof(LevelGeneration.LG_SecurityDoor_Locks), nameof(LevelGeneration.LG_SecurityDoor_Locks.OnDoorState))]
		public static class ChainedPuzzleActiveFromDoorHook
		{
			public static void Postfix(LevelGeneration.LG_SecurityDoor_Locks __instance, LevelGeneration.pDoorState state, bool isDropinState)
			{
				if (state.status == LevelGeneration.eDoorStatus.ChainedPuzzleActivated)
				{
					ChainedPuzzleInstance puzzle = __instance.ChainedPuzzleToSolve;

					// Only puzzles whose wave outlives completion are tracked; waves that stop on
					// completion end by themselves.
					if (puzzle != null && !puzzle.Data.DisableSurvivalWaveOnComplete)
					{
						ushort waveID = puzzle.GetSetSurvivalWaveID();

						// An existing entry means the wave spawned first, so the puzzle is
						// attached to it instead of adding a duplicate.
						for (int i = 0; i < waves.Count; i++)
						{
							EnemyWave wave = waves[i];
							if (wave.WaveID == waveID)
							{
								wave.Initialize(puzzle);
								return;
							}
						}
						waves.Add(new EnemyWave(puzzle));
					}
				}
			}
		}

		/// <summary>
		/// Add DamageOverTime onto newborns
		/// Because I don't know how to make enemies deal damage outside of combat
		/// </summary>
		[HarmonyPatch(typeof(EAB_Birthing), nameof(EAB_Birthing.OnGaveBirth))]
		public static class BirthingHook
		{
			public static void Postfix(Enemies.EnemyAgent child)
			{
				// Only children of this one enemy type get the damage component.
				if (child.EnemyData.persistentID == 46U)
				{
					child.gameObject.AddComponent<DamageOverTime>().enemy = child;
				}
			}
		}
		
		/// <summary>
		/// Track wave spawns.
		/// </summary>
		[HarmonyPatch(typeof(SurvivalWave), nameof(SurvivalWave.OnSpawn))]
		public static class SurvivalWaveSpawnHook
		{
			public static void Postfix(SurvivalWave __instance)
			{
				ushort waveID = __instance.EventID;

				// At most one entry per wave ID is kept; a match means the puzzle was registered
				// first.
				for (int i = 0; i < waves.Count; i++)
				{
					EnemyWave wave = waves[i];
					if (wave.WaveID == waveID)
					{
						wave.Initialize(__instance);
						return;
					}
				}
				
				waves.Add(new EnemyWave(__instance));
			}
		}

		/// <summary>
		/// To prevent the emergency waves from spawning when you win on D1 and the game checks for Mastermind progression.
		/// </summary>
		[HarmonyPatch(typeof(SurvivalWave), nameof(SurvivalWave.StopEvent))]
		public static class SurvivalWaveStopHook
		{
			public static void Postfix(SurvivalWave __instance)
			{
				ushort waveID = __instance.EventID;
				
				for (int i = 0; i < waves.Count; i++)
				{
					EnemyWave wave = waves[i];
					if (wave.WaveID == waveID)
					{
						// A stopped wave leaves the list, so later clears never stop it again.
						waves.RemoveAt(i);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Used to remove emergency waves when the winning condition on D1 is met.
		/// </summary>
		[HarmonyPatch(typeof(WardenObjectiveManager), nameof(WardenObjectiveManager.OnStateChange))]
		public static class NoErrorAlarmHook
		{
			public static void Postfix(pWardenObjectiveState oldState, pWardenObjectiveState newState, bool isRecall)
			{
				// Error waves are stopped before the list is cleared, since clearing loses the
				// references needed to stop them.
				if (newState.second_status == eWardenObjectiveStatus.ReactorShutdown_StartupError && GameInfo.CurrentLevel == LockoutLevel.D1)
				{
					for (int i = waves.Count - 1; i >= 0; i--)
					{
						EnemyWave wave = waves[i];
						if (wave.IsError)
						{
							// EndWave calls StopEvent, which also fires the stop hook; that hook
							// removes this entry, so the list is walked from its end.
							wave.EndWave();
						}
					}
					waves.Clear();
				}
			}
		}

		/// <summary>
		/// Reset wave tracking
		/// </summary>
		[HarmonyPatch(typeof(GS_Lobby), nameof(GS_Lobby.Enter))]
		public static class LobbyHook
		{
			public static void Postfix()
			{
				waves.Clear();
				GameInfo.OnLobbyEnter();
			}
		}

		/// <summary>
		/// Reset wave tracking
		/// </summary>
		[HarmonyPatch(typeof(GS_Generating), nameof(GS_Generating.Enter))]
		public static class GeneratingHook
		{
			public static void Postfix()
			{
				waves.Clear();
				GameInfo.OnLevelGenerating();
			}
		}
	}
}
