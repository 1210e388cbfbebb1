using UnityEngine;

/// <summary>
/// Class for madness buff. Sets deviation mod with preset value.
/// If target is a cow, change it into mad cow, otherwise
/// randomly makes units go mad.
/// </summary>
public class Buff_Madness : BaseBuffEffect 
{
	/// <summary>
	/// Deviation is added to flinger towers; madness chance is compared against a roll in 0 to 100.
	/// </summary>
	private const float m_DeviationMod = 30.0f;
	private const float m_MadnessChance = 50.0f;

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
		m_Type = BuffType.MADNESS;
		
		base.InitBuff(a_Tower, a_Origin, a_BuffEffect);
	}
	#endregion
	#region On Apply and remove
	/// <summary>
	/// Inherited method. If the target is a building, increase deviation mod.
	/// Otherwise, randomly changes units into mad units. If randomzed value is
	/// less than preset mad chance, target goes mad, otherwise remok the buff. 
	/// </summary>
	public override void OnApplyBuff () 
	{
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.m_TowerNodeFlinger.ShotDeviationMod += m_DeviationMod;
		}
		
		if(m_TargetUnit != null)
		{
			//Cow in pasture making them mad
			if(m_TargetUnit is CowAI)
			{
				// An already mad cow only gets the base removal, skipping this class's removal so
				// madness is not turned off.
				if(!m_TargetUnit.IsMad)
				{
					((m_TargetUnit as CowAI)).m_MadCowOwnerID = m_Origin.PlayerID;
					m_Target.m_HitPoints.ApplyMadness(true);
					if(GameManager.Instance.m_PlayerList[m_Origin.PlayerID - 1].m_IsLocalPlayer)
					{
						GameAchievements.ChangeCowIntoMadCow();
					}
				}
				else 
				{
					base.OnRemoveBuff ();
					return;
				}
			}
			else 
			{
				// Other units making them mad
				float l_Ragemeter = 0;
				// The roll must be the same on every client, so it is derived from the first
				// character of the tower ID plus the caster's seed instead of a random generator.
				l_Ragemeter = DeterministicRandom((int)(char.GetNumericValue(m_TargetUnit.TowerNode_Building.m_TowerID,0)) + m_Origin.RandomSeed, 100);

				// A roll of 50 or more makes the unit mad, so about half of the seeds succeed.
				if(l_Ragemeter >= m_MadnessChance)
				{
					m_Target.m_HitPoints.ApplyMadness(true);
				}
				else
				{
					base.OnRemoveBuff ();
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Determistic random function, that returns a deterministic randomized value
	/// from given input seed value and a range.
	/// </summary>
	/// <param name="a_Seed">
	/// A <see cref="System.Int32"/>: The seed value, in real parameters it should be unit ID converted to int plus the caster's 
	/// random seed.
	/// </param>
	/// <param name="a_Range">
	/// A <see cref="System.Single"/>: Maximum range.
	/// </param>
	/// <returns>
	/// A <see cref="System.Single"/>: Returns the randomized value according to given seed and range.
	/// </returns>
	float DeterministicRandom(int a_Seed, float a_Range)
	{
		// XOR of a fixed constant with the seed, then float remainder; a negative XOR result gives
		// a negative value, which always fails the chance check.
		float l_Value = (66554367 ^ a_Seed) % a_Range;
		return l_Value;
	}
	
	/// <summary>
	/// Inherited method. If target is building, reduces the deviation mod.
	/// If target is a unit, turn off the madness for it.
	/// </summary>
	public override void OnRemoveBuff () 
	{
		if(m_Target.m_TowerNodeFlinger != null)
		{
			m_Target.m_TowerNodeFlinger.ShotDeviationMod -= m_DeviationMod;
		}
		
		if(m_TargetUnit != null)
		{
			m_Target.m_HitPoints.ApplyMadness(false);
		} 
		
		base.OnRemoveBuff ();
	}
	#endregion
}
