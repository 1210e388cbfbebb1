using UnityEngine;

/// <summary>
/// This is a singleton.
/// </summary>
public class MouseOverTooltip : MonoBehaviour
{
	public static MouseOverTooltip m_Instance;
	public UILabel m_ToolTipInfo;

	/// <summary>
	/// Each Awake overwrites the static reference, so the last instance to wake becomes the shared
	/// tooltip.
	/// </summary>
	private void Awake()
	{
		m_Instance = this;
	}
}
