/*
 * Holds a label and three console strings; Start only checks the label for null.
 */
using UnityEngine;

public class ConsoleLabelSwitcher : MonoBehaviour
{
	public UILabel m_Label;

	public string m_XboxOneString;
	public string m_PS4String;
	public string m_WiiUString;

	void Start ()
	{
		if(m_Label != null)
		{
		}
	}
}
