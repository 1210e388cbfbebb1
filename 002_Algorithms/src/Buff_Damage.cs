using UnityEngine;
/// <summary>
/// Class for damage buff. Increases shooting damage by preset value.
/// Increases unit damage modifier by preset value. 
/// </summary>
public class Buff_Damage : BaseBuffEffect 
{
	private TraitData m_RangeTrait;
	
	private float m_DamageIncrease = 0.3f;
	private float m_UnitDamageIncrease = 0.1f;
	private float m_TraitRangeIncrease = 5;
	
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
		m_Type = BuffType.DAMAGE;
		
		base.InitBuff (a_Tower, a_Origin, a_BuffEffect);
	}
	#endregion
	
	#region Apply and Remove
	/// <summary>
	/// Inherited method. Called when the buff is applied for
	/// the target. Adds the shot strength and unit damage modifier
	/// </summary>
	public override void OnApplyBuff () 
	{
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.m_TowerNodeFlinger.DamageMod += m_DamageIncrease;
			// PlayerID is 1-based; the player list is 0-based.
			if(GameManager.Instance.m_PlayerList[m_Target.m_HitPoints.PlayerID - 1].m_Commander != null)
			{
    			// The trait is cached so removal undoes the range bonus only when it was granted
    			// on apply.
    			m_RangeTrait = GameManager.Instance.m_PlayerList[m_Target.m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Calibration_Master);
    			if(m_RangeTrait != null && m_RangeTrait.Level > 0)
    			{
	    			m_Target.m_TowerNodeFlinger.RangeMod += m_TraitRangeIncrease;
    			}
			}
		}
		if(m_TargetUnit != null)
		{
			// Assigned, not added; removal writes the negated value.
			m_TargetUnit.DamageModifier =  m_UnitDamageIncrease;
		}
	}
	
	/// <summary>
	/// Interface to destroy the buff effects prefab and clean from
	/// the buff list. 
	/// </summary>
	public override void OnRemoveBuff ()
	{
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.m_TowerNodeFlinger.DamageMod -= m_DamageIncrease;
			// Reads the trait cached at apply time, so a level change in between does not
			// unbalance RangeMod.
			if(m_RangeTrait != null && m_RangeTrait.Level > 0)
			{
    			m_Target.m_TowerNodeFlinger.RangeMod -= m_TraitRangeIncrease;
			}
		}
		if(m_TargetUnit != null)
		{
			m_TargetUnit.DamageModifier = -m_UnitDamageIncrease;
		}
		
		base.OnRemoveBuff();
	}
	#endregion
}
