/*
 * Creates one PlayerFrame per player under this object and keys it by player name. Frames go in a
 * centred row, or in split screen at four fixed corner positions at half scale. Frames start
 * hidden; ActivatePlayer shows one and turns off the previous one's highlight, while
 * ActivateAllPlayers shows every frame. Gold and gem icons are switched on per player only for
 * nonzero counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerFrameManager : MonoBehaviour
{
    #region Variables
    public GameObject       m_PlayerFrame_Prefab;
    public bool             m_SplitScreen;
    
    public static PlayerFrameManager m_Instance;

    private string m_CurrentActivePlayer = string.Empty;
    private Dictionary<string, PlayerFrame> m_PlayerFrames = new Dictionary<string, PlayerFrame>();
    private const int TEMP_IMAGE_GAP = 140;
    private Vector3[] m_SplitScreenPositions = 
    {
        new Vector3(-904f, 350f, 0f),
        new Vector3(904f, 350f, 0f),
        new Vector3(-904f, -585f, 0f),
        new Vector3(904f, -585f, 0f)
    };

    public PlayerBorder m_Border;

    public UILabel[] m_SplitscreenNameLabels;
    #endregion

    void Update()
    {
	
	}

    void Awake()
    {
        m_Instance = this;
    }

    public void SetupFrames(List<Player> a_PlayerList)
    {
        float _Value = 0f;

        float _Offset = TEMP_IMAGE_GAP * a_PlayerList.Count;

        // For 4 players the offset is 560 and the start is -140, so frames sit at x = -140, 0, 140
        // and 280.
        _Value = -(_Offset / 4f); //we actually want half of the total width to be off to the side of the screen (center)

        for (int i = 0; i < a_PlayerList.Count; i++)
        {
            if (!m_SplitScreen)
            {
                SetupFrame(i, a_PlayerList[i], new Vector3(_Value + (i * TEMP_IMAGE_GAP), -530f, 0f));
            }
            else
            {
                // Split screen takes positions by player index, so it covers player indices 0 to
                // 3.
                SetupFrame(i, a_PlayerList[i], m_SplitScreenPositions[i]);
            }

            ActivateResources(a_PlayerList[i].m_PlayerName, a_PlayerList[i].m_GoldCount, a_PlayerList[i].m_GemCount);
        }
    }

    public void SetupFrame(int a_PlayerIndex, Player a_Player, Vector3 a_Position)
    {
        GameObject _Temp = (GameObject)Instantiate(m_PlayerFrame_Prefab, Vector3.zero, Quaternion.identity);

        _Temp.transform.parent = gameObject.transform;
		_Temp.transform.localPosition = a_Position;

        float _Scale = 1f;
        if (m_SplitScreen)
        {
            _Scale = 0.5f;
        }

		_Temp.transform.localScale = Vector3.one * _Scale;

        _Temp.GetComponent<PlayerFrame>().SetupPlayer(a_PlayerIndex, a_Player.m_PlayerName, a_Player.m_PlayerColor, a_Player.m_Avatar);

        // A second player with the same name replaces the earlier entry, and later lookups by name
        // find only the newer frame.
        m_PlayerFrames[a_Player.m_PlayerName] = _Temp.GetComponent<PlayerFrame>();

        _Temp.SetActive(false);
    }

    public void ActivatePlayer(string a_PlayerName)
    {
        // m_CurrentActivePlayer starts empty, so the first call finds no previous frame; a name
        // that was never set up throws from the dictionary indexer.
        if (m_PlayerFrames.ContainsKey(m_CurrentActivePlayer))
        {
			//This should not be neccessary, keeping just incase
            m_PlayerFrames[m_CurrentActivePlayer].DeactivatePlayer();
        }

        m_CurrentActivePlayer = a_PlayerName;

        m_PlayerFrames[a_PlayerName].ActivatePlayer();
    }

    public void ActivateAllPlayers()
    {
        foreach (PlayerFrame _Frame in m_PlayerFrames.Values)
        {
            _Frame.ActivatePlayer();
        }
    }

    public void ActivateResources(string a_PlayerName, int a_GoldQuantity, int a_GemQuantity)
    {
		//This only shows the resources if they are applicable to the player
		m_PlayerFrames[a_PlayerName].ActivateResources((a_GoldQuantity > 0), (a_GemQuantity > 0));
    }

    public void SetupSplitScreenFrame(List<Player> a_PlayerList)
    {
        // Set before building, so SetupFrames and SetupFrame use the corner positions and half
        // scale.
        m_SplitScreen = true;

        SetupFrames(a_PlayerList);
    }
}
