/*
 * Shows the network ping as a number and as four coloured bars. While the object is enabled, each
 * OnPingReceived event from NetworkInstance calls SetLatency.
 */
using UnityEngine;

public class LatencyUIManager : MonoBehaviour
{
	public const float LatencyMax = 500f;
	public UISprite[] m_LatencyBars;

	public Color32 m_Low_MidLatency;
	public Color32 m_Mid_HighLatency;
	public Color32 m_HighLatency;
	public Color32 m_DeadLatencyColor;

	public UILabel m_LatencyCounter;

	void Awake ()
	{

	}

	void OnEnable ()
	{
		NetworkInstance.OnPingReceived += SetLatency;
	}

	void OnDisable ()
	{
		NetworkInstance.OnPingReceived -= SetLatency;
	}

	public void SetLatency (double a_Latency)
	{
		m_LatencyCounter.text = a_Latency.ToString("N0");

		// Adds one bar for each 166.66 ms below 500, rounded, so 0 ms gives 4 bars, 250 ms gives
		// 3, and 500 ms or more gives 1.
		int barCount = 1 + Mathf.RoundToInt(Mathf.Clamp(LatencyMax - (float)a_Latency, 0f, LatencyMax) / 1.6666f / 100f);

		Color32 color = Color.white;
		switch(barCount)
		{
		case 1:
			color = m_HighLatency;
			break;
		case 2:
			color = m_Mid_HighLatency;
			break;
		case 3:
		case 4:
			color = m_Low_MidLatency;
			break;
		}

		// Bars beyond barCount take the dead colour.
		for(int i = 0; i < 4; i++)
		{
			if(i < barCount)
			{
				m_LatencyBars[i].color = color;
			}
			else
			{
				m_LatencyBars[i].color = m_DeadLatencyColor;
			}
		}
	}
}
