using UnityEngine;

/// <summary>
/// Class for dazed buff. 
/// Reduces cooldown and shooting power modifiers by
/// preset values.
/// </summary>
public class Buff_Dazed : BaseBuffEffect 
{
	/// <summary>
	/// Both values are negative and undone by subtracting the same constant on removal.
	/// </summary>
	private const float m_CooldownMod = -0.1f;
	
	private const float m_StrengthMod = -0.2f;
	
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
		m_Type = BuffType.DAZED;
		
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
		
		base.OnRemoveBuff();
	}
	#endregion
}
