using UnityEngine;

/// <summary>
/// A UISprite ring whose fillAmount shows remaining time, or animates filling or emptying.
/// </summary>
public class TimerRing : MonoBehaviour
{
	private void Awake()
	{
		if( m_TimeBar == null )
		{
			m_TimeBar = gameObject.GetComponent<UISprite>();
		}
	}

	public void SetTimeRemaining(float a_CurrentTime)
	{			
		// For example, with a total of 10 and 4 remaining, elapsed is 6 and fill is 1 − 6/10 =
		// 0.4.
		float timeElapsed = m_TotalDuration - a_CurrentTime;

		// When nothing has elapsed the ring shows empty, not full. This also avoids 0/0 when the
		// total is 0.
		if(timeElapsed == 0)
		{
			m_TimeBar.fillAmount = 0;
		}
		else
		{
			m_TimeBar.fillAmount = 1 - (( timeElapsed )/(m_TotalDuration) );
		}
	}
	//This function will start to make the ring fill/empty over a given amount of time and in a certain colour
	//Use: call this function and set fill to true or false
	//Colours MUST be set in the inspector
	public void StartBarFillBehaviour(float a_Duration, bool a_Refilling, float a_Delay = 0)
	{
		m_FillTimeTarget = a_Duration;
		m_TimeBar.color = Color.gray;

		// A negative start time holds the lerp at its start value until the delay has passed. For
		// example, a delay of 0.5 gives no motion for half a second.
		m_RefillTime = 0 - a_Delay;

		if(a_Refilling)
		{
			m_Refilling = true;
			m_TimeBar.color = m_FillingColor ;
		}
		else
		{
			// Neither flag is cleared here, so if a fill was already running when an empty starts,
			// both flags end up set, and the fill wins.
			m_Emptying = true;
			m_TimeBar.color = m_EmptyingColor ;
		}
	}

	//Once the behaviour starts, this will manage the interpolative filling of the bar
	private void ManageBar()
	{			
		//Assume that this is refilling
		float fromValue = 0;
		float toValue = 1;

		//Otherwise
		if(!m_Refilling && m_Emptying)
		{
			// The start point is re-read from the current fill every frame, which makes the
			// emptying ease out rather than move linearly.
			fromValue = m_TimeBar.fillAmount;
			toValue = 0;
		}

		m_RefillTime += Time.deltaTime;
		m_TimeBar.fillAmount = Mathf.Lerp(fromValue, toValue, (m_RefillTime/m_FillTimeTarget));
		
		// Lerp clamps t, so the exact end value is always reached once m_RefillTime is at least
		// m_FillTimeTarget.
		if(m_TimeBar.fillAmount == toValue)
		{
			m_Refilling = false;
			m_Emptying = false;
		}
	}

	private void Update()
	{		
		if(m_Refilling || m_Emptying)
		{
			ManageBar();
		}
	}


	public int TotalDuration
	{
		get
		{
			return m_TotalDuration;
		}
		set
		{
			m_TotalDuration = value;
		}
	}

	public UISprite m_TimeBar;

	private bool m_Refilling;
	private bool m_Emptying;

	public float m_FillTimeTarget = 1.5f;
	public float m_RefillTime;

	public int m_TotalDuration;
	
	public Color m_FillingColor = Color.gray;
	public Color m_EmptyingColor = Color.green;
}
