using UnityEngine;

/// <summary>
/// Class for freeze buff. Reduces cooldown timing by preset value.
/// Freezes unit motion at preset value. 
/// </summary>
public class Buff_Freeze : BaseBuffEffect 
{
	private const float m_CooldownMod = -0.5f;
	
	/// <summary>
	/// Apply sets -0.3 and removal sets +0.3; the modifier is overwritten rather than restored.
	/// </summary>
	private const float m_UnitSpeedMod = -0.3f;
	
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
		m_Type = BuffType.FREEZE;
		
		base.InitBuff(a_Tower, a_Origin, a_BuffEffect);
	}
	#endregion
	#region On Apply and Remove
	/// <summary>
	/// Inherited method. Called when the buff is applied for
	/// the target. Reduces cooldown timing and unit speed.
	/// </summary>
	public override void OnApplyBuff () 
	{
		m_Target.CooldownMod += m_CooldownMod;
		
		if(m_TargetUnit != null)
		{
			m_TargetUnit.SpeedModifier = m_UnitSpeedMod;
		}
	}
	
	/// <summary>
	/// Interface for destroying the buff effect when it's over.
	/// </summary>
	public override void OnRemoveBuff ()
	{
		m_Target.CooldownMod -= m_CooldownMod;
		
		if(m_TargetUnit != null)
		{
			m_TargetUnit.SpeedModifier = -m_UnitSpeedMod;
		}
		
		base.OnRemoveBuff ();
	}
	#endregion
}
