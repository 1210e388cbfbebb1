/*
 * Slides the renderer's texture horizontally by half the given value, clamped to 0 to 1. Update
 * feeds it time/10, so the full offset is reached at 20 seconds.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		SetBar(Time.time / 10f);
	}
	
	public void SetBar(float v)
	{
		float quadPercentage = 0;
		
		quadPercentage = Mathf.Clamp01(v / 2f);
		
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(quadPercentage, 0);
	}
}
