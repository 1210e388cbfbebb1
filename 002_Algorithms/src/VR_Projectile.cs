using UnityEngine;

public class VR_Projectile : MonoBehaviour
{
	private float m_Ticker;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_Ticker += Time.deltaTime;
		transform.Rotate(10f * Time.deltaTime, 0f, 0f);
		// After 5 seconds the projectile is deactivated, not destroyed, so the instance stays in
		// the scene.
		if (m_Ticker > 5f)
		{
			gameObject.SetActive(false);
		}
	}

	private void OnCollisionEnter(Collision collider)
	{
		VR_LizardKnightUnit _Lizard = collider.gameObject.GetComponent<VR_LizardKnightUnit>();
		if (_Lizard != null)
		{
			// Any projectile contact kills, whatever its speed, and m_Health is not used.
			_Lizard.Kill();
		}
	}
}
