// Stand-in for the game that the plugins patch: only the classes and members that the plugins, the
// example and the tests call, with plain bodies. The host (the example or a test) makes the objects
// and calls these methods as the game does; a body does something only where a plugin's result is
// seen through it.
using GameData;
using UnityEngine;
using Agents;
using Enemies;
using Player;
using ChainedPuzzles;

namespace Agents
{
    public class Agent : MonoBehaviour
    {
        public enum NoiseType : byte
        {
            None,
            Weapon,
        }

        public ushort GlobalID { get; set; }
        public virtual NoiseType Noise { get; set; }
    }
}

namespace Player
{
    public class PlayerAgent : Agent
    {
        public override NoiseType Noise { get; set; }
    }
}

namespace Enemies
{
    public class EnemyAgent : Agent
    {
        public EnemyDataBlock EnemyData { get; set; } = new EnemyDataBlock();
        public EnemyDamage Damage { get; } = new EnemyDamage();
        public Vector3 Position { get; set; }
        public bool Alive => Damage.Health > 0;
    }

    public class EnemyDamage
    {
        public float Health { get; set; }

        public void BulletDamage(float dam, Agent sourceAgent, Vector3 position, Vector3 direction, Vector3 normal, bool allowDirectionalBonus, int limbID, float staggerMulti, float precisionMulti)
        {
            Health -= dam;
        }
    }

    /// <summary>
    /// What an enemy knows of one target.
    /// </summary>
    public class AgentTarget
    {
        public Agent m_agent;
        public float m_distance;
        public Vector3 m_position;
        public bool m_noiseDetectWindowOpen;
        public float m_noiseDetectWindowEdgeReq;
        public Vector3 m_noiseDetectWindowPosition;
        public float m_noiseDetectWindowTimeTotal;
        public Agent.NoiseType m_noiseDetectWindow_NoiseType;
    }

    public class EnemyDetection
    {
        public float m_noiseDetectionValue;

        /// <summary>
        /// The game's own hearing is not modelled: it leaves the detection value as it is.
        /// </summary>
        public void DetectOnNoiseDistance_Conditional_AnimatedWindow(AgentTarget agentTarget, float delta, out float output)
        {
            output = m_noiseDetectionValue;
        }
    }
}

namespace Gear
{
    public class BulletWeapon
    {
        public ArchetypeDataBlock ArchetypeData { get; set; } = new ArchetypeDataBlock();
        public PlayerAgent Owner { get; set; }

        /// <summary>
        /// A shot makes its owner's weapon noise.
        /// </summary>
        public virtual void Fire()
        {
            Owner.Noise = Agent.NoiseType.Weapon;
        }
    }

    public class Shotgun : BulletWeapon
    {
        public override void Fire()
        {
            Owner.Noise = Agent.NoiseType.Weapon;
        }
    }
}

namespace ChainedPuzzles
{
    public class ChainedPuzzleInstance
    {
        public ChainedPuzzleDataBlock Data { get; set; } = new ChainedPuzzleDataBlock();
        public ushort SurvivalWaveID { get; set; }

        public ushort GetSetSurvivalWaveID() => SurvivalWaveID;
    }
}

namespace LevelGeneration
{
    public enum eDoorStatus
    {
        ChainedPuzzleActivated,
    }

    public struct pDoorState
    {
        public eDoorStatus status;
    }

    public class LG_SecurityDoor_Locks
    {
        public ChainedPuzzleInstance ChainedPuzzleToSolve { get; set; }

        public void OnDoorState(pDoorState state, bool isDropinState)
        {
        }
    }
}

/// <summary>
/// The game's clock in seconds, set by the host.
/// </summary>
public static class Clock
{
    public static float Time { get; set; }
}

public class GS_Offline
{
    public void Enter()
    {
    }
}

public class GS_AfterLevel
{
    public void Enter()
    {
    }
}

public class GS_Lobby
{
    public void Enter()
    {
    }
}

public class GS_Generating
{
    public void Enter()
    {
    }
}

public class RundownManager
{
    public static RundownManager Current { get; set; }
    public ExpeditionInTierData m_activeExpedition;
}

public class ElevatorRide
{
    public static ElevatorRide Current { get; set; }
    public bool m_cargoCageInUse;
}

public class ElevatorCargoCage
{
    /// <summary>
    /// Puts the objective items in the current ride's cage.
    /// </summary>
    public void SpawnObjectiveItemsInLandingArea()
    {
        ElevatorRide.Current.m_cargoCageInUse = true;
    }
}

public class SurvivalWave
{
    public ushort EventID { get; set; }
    public bool Stopped { get; private set; }

    public void OnSpawn()
    {
    }

    public void StopEvent()
    {
        Stopped = true;
    }
}

public class EAB_Birthing
{
    public void OnGaveBirth(EnemyAgent child)
    {
    }
}

public enum eWardenObjectiveStatus
{
    None,
    ReactorShutdown_StartupError,
}

public struct pWardenObjectiveState
{
    public eWardenObjectiveStatus second_status;
}

public class WardenObjectiveManager
{
    public void OnStateChange(pWardenObjectiveState oldState, pWardenObjectiveState newState, bool isRecall)
    {
    }
}
