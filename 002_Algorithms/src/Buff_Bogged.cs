using UnityEngine;

/// <summary>
/// Class for bogged buff. 
/// Reduces cooldown and shooting strength modifiers by
/// preset values. Reduces unit speed by 50 percent.
/// </summary>
public class Buff_Bogged : BaseBuffEffect 
{
	/// <summary>
	/// Applied additively so removal subtracts exactly the same amount; stacking several buffs
	/// keeps the sum consistent.
	/// </summary>
	private const float m_CooldownMod = -0.45f;
	private const float m_StrengthMod = -0.6f;
	
	private const float m_UnitSpeedMod = -0.5f;

	#region Init
	/// <summary>
	/// Interface to the Base init buff, which sets type and initializes
	/// the buff. 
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
		m_Type = BuffType.BOGGED;
		
		base.InitBuff(a_Tower, a_Origin, a_BuffEffect);
	}
	#endregion
	
	#region On Apply and Remove
	/// <summary>
	/// Inherited method. Gets called when the buff is applied on the target.
	/// Adds reduced modifiers. 
	/// </summary>
	public override void OnApplyBuff () 
	{
		m_Target.CooldownMod += m_CooldownMod;
		
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.m_TowerNodeFlinger.ShotStrengthMod += m_StrengthMod;
		}
		
		if(m_TargetUnit != null)
		{
			// Unit speed is assigned, not added, so the last speed buff applied wins.
			m_TargetUnit.SpeedModifier = m_UnitSpeedMod;
		}
		
	}
	
	/// <summary>
	/// Interface to destroy the buff effects prefab and clean from
	/// the buff list. 
	/// </summary>
	public override void OnRemoveBuff ()
	{
		m_Target.CooldownMod -= m_CooldownMod;
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.m_TowerNodeFlinger.ShotStrengthMod -= m_StrengthMod;
		}
		
		if(m_TargetUnit != null)
		{
			// Removal writes a fixed +0.5, the negation of m_UnitSpeedMod, as the reverse of the
			// -0.5 set on apply.
			m_TargetUnit.SpeedModifier = 0.5f;
		}
		base.OnRemoveBuff();
	}
	#endregion
}
