/*
 * Holds one match's rules as inspector fields: turn and timer settings, unit speed, cooldown,
 * optional modes and the game mode. Both SetConditions overloads copy the same twelve fields, from
 * arguments or from another instance; neither touches m_GameTimer, m_ScoreLimit, m_TimeLimit or
 * the victory condition.
 */
using UnityEngine;

public class GameConditions : MonoBehaviour
{
	public enum GameModeType
	{
		Single_Story,
		Single_Skirmish,
		Local_Hotseat,
		Local_Splitscreen,
        Online_Skirmish,
		Campaign
	}

    public enum VictoryConditionType
    {
        Annihilation,
        ScoreLimit
    }

	public bool m_TurnBased = true;

	public bool m_TurnTimeLimits = false;

	public int m_TurnDuration = 15;

	public float m_UnitSpeed = 0.2f;

	public float m_CooldownMod = 0f;

	public float m_GameTimer = 0.0f;

	public int m_ScoreLimit = 20;

	public float m_TimeLimit = 600f;

	/// <summary>
	/// When set, GamePiece.DestroyForward returns at the first living linked tower piece instead of
	/// spreading destruction further.
	/// </summary>
	public bool m_OrphanMode = false;

	/// <summary>
	/// When set, GamePiece.DestroyForward deactivates linked tower pieces, showing them neutral,
	/// rather than destroying them.
	/// </summary>
	public bool m_DebrisMode = false;

	public bool m_FogOfWar = true;

	public bool m_FriendlyFire = false;

    public int m_ShotLimit = 1;

    public bool m_MysteryTowers = false;

	public GameModeType m_GameMode = GameModeType.Single_Skirmish;

    private VictoryConditionType m_VictoryConditionType;

    public VictoryConditionType VictoryCondition
    {
        get { return m_VictoryConditionType; }
        set { m_VictoryConditionType = value; }
    }

    /// <summary>
    /// The a_FogOfWar default is false while the field starts true, so a call without that argument
    /// turns fog of war off.
    /// </summary>
    public void SetConditions(
		 bool a_TurnBased = true,
		 bool a_TurnTimeLimits = false,
		 int a_TurnDuration = 15,
		 float a_UnitSpeed = 0.2f,
		 float a_CooldownMod = 0f,
		 bool a_OrphanMode = false,
		 bool a_DebrisMode = false,
		 bool a_FogOfWar = false,
		 bool a_FriendlyFire = false,
		int a_ShotLimit = 1,
		bool a_MysteryTowers = false,
		GameModeType a_GameMode = GameModeType.Single_Skirmish)
	{
		m_TurnBased = a_TurnBased;
		m_TurnTimeLimits = a_TurnTimeLimits;
		m_TurnDuration = a_TurnDuration;
		m_UnitSpeed = a_UnitSpeed;
		m_CooldownMod = a_CooldownMod;
		m_OrphanMode = a_OrphanMode;
		m_DebrisMode = a_DebrisMode;
		m_FogOfWar = a_FogOfWar;
		m_FriendlyFire = a_FriendlyFire;
        m_ShotLimit = a_ShotLimit;
        m_MysteryTowers = a_MysteryTowers;
		m_GameMode = a_GameMode;
	}

	/// <summary>
	/// Fields are copied by value, so later changes to either instance don't affect the other.
	/// </summary>
	public void SetConditions(GameConditions a_Conditions)
	{
		m_TurnBased = a_Conditions.m_TurnBased;
		m_TurnTimeLimits = a_Conditions.m_TurnTimeLimits;
		m_TurnDuration = a_Conditions.m_TurnDuration;
		m_UnitSpeed = a_Conditions.m_UnitSpeed;
		m_CooldownMod = a_Conditions.m_CooldownMod;
		m_OrphanMode = a_Conditions.m_OrphanMode;
		m_DebrisMode = a_Conditions.m_DebrisMode;
		m_FogOfWar = a_Conditions.m_FogOfWar;
		m_FriendlyFire = a_Conditions.m_FriendlyFire;
        m_ShotLimit = a_Conditions.m_ShotLimit;
        m_MysteryTowers = a_Conditions.m_MysteryTowers;
		m_GameMode = a_Conditions.m_GameMode;
	}
}
