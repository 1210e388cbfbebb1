/*
 * Plain, non-MonoBehaviour base for a buff on a tower or unit. BaseBuffNode builds one through
 * GetBuffEffect, and InitBuff ties it to a target, an origin and an optional visual. CheckBuff
 * removes it once the origin is gone or the target leaves a non-global origin's radius. Subclasses
 * hook OnApplyBuff and OnRemoveBuff.
 */
using UnityEngine;

public class BaseBuffEffect  {

	#region Protected Variables

	protected TowerNode_Building m_Target;
	protected BaseBuffNode m_Origin;
	protected GameObject m_BuffEffect;
	protected UnitAI m_TargetUnit;
	protected bool m_RequiresOrigin;

	[SerializeField] protected BuffType m_Type;

	#endregion

	#region Accessor

	public BuffType BuffType {
		get { return m_Type; }
	}


	#endregion


	public virtual void InitBuff(TowerNode_Building a_Tower, BaseBuffNode a_Origin, GameObject a_BuffEffect ) {
		m_Target = a_Tower;
		m_Origin = a_Origin;
		m_BuffEffect = a_BuffEffect;
		// May be null for targets without a UnitAI component.
		m_TargetUnit = m_Target.GetComponent<UnitAI>();

		// The visual is moved onto the target and parented to it, so it follows the target and is
		// carried along with it.
		if ( m_BuffEffect != null ) {
			m_BuffEffect.transform.position = m_Target.transform.position;
			m_BuffEffect.transform.parent = m_Target.transform;
			m_BuffEffect.SetActive( true );
		}

		OnApplyBuff();
	}

	public virtual void OnApplyBuff() {

	}

	public virtual void OnRemoveBuff() {
		// Removal is keyed by BuffType, matching BaseBuffNode's rule of at most one buff of each
		// type per target.
		m_Target.RemoveBuff( this.BuffType );
		if ( m_BuffEffect != null ) {
			GameObject.Destroy( m_BuffEffect );
		}
	}

	public void CheckBuff() {
		if ( m_Origin == null ) {
			OnRemoveBuff();
			return;
		}
		if ( Vector3.Distance( m_Target.transform.position, m_Origin.transform.position )> m_Origin.Radius && !m_Origin.Global ) {
			OnRemoveBuff();
		}
	}

	/// <summary>
	/// Gets the buff effect class of type a_Type
	/// </summary>
	/// <returns>The buff effect.</returns>
	/// <param name="a_Type">A type.</param>
	public static BaseBuffEffect GetBuffEffect(BuffType a_Type ) {
		switch ( a_Type ) {
			case BuffType.DAMAGE:
				return new Buff_Damage();
			case BuffType.HASTE:
				return new Buff_Haste();
			case BuffType.FREEZE:
				return new Buff_Freeze();
			case BuffType.MADNESS:
				return new Buff_Madness();
			case BuffType.HEX:
				return new Buff_Hex();
			case BuffType.DAZED:
				return new Buff_Dazed();
			case BuffType.BOGGED:
				return new Buff_Bogged();
			// Unknown types are logged and fall back to a damage buff, so callers always get a
			// non-null effect.
			default:
				Debug.LogError( "Buff Type of [ "+a_Type.ToString()+ " ] Not Found." );
				return new Buff_Damage();
		}
	}

}
