using UnityEngine;

/// <summary>
/// Class for haste buff. Increases cooldown timing by preset value.
/// Speeds up unit motion at preset value. 
/// </summary>
public class Buff_Haste : BaseBuffEffect 
{
	private float m_CooldownMod = 1.5f;
	
	private float m_UnitSpeedModifier = 0.2f;
	
	#region Init
	/// <summary>
	/// Interface to the Base init buff, which sets type and initializes
	/// the buff. After the init, applies any trait modifiers. 
	/// </summary>
	/// <param name="a_Tower">
	/// A <see cref="TowerNode_Building"/>: The tower to be hit by this buff
	/// </param>
	/// <param name="a_Origin">
	/// A <see cref="BaseBuffNode"/>: The source buff node
	/// </param>
	/// <param name="a_BuffEffect">
	/// A <see cref="GameObject"/>: The buff effect prefab
	/// </param>
	public override void InitBuff (TowerNode_Building a_Tower, BaseBuffNode a_Origin, GameObject a_BuffEffect)
	{
		m_Type = BuffType.HASTE;
		
		base.InitBuff (a_Tower, a_Origin, a_BuffEffect);
		
		// Must run after base init, which sets m_Origin used to find the commander.
		ApplyTrait();
	}
	
	/// <summary>
	/// Gets the trait data of the buff node's owner, and applies relevant traits.
	/// </summary>
	private void ApplyTrait()
	{
		if(GameManager.Instance.m_PlayerList[m_Origin.PlayerID - 1].m_Commander != null)
		{
			TraitData l_CommanderTrait = GameManager.Instance.m_PlayerList[m_Origin.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Hastey_Tactics);
			if(l_CommanderTrait != null && l_CommanderTrait.Level > 0)
			{
				// Per-level increment times level, in percent; for example an increment of 5 at
				// level 2 adds 0.1 to the 0.2 base.
				float l_TempTraitIncrease = CommanderInfoHelper.GetTraitIncrement( TraitID.Hastey_Tactics ) * l_CommanderTrait.Level;
				m_UnitSpeedModifier += l_TempTraitIncrease / 100;
			}
		}
	}
	#endregion
	#region Apply and Remove
	/// <summary>
	/// Inherited method. Called when the buff is applied for
	/// the target. Increases cooldown timing and unit speed.
	/// </summary>
	public override void OnApplyBuff () 
	{
		// Cooldown bonus is only given to towers with a flinger, and removal uses the same check
		// so the sum stays balanced.
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.CooldownMod += m_CooldownMod;
		}
		
		if(m_TargetUnit != null)
		{
			m_TargetUnit.SpeedModifier = m_UnitSpeedModifier;
		}
	}
	
	/// <summary>
	/// Inherited method. Called when the buff is remove from the target. 
	/// </summary>
	public override void OnRemoveBuff ()
	{
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.CooldownMod -= m_CooldownMod;
		}
		if(m_TargetUnit != null)
		{
			m_TargetUnit.SpeedModifier = -m_UnitSpeedModifier;
		}
		
		base.OnRemoveBuff ();
	}
	#endregion
}
