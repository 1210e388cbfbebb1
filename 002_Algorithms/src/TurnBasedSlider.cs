/*
 * Shows one slider per player for a turn-based timer. NewTurn relabels the sliders starting from
 * the current player and fills that player's bar. Once the bar is full, Update drains it as the
 * turn time runs out. Initialise must run first, because Update and NewTurn do nothing until it
 * has.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TurnBasedSlider : MonoBehaviour
{
	private int m_Duration;
	public PlayerSlider[] m_PlayerSliders;
	
	private bool m_Initialised;
	
	public void Initialise(List<Player> a_Players, int a_Duration)
	{
		m_Duration = a_Duration;
		
		for (int i = 0; i < a_Players.Count; i++)
		{
			// Sliders are matched to players by index.
			m_PlayerSliders[i].Initialise(a_Players[i]);
		}
		
		gameObject.SetActive(true);
		
		m_Initialised = true;
		
		// With two or three players, a delayed layout pass widens and spreads the sliders. Other
		// counts keep the scene layout.
		if (a_Players.Count == 2)
		{
			HelperFunctions.CallFunctionDelayed(SetUpForTwoPlayers, 1);
		}
		else if (a_Players.Count == 3)
		{
			HelperFunctions.CallFunctionDelayed(SetUpForThreePlayers, 1);
		}
	}
	
	[ContextMenu("2 player test")]
	private void SetUpForTwoPlayers()
	{
		// The sliders end up twice their original width. For width 100: half is 50, slider 0 moves
		// right 50, slider 1 moves right 150, and both become 200 wide.
		float width = m_PlayerSliders[0].m_Widget.width / 2f;

		Vector3 pos = m_PlayerSliders[0].transform.localPosition;
		pos.x += width;
		m_PlayerSliders[0].transform.localPosition = pos;

		pos = m_PlayerSliders[1].transform.localPosition;
		pos.x += 3 * width;
		m_PlayerSliders[1].transform.localPosition = pos;

		m_PlayerSliders[0].m_Widget.width = (int)Mathf.Round(4 * width);
		m_PlayerSliders[1].m_Widget.width = (int)Mathf.Round(4 * width);
	}

	[ContextMenu("3 player test")]
	private void SetUpForThreePlayers()
	{
		// For width 100: half is 50, the shifts are about 16.7, 50 and 83.3, and each slider
		// becomes round(133.3) = 133 wide.
		float width = m_PlayerSliders[0].m_Widget.width / 2f;

		Vector3 pos = m_PlayerSliders[0].transform.localPosition;
		pos.x += width / 3f;
		m_PlayerSliders[0].transform.localPosition = pos;

		pos = m_PlayerSliders[1].transform.localPosition;
		pos.x += width;
		m_PlayerSliders[1].transform.localPosition = pos;

		pos = m_PlayerSliders[2].transform.localPosition;
		pos.x += 5f * width / 3f;
		m_PlayerSliders[2].transform.localPosition = pos;

		m_PlayerSliders[0].m_Widget.width = (int)Mathf.Round(8f * width / 3f);
		m_PlayerSliders[1].m_Widget.width = (int)Mathf.Round(8f * width / 3f);
		m_PlayerSliders[2].m_Widget.width = (int)Mathf.Round(8f * width / 3f);
	}

	public bool m_IsTimerRunning;
	private float m_Remaining;
	private int m_CurrentPlayerIndex;
	private void Update()
	{
		// The countdown runs only after FillUpBar has set the timer running, and only while shots
		// remain.
		if (m_Initialised && m_IsTimerRunning && GameManager.Instance.m_ShotsRemaining > 0)
		{	
			if (m_Remaining > 0)
			{
				// Shows the fraction of turn time left, e.g. 3 s remaining of 10 gives 0.3.
				m_PlayerSliders[m_CurrentPlayerIndex].UpdateSlider(m_Remaining / m_Duration);
				m_Remaining -= Time.deltaTime;
				
				// Once the time drops below zero the timer stops and the bar is shown empty.
				if (m_Remaining < 0)
				{
					m_IsTimerRunning = false;
					m_PlayerSliders[m_CurrentPlayerIndex].UpdateSlider(0);
				}
			}
		}
	}

	private int m_NumSetText = 0;
	public void NewTurn(int a_CurrentPlayerIndex)
	{
		if (m_Initialised)
		{
			m_CurrentPlayerIndex = a_CurrentPlayerIndex;
			
			int index = m_CurrentPlayerIndex;
			
			m_NumSetText = 0;
			
			// Visits four slots starting at the current player and wrapping around. With current
			// index 2 and all slots filled, the order is 2, 3, 0, 1: slot 2 gets " - Turn", slot 3
			// gets " - Next", and 0 and 1 get " - Waiting".
			for (int attemptIndex = 0; attemptIndex < 4; attemptIndex++)
			{
				UpdatePlayerSlider(index);
				
				index = (index + 1) % 4;
			}
			
			StartCoroutine(FillUpBar(0.5f));
		}
	}

	private string GetNextEndText(int a_NumSet)
	{
		switch (a_NumSet)
		{
			case 0: return " - Turn";
			case 1: return " - Next";
			default: return " - Waiting";
		}
	}
	
	private void UpdatePlayerSlider(int a_Index)
	{
		// Empty slots are skipped without using up a label, so the labels follow only the players
		// present.
		if (m_PlayerSliders[a_Index].m_Player != null)
		{
			m_PlayerSliders[a_Index].m_Label.text = m_PlayerSliders[a_Index].m_Player.m_PlayerName + GetNextEndText(m_NumSetText);
			++m_NumSetText;

			m_PlayerSliders[a_Index].UpdateSlider(0);
		}
	}

	//minor duplication of work to player sliders, but maintaining the existing bars until we make a new player slider class
	private IEnumerator FillUpBar(float a_Duration)
	{
		m_PlayerSliders[m_CurrentPlayerIndex].m_SlidingSprite.invert = false;
		
		float startTime = Time.time;
		
		// Fills the bar from 0 to 1 over the given duration.
		while (Time.time - startTime < a_Duration)
		{
			float percentage = (Time.time - startTime)/a_Duration;
			m_PlayerSliders[m_CurrentPlayerIndex].UpdateSlider(percentage);
			
			yield return null;
		}
		
		m_PlayerSliders[m_CurrentPlayerIndex].UpdateSlider(1);
		// Inverting the sprite after the fill makes the countdown drain in the other direction.
		m_PlayerSliders[m_CurrentPlayerIndex].m_SlidingSprite.invert = true;
		
		// The turn timer starts only now, with the full duration, after the bar has filled.
		m_IsTimerRunning = true;
		m_Remaining = m_Duration;
	}
}
