using UnityEngine;

/// <summary>
/// Class for hex buff. Reduces cooldown and shooting strength modifier by
/// preset values. Reduces unit speed by preset value.
/// </summary>
public class Buff_Hex : BaseBuffEffect 
{
	/// <summary>
	/// Negative modifiers added on apply and subtracted on removal.
	/// </summary>
	private const float m_CooldownMod = -0.25f;
	
	private const float m_StrengthMod = -0.5f;
	
	private const float m_UnitSpeedMod = -0.4f;
	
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
		m_Type = BuffType.HEX;
		
		base.InitBuff(a_Tower, a_Origin, a_BuffEffect);
	}
	#endregion
	#region On Apply and Remove
	/// <summary>
	/// Inherited method. Gets called when the buff is applied on the target.
	/// Adds slight cooldown and shooting strength modifiers.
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
			// Removal writes +0.4, the negation of m_UnitSpeedMod.
			m_TargetUnit.SpeedModifier = 0.4f;
		}
		
		base.OnRemoveBuff ();
	}
	#endregion
}
