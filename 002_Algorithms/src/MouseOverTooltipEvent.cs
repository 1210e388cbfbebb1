/*
 * Shows the shared MouseOverTooltip label with m_Message while this object is hovered, and clears
 * it when hover ends. Each hover start or end is handled once.
 */
using UnityEngine;

public class MouseOverTooltipEvent : MonoBehaviour
{
	private bool m_IsShown;
	public string m_Message;

	private void OnHover(bool a_Hovering)
	{
		// m_IsShown ignores repeated hover events of the same kind, so the tooltip is only moved
		// and filled once per hover.
		if(a_Hovering && !m_IsShown)
		{
			MouseOverTooltip.m_Instance.m_ToolTipInfo.gameObject.SetActive(true);
			MouseOverTooltip.m_Instance.m_ToolTipInfo.text = m_Message;
			// The tooltip takes this object's world position, then moves 40 units up in its local
			// space.
			MouseOverTooltip.m_Instance.gameObject.transform.position = gameObject.transform.position;
			MouseOverTooltip.m_Instance.gameObject.transform.localPosition += new Vector3(0f, 40.0f, 0f);
			m_IsShown = true;
		}
		else if(!a_Hovering && m_IsShown)
		{
			MouseOverTooltip.m_Instance.m_ToolTipInfo.text = string.Empty;
			MouseOverTooltip.m_Instance.m_ToolTipInfo.gameObject.SetActive(false);
			m_IsShown = false;
		}
	}
}
