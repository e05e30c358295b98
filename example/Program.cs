// The start: plays the host's part. It loads both plugins as BepInEx does, then plays one short
// session through the game's stand-in (stubs/) and prints what each job gives.
// Its first argument is the game-data folder, by default the sample folder beside the program.
using System;
using System.IO;
using System.Linq;
using BepInEx.IL2CPP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Agents;
using ChainedPuzzles;
using Enemies;
using GameData;
using Gear;
using LevelGeneration;
using Player;
using Fendavex.SilencedWeapons;
using Lockout;

// GameDataBlockBase reads each block file from GameDataFolder.Folder, so the folder must be set
// before GS_Offline.Enter below reads the archetype file.
GameDataFolder.Folder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data");
// Each BasePlugin constructor names its log after the class's [BepInPlugin] Name, so a plugin
// class without that attribute would fail here before Load.
foreach (BasePlugin plugin in new BasePlugin[] { new SilencedWeaponPlugin(), new LockoutMain() })
{
    plugin.Load();
}

// SilencedWeapons
new GS_Offline().Enter();
// The ids come from the same archetype file that GS_Offline.Enter read, in file order, with listed
// and unlisted weapons alike.
var ids = JObject.Parse(GameDataBlockBase<ArchetypeDataBlock>.GetFileContents())["Blocks"].Select(block => (uint)block["persistentID"]).ToList();
foreach (uint id in ids)
{
    Console.WriteLine(SilencedArchtypeExt.GetSilencedWeapon(id, out var weapon)
        ? $"Weapon {id} listed, DetectionRange ({weapon.DetectionRange.x}, {weapon.DetectionRange.y})"
        : $"Weapon {id} not listed");
}
// First throws InvalidOperationException unless the file holds at least one listed and at least
// one unlisted weapon.
uint listed = ids.First(SilencedArchtypeExt.HasSilencedWeapon);
uint unlisted = ids.First(id => !SilencedArchtypeExt.HasSilencedWeapon(id));
SilencedArchtypeExt.GetSilencedWeapon(listed, out var silenced);

Clock.Time = 10;
var player = new PlayerAgent { GlobalID = 1 };
new BulletWeapon { Owner = player, ArchetypeData = { persistentID = listed } }.Fire();
// The noise is printed as a byte because the tests expect a listed shot to leave 10, which
// NoiseType has no name for.
Console.WriteLine($"Player 1 fires weapon {listed}: noise byte {(byte)player.Noise}");
var other = new PlayerAgent { GlobalID = 2 };
// Shotgun overrides Fire, so this shows that an unlisted shotgun keeps the plain Weapon noise.
new Shotgun { Owner = other, ArchetypeData = { persistentID = unlisted } }.Fire();
Console.WriteLine($"Player 2 fires weapon {unlisted}: noise {other.Noise}");

Clock.Time = 11;
var range = silenced.DetectionRange;
// The stub leaves the output at m_noiseDetectionValue, so any value other than 0.5 printed below
// comes from the plugin.
var detection = new EnemyDetection { m_noiseDetectionValue = 0.5f };
// The distances fall before the near end of the range, midway and past twice the far end; a range
// of (5, 20) gives 2.5, 12.5 and 40.
foreach (float distance in new[] { range.x / 2, (range.x + range.y) / 2, range.y * 2 })
{
    detection.DetectOnNoiseDistance_Conditional_AnimatedWindow(new AgentTarget { m_agent = player, m_distance = distance }, 0.1f, out float output);
    Console.WriteLine($"Enemy with detection value 0.5 hears player 1 at distance {distance}: {output}");
}

new GS_AfterLevel().Enter();
player.Noise = Agent.NoiseType.Weapon;
Console.WriteLine($"After the level, player 1's weapon noise: {player.Noise}");

// Lockout
void Generate(uint layout)
{
    // The layout must be set before GS_Generating.Enter, because the tests show that generating
    // reads the level from this expedition's LevelLayoutData.
    RundownManager.Current = new RundownManager { m_activeExpedition = new ExpeditionInTierData { LevelLayoutData = layout } };
    new GS_Generating().Enter();
    Console.WriteLine($"Generating layout {layout}: {GameInfo.CurrentLevel}");
}
Generate(658160);
Generate(658169);
Generate(12345);
new GS_Lobby().Enter();
Console.WriteLine($"Lobby: {GameInfo.CurrentLevel}");

Generate(658175);
// The stub cage writes to ElevatorRide.Current, so it must exist; on layout 658175 the tests
// expect it to stay unused.
ElevatorRide.Current = new ElevatorRide();
new ElevatorCargoCage().SpawnObjectiveItemsInLandingArea();
Console.WriteLine($"Cargo cage in use on D2: {ElevatorRide.Current.m_cargoCageInUse}");

Generate(658173);
var waves = new[] { new SurvivalWave { EventID = 1 }, new SurvivalWave { EventID = 2 } };
foreach (var wave in waves)
{
    var puzzle = new ChainedPuzzleInstance { SurvivalWaveID = wave.EventID };
    // Activating the door registers the puzzle before the wave spawns; the tests show that the
    // opposite order also ties them together.
    new LG_SecurityDoor_Locks { ChainedPuzzleToSolve = puzzle }.OnDoorState(new pDoorState { status = eDoorStatus.ChainedPuzzleActivated }, false);
    wave.OnSpawn();
}
new WardenObjectiveManager().OnStateChange(default, new pWardenObjectiveState { second_status = eWardenObjectiveStatus.ReactorShutdown_StartupError }, false);
Console.WriteLine($"Reactor startup error on D1: error wave 1 stopped {waves[0].Stopped}, error wave 2 stopped {waves[1].Stopped}");

// The tests expect each hit to take 0.125 health, with no second hit 0.9 seconds after the first,
// so 0.375 lasts three hits.
var newborn = new EnemyAgent { EnemyData = { persistentID = 46 }, Damage = { Health = 0.375f } };
new EAB_Birthing().OnGaveBirth(newborn);
for (Clock.Time = 20; Clock.Time <= 23.5f; Clock.Time += 0.5f)
{
    // The null check is needed because DamageOverTime removes itself once health reaches zero.
    newborn.gameObject.GetComponent<DamageOverTime>()?.Update();
    bool gone = newborn.gameObject.GetComponent<DamageOverTime>() == null;
    Console.WriteLine($"Type 46 newborn at {Clock.Time}: health {newborn.Damage.Health}{(gone ? ", DamageOverTime gone" : "")}");
}

// The stub Vector3 has no ToString, so the "(1, 2, 3)" text that the tests expect comes from
// LockoutDebug.
LockoutDebug.LogInfo(new Vector3(1, 2, 3));
