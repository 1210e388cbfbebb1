/*
 * Drives the turn wheel: setup sizes the timer ring and the arrow, and each new turn shows the
 * player's name, turns the arrow to them and runs a countdown that refills the timer bar.
 */
using UnityEngine;
using System.Collections;

public class SplitScreen_TurnWheel : MonoBehaviour
{
    public TimerRing m_TimeRing;
    public UILabel m_WheelLabel;
    public TurnWheel_Arrow m_Arrow;
    protected string m_CurrentLabelMessage;
        
    public void SetupTurnWheel(int a_TurnLimit, int a_NumberOfPlayers, int a_CurrentPlayer = 0, int a_CurrentTime = 30)
    {
		m_Arrow.Initialize(a_NumberOfPlayers);
        m_TimeRing.m_TotalDuration = a_TurnLimit;
		m_TimeRing.m_TimeBar.fillAmount = 0.0f;
        m_TimeRing.SetTimeRemaining(a_CurrentTime);
    }

    public void StartNewTurn(Player a_Player, int a_CurrentTime = 0)
    {
        m_WheelLabel.text = a_Player.m_PlayerName  + "'s Turn";

        // The coroutine runs up to its first yield at once, so it saves the "Name's Turn" text set
        // above and restores it afterwards.
        StartCoroutine( StartCountdown( 3 ) );

        m_Arrow.ChangePlayer( a_Player );
    }

    private IEnumerator StartCountdown( int a_CountDownDuration )
    {
        m_CurrentLabelMessage = m_WheelLabel.text;

        // Refill the bar if it has emptied partially.
        if ( m_TimeRing.m_TimeBar.fillAmount != 0.0f )
        {
            // With a duration of 3 and a partly full bar, "2" shows during the refill and the loop
            // then shows 2 and 1; an empty bar gives 3, 2, 1.
            m_TimeRing.StartBarFillBehaviour( 1.0f, true );
            m_WheelLabel.text = ( a_CountDownDuration - 1 ).ToString();
            a_CountDownDuration--;
            yield return new WaitForSeconds( 1.0f );
        }

        m_TimeRing.StartBarFillBehaviour(1.5f, true);

        for ( int i = a_CountDownDuration; i > 0; --i )
        {
            m_WheelLabel.text = i.ToString();
            yield return new WaitForSeconds( 1f );
        }

        m_WheelLabel.text = m_CurrentLabelMessage;
        m_TimeRing.m_TimeBar.color = m_TimeRing.m_EmptyingColor;

        yield return null;
    }

    public void EndTurn()
    {
    }
}
