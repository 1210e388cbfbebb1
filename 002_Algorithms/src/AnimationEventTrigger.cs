/*
 * Runs configured delegates from animation events, either the entry chosen by m_ActionIndex
 * truncated to an int, or one picked by index.
 */
using UnityEngine;

public class AnimationEventTrigger : MonoBehaviour
{
	public float m_ActionIndex;
	public EventDelegate[] m_ActionToTrigger;


    public void TriggerAction()
	{
		if(m_ActionToTrigger != null)
		{
			m_ActionToTrigger[(int)m_ActionIndex].Execute();
		}
	}
	
	public void TriggerSpecificAction(int a_Index)
	{
		if(m_ActionToTrigger != null)
		{
			m_ActionToTrigger[a_Index].Execute();
		}
	}
}
