using UnityEngine;

/// <summary>
/// Screen gamma, 0.5 to 1.5 (1 = unchanged), handed to the shaders as the global "_GlobalGamma".
/// </summary>
public static class Gamma
{
	private static float m_GlobalGamma = 1f;

	/// <summary>
	/// The gamma in use; a set value is clamped to 0.5..1.5.
	/// </summary>
	public static float GlobalGamma
	{
		get { return m_GlobalGamma; }
		set
		{
			m_GlobalGamma = Mathf.Clamp(value, 0.5f, 1.5f);
			Shader.SetGlobalFloat("_GlobalGamma", m_GlobalGamma);
		}
	}
}
