/*
 * Animates a row of dots while a button is hovered and resets them when the hover ends. Start
 * disables this object if the button is inactive. Otherwise DotEffect steps every 0.5 /
 * m_Intensity seconds, e.g. 0.25 s at intensity 2, starting a ping-pong alpha tween on one dot at
 * a time.
 */
using UnityEngine;
using System.Collections;


public class FlashyDotEffect : MonoBehaviour {
	/*******************************
	 *          Variables          *
	 ******************************/
	public UISprite[] m_Dots;
	public UIButton m_ConnectedButton;
	
	public float m_Intensity = 1f;
	
	private int m_CurrentDot = 0;
	private bool m_AlphaDown = true;
	private bool m_Active = false;
	

	void Start()
	{
		if (!m_ConnectedButton.gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
			return;
		}
		StartCoroutine(DotEffect());
	}
	
	IEnumerator DotEffect()
	{
		while(enabled)
		{	
			if (m_Dots.Length > 0 && m_ConnectedButton.state == UIButtonColor.State.Hover)
			{
				m_Active = true;
				float _TweenAmount = (m_AlphaDown) ? 0 : 1;
				TweenAlpha.Begin( m_Dots[m_CurrentDot].gameObject, 0.8f, _TweenAmount, UITweener.Style.PingPong);
	
				m_CurrentDot++;
				// After the last dot, the tween target flips between 0 and 1 and the sequence
				// restarts at the first dot.
				if (m_CurrentDot >= m_Dots.Length)
				{
					m_AlphaDown = !m_AlphaDown;
					m_CurrentDot = 0; 
				}
			}
			else if (m_Active)
			{
				//Stop all dots, reset motion
				for (int i = 0; i < m_Dots.Length; ++i)
				{
					// Runs only after an active phase: tweens are stopped and every dot returns to
					// full alpha, so the next hover starts from dot 0, fading down.
					if (m_Dots[i].GetComponent<TweenAlpha>() != null)
						m_Dots[i].GetComponent<TweenAlpha>().enabled = false;
					m_Dots[i].alpha = 1;
				}
				
				m_CurrentDot = 0;
				m_AlphaDown = true;
				m_Active = false;
			}
			
			yield return new WaitForSeconds(0.5f/m_Intensity);
		}
	}
}
