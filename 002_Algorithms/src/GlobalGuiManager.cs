/*
 * Drives the shared overlay that sits above the per-player screens. It shows either the
 * single-screen player boxes or the split-screen splitters and boxes, according to the player
 * count. It also shows the turn-based group, or the score-attack timer or the game time group,
 * according to the game rules. StartGameTimer launches a coroutine that writes the elapsed time to
 * a label every frame; in score-limit games it also writes the remaining time and blinks it.
 * StopGameTimer clears the shared flag, which ends that coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalGuiManager : MonoBehaviour
{
	public bool m_IsForVR;
	public GlobalGuiManager m_VRPrefab;
    public Camera m_Camera;

    //If single screen is plugged in, use these values.
    public UISprite m_HorizontalSplitter;
    public UISprite m_VerticalSplitter;
    public UISprite m_HalfHorizontalSplitter;

    //Splitscreen
    public Transform m_SplitScreenResource;
    public Transform m_SplitScreen_TurnBased;
    public Transform m_ScoreAttack_Timer;
    public Transform m_GameTimeGroup;
    public GameObject m_InGameUIParent;

    //Turn-Based Stuff
    public GameObject m_MyTurnParent;
    public GameObject m_OthersTurnParent;
    public TurnBasedSlider m_TurnBasedSlider;
    public UILabel m_TotalTimeLabel;
    public UILabel m_RemainingTimeLabel;

	public UILabel m_RoundNum;
	public UILabel m_TimeLeft;

    //Player representatives
    public MiniPlayerBox[] m_SinglePlayerBoxes;
    public MiniPlayerBox[] m_SplitScreenBoxes;
    /// <summary>
    /// Loop condition for GameTimerRoutine; StopGameTimer clears it.
    /// </summary>
    private bool m_GameTimerActive = true;

    void Start()
    {
    }
	
	public void SetupSingleScreen(Player a_LocalPlayer)
	{
        // The split-screen group is optional here and is hidden only if it is assigned.
        if (m_SplitScreenResource != null)
            m_SplitScreenResource.gameObject.SetActive(false);

		m_SplitScreen_TurnBased.gameObject.SetActive(GameManager.GetInstance().m_GameRules.m_TurnBased);
        // Box 0 is kept for the local player; SetupOtherPlayers fills boxes 1 to 3.
        m_SinglePlayerBoxes[0].Setup(a_LocalPlayer);
	}

    public void SetupOtherPlayers(List<Player> a_OtherPlayers)
    {
        // Only boxes 1 to 3 are for other players, so players past the third are logged and
        // skipped.
        if (a_OtherPlayers.Count > 3)
        {
            Debug.LogError("ERROR: Too many Other Players passed in!");
        }
        for (int i = 0; i < a_OtherPlayers.Count && i < 3; i++)
        {
            m_SinglePlayerBoxes[i + 1].Setup(a_OtherPlayers[i]);
        }
    }
	
    public void SetupSplitScreen( List<Player> a_LocalPlayers )
	{
		try
		{
			// All splitters start visible, and each player count switches off the ones it does not
			// use. Counts other than 2, 3 or 4 leave every splitter on and set up no boxes.
			m_SplitScreenResource.gameObject.SetActive( true );
            m_HorizontalSplitter.gameObject.SetActive(true);
            m_HalfHorizontalSplitter.gameObject.SetActive(true);
            m_VerticalSplitter.gameObject.SetActive(true);
            if (a_LocalPlayers.Count == 2)
            {
                // Two players keep only m_HorizontalSplitter and use boxes 0 and 1.
                m_VerticalSplitter.gameObject.SetActive(false);
                m_HalfHorizontalSplitter.gameObject.SetActive(false);
                for (int i = 0; i < 2; i++)
                {
                    m_SplitScreenBoxes[i].Setup(a_LocalPlayers[i]);
                }
            }
            else if (a_LocalPlayers.Count == 3)
            {
                // Three players skip box 1 and fill boxes 0, 2 and 3, but only when at least four
                // boxes exist.
                m_HorizontalSplitter.gameObject.SetActive(false);
                if (m_SplitScreenBoxes.Length >= 4)
                {
                    m_SplitScreenBoxes[0].Setup(a_LocalPlayers[0]);
                    m_SplitScreenBoxes[2].Setup(a_LocalPlayers[1]);
                    m_SplitScreenBoxes[3].Setup(a_LocalPlayers[2]);
                }
            }
            else if (a_LocalPlayers.Count == 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    m_SplitScreenBoxes[i].Setup(a_LocalPlayers[i]);
                }
            }

            m_SplitScreen_TurnBased.gameObject.SetActive(GameManager.GetInstance().m_GameRules.m_TurnBased);
            //Turn off the remaining points if in Score Attack
            m_ScoreAttack_Timer.gameObject.SetActive(GameManager.Instance.m_GameRules.VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit && (GameManager.Instance.m_GameRules.m_TimeLimit > 0));
            //Turn off the total points if NOT in Score Attack
            m_GameTimeGroup.gameObject.SetActive(GameManager.Instance.m_GameRules.VictoryCondition != GameConditions.VictoryConditionType.ScoreLimit || GameManager.Instance.m_GameRules.m_TimeLimit == 0);
        }
        catch (System.Exception ex)
        {
            // An exception is logged, and the steps after the one that failed are skipped.
            Debug.LogError("Something is null in GlobalGuiManager! From Morgan's UI change - need to review this! Exception [" + ex + "].");
        }
	}

    /// <summary>
    /// This notifies the Manager to start the timer to update the GameTime.
    /// </summary>
    public void StartGameTimer()
    {
        // The label is reset before the coroutine's first frame writes the elapsed time.
        m_TotalTimeLabel.text = "0:00";
        m_GameTimerActive = true;
        StartCoroutine(GameTimerRoutine());
    }

    /// <summary>
    /// This notifies the Manager to stop the timer to update the GameTime.
    /// </summary>
    public void StopGameTimer()
    {
        // The coroutine sees the cleared flag on its next frame and ends; the labels keep their
        // last values.
        m_GameTimerActive = false;
    }

    /// <summary>
    /// Runs once per frame while m_GameTimerActive is set, measuring elapsed time from the
    /// statistics manager's start time. In score-limit games it also shows the time left.
    /// </summary>
    IEnumerator GameTimerRoutine()
    {
        float _RemainingTime = 0;
        float _ColourToggleTimer = 0;
        bool _Blink = false;
        while (m_GameTimerActive)
        {
            m_TotalTimeLabel.text = EndScreenGUI_MatchStats.FormatTimeForEndScreen(Time.time - GameStatisticsManager.Instance.GetStartTime(), true);
            if (GameManager.Instance.m_GameRules.VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit)
            {
                if (GameManager.Instance.m_CurrentState == GameManager.GameState.Ended)
                {
                    // Once the game has ended, a fixed message replaces the countdown.
                    m_RemainingTimeLabel.text = "TIME!";
                }
                else
                {
                    _RemainingTime = GameManager.Instance.m_GameRules.m_TimeLimit - (Time.time - GameStatisticsManager.Instance.GetStartTime());
                    if (_RemainingTime < 60)
                    {
                        // Below 60 seconds the toggle timer gains one second per second, so the
                        // colour flips every second. Below 30 seconds it gains twice as fast and
                        // flips every half second: at 60 fps it gains about 2 × 0.0167 ≈ 0.033 per
                        // frame and reaches 1 after about 30 frames.
                        _ColourToggleTimer += Time.deltaTime;
                        if (_RemainingTime < 30)
                        {
                            _ColourToggleTimer += Time.deltaTime;
                        }
                        if (_ColourToggleTimer >= 1)
                        {
                            // _Blink starts false, so the first flip turns the label red.
                            if (_Blink)
                            {
                                m_RemainingTimeLabel.color = Color.green;
                            }
                            else
                            {
                                m_RemainingTimeLabel.color = Color.red;
                            }
                            _Blink = !_Blink;
                            _ColourToggleTimer = 0;
                        }
                    }
                    m_RemainingTimeLabel.text = EndScreenGUI_MatchStats.FormatTimeForScoreAttack(GameManager.Instance.m_GameRules.m_TimeLimit - (Time.time - GameStatisticsManager.Instance.GetStartTime()));
                }
            }
            yield return null;
        }
    }
}
