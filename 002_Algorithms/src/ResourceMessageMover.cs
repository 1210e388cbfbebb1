/*
 * Slides a UI anchor's vertical offset toward a target. Trigger eases it toward 0.075 for three
 * seconds, after which Update calls Cancel to ease it back toward -0.1 for one second.
 */
using UnityEngine;

public class ResourceMessageMover : MonoBehaviour
{
    protected float m_SeekPos;
    protected float m_SeekTimer;

    protected UIAnchor m_Anchor;

    protected void Start()
    {
        m_Anchor = this.GetComponent<UIAnchor>();
    }

    public void Trigger()
    {
        m_SeekPos = 0.075f;
        m_SeekTimer = 3.0f;
    }

    public void Cancel()
    {
        m_SeekPos = -0.1f;
        m_SeekTimer = 1.0f;
    }

	public void Update()
	{
	    if (m_SeekTimer > 0.0f)
	    {
	        // Each frame closes deltaTime × 5 of the remaining gap. For example, a 0.02-second
	        // frame closes a tenth of it.
	        m_Anchor.relativeOffset.y = Mathf.Lerp(m_Anchor.relativeOffset.y, m_SeekPos, Time.deltaTime * 5.0f);
            m_SeekTimer -= Time.deltaTime;
	    }
	    else if (m_SeekPos > 0.0f)
	    {
	        this.Cancel();
	    }
	}
}
