/*
 * Copies the wind, sway, branch and leaf settings into global shader values and toggles the
 * WIND_ON keyword, so every shader reading those globals shares them.
 */
using UnityEngine;

/// <summary>
/// Runs Start and Update in the editor too, so changes show without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class WindControl : MonoBehaviour
{
	[Header("Wind Properties")]
	public bool enableWind = true;

	public float windStrength = 1;

	public float windSpeed = 2;

	[Range(1, 12)]
	public float windPerturb = 3;
	
	[Header("Tree Sway Properties")]
	[Range(0, 1)]
	public float swayVariation = 0.2f;

	[Range(0, 1)]
	public float swayBack = 0.5f;

	[Header("Tree Branch Properties")]
	[Range(0, 1)]
	public float banchOffset = 1f;

	[Range(0, 1)]
	public float branchMax = 0.5f;

	[Header("Tree Leaf Properties")]
	public float leafSpeed = 1f;

	public float leafScale = 32f;

	public float leafIntensity = 0.5f;



	/// <summary>
	/// Called every frame, so inspector edits take effect at once; when disabled, only the keyword
	/// is switched off and the last globals stay set.
	/// </summary>
	void UpdateWindParameters()
	{
		if (enableWind) {
			Shader.EnableKeyword("WIND_ON");
			Shader.SetGlobalFloat("_WindIntensity", windStrength);
			Shader.SetGlobalFloat("_WindSpeed", windSpeed);
			// The wind direction is this object's yaw, so rotating it steers the wind.
			Shader.SetGlobalFloat("_WindDirection", transform.eulerAngles.y);
			Shader.SetGlobalFloat("_WindPerturb", windPerturb);
			Shader.SetGlobalFloat("_SwayVariation", swayVariation);
			Shader.SetGlobalFloat("_SwayBack", swayBack);
			Shader.SetGlobalFloat("_BranchOffset", banchOffset);
			Shader.SetGlobalFloat("_BranchMax", branchMax);
			Shader.SetGlobalFloat("_LeafSpeed", leafSpeed);
			Shader.SetGlobalFloat("_LeafScale", leafScale);
			Shader.SetGlobalFloat("_LeafIntensity", leafIntensity);
		} else {
			Shader.DisableKeyword("WIND_ON");
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// Draws a five-unit ray along forward, the same yaw sent as the wind direction.
		var direction = transform.TransformDirection(Vector3.forward) * 5f;
		Gizmos.DrawRay(transform.position, direction);
		Gizmos.DrawWireCube(transform.position, Vector3.one);
	}

	void Start()
	{
		UpdateWindParameters();
	}

	void Update()
	{
		UpdateWindParameters();
	}

	/// <summary>
	/// Switching the keyword off on destroy and disable keeps wind from persisting after this
	/// object is gone.
	/// </summary>
	void OnDestroy()
	{
		Shader.DisableKeyword("WIND_ON");
	}

	void OnDisable()
	{
		Shader.DisableKeyword("WIND_ON");
	}
}
