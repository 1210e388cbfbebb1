using UnityEngine;

/// <summary>
/// Per-mission shot preferences read by the AI; m_ShotID is public and starts at -1.
/// </summary>
public class AIShotPref : MonoBehaviour
{
	[SerializeField]
	private Projectile m_ProjectileToFire;
	[SerializeField]
	private float m_ShotDeviation = 0.0f;

	[SerializeField]
	private bool m_RandomTarget = false;

	/// <summary>
	/// The range attribute limits only the inspector to 3 to 500; ChangeTowerSettings writes any
	/// value.
	/// </summary>
	[Range(3,500)]
	[SerializeField]
	private float m_ProximityRange = 15.0f;

	[SerializeField]
	private bool m_AttackTowers = true;

	[SerializeField]
	private bool m_AttackUnits = true;

	public int m_ShotID = -1;


	[SerializeField]
	private bool m_Active = true;

	//Gets a Range value
	public float Range
	{
		get{return m_ProximityRange;}
	}
	//Gets a float value for shot deviation
	public float ShotDeviation
	{
		get{return m_ShotDeviation;}
	}
	//Gets a projectile
	public Projectile Projectile
	{
		get{return m_ProjectileToFire;}
	}
	//Gets a bool value for attack tower preference
	public bool AttackTowers
	{
		get{return m_AttackTowers;}
	}
	//Gets a bool value for attack units preference
	public bool AttackUnits
	{
		get{return m_AttackUnits;}
	}
	//Gets or sets a bool value for active value
	public bool Active {get{return m_Active;} set{m_Active = value;}}
	//Gets a bool value for random targets
	public bool RandomTargets
	{
		get{return m_RandomTarget;}
	}

	void Update () {

	}
	
	/// <summary>
	/// Changes only the range and leaves the tower and unit targeting as they were.
	/// </summary>
	public void ChangeTowerSettings(float a_Prox)
	{
		m_ProximityRange = a_Prox;
	}
	
	public void ChangeTowerSettings(float a_Prox, bool a_AttackTowers, bool a_AttackUnits)
	{

		m_ProximityRange = a_Prox;
		m_AttackTowers = a_AttackTowers;
		m_AttackUnits = a_AttackUnits;
	}
}
