using UnityEngine;

/// <summary>
/// One row of the control scheme list: holds its scheme and shows its name and selection.
/// </summary>
public class ControlSchemeItem : MonoBehaviour
{
	public ControlScheme m_SchemeActual;
	/// <summary>
	/// Shown while this row is the selected scheme.
	/// </summary>
	public UISprite m_SelectionSprite;
	public UILabel m_SchemeNameLabel;

	/// <summary>
	/// Holds the scheme and shows its name.
	/// </summary>
	public void Initialize(ControlScheme a_Scheme)
	{
		m_SchemeActual = a_Scheme;
		if (m_SchemeNameLabel != null)
		{
			m_SchemeNameLabel.text = a_Scheme.m_Name;
		}
	}
}
