using UnityEngine;

/// <summary>
/// Tuning values read by the other tech-tree elements through m_refSettingsComponent. Durations
/// should be above 0.
/// </summary>
public class TechTreeUIElement_Settings : TechTreeUIElement {
	
	public float m_fIconScale_Min = 0.93f;
	public float m_fIconScale_Max = 1.13f;
	public float m_fIconScale_StepDelta = 0.2f;
	
	public float m_fIconAlpha_Min = 0.3f;
	public float m_fIconAlpha_Max = 1f;
	
	public float m_fIconTweenDuration = 0.2f;
	
	public int	m_iIconUpdatePropogationFactor = 1; // How many icons either side of selected weapon/unit are updated during slide
	
	public float m_fNodeSelectedPanFactor = 1f;
	public float m_fTreePanDuration = 1f;
	public float m_fInfoPanelTweenDuration = 1f;
	public float m_fIconPickRaycastDistance = 20f;
}
