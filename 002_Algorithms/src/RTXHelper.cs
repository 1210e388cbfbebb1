/*
 * Holds both players' prebuilt towers in Human and Lizard sets and prepares them for a match. For
 * each player, PreInitialize destroys the set that does not match the race in that player's
 * commander data. CheckTowerSetup later finds the keep in the remaining set, subscribes the
 * player's TowerDestroyed handler to it and sends that player's camera back to it. Player one uses
 * the first list entries and camera 0, and player two the second entries and camera 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class RTXHelper : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other scripts can reach the active helper.
	/// </summary>
	public static RTXHelper m_Instance;
	
	[SerializeField]
	private TowerNode_Building[] m_Player1HumanTowers;
	[SerializeField]
	private TowerNode_Building[] m_Player1LizardTowers;
	[SerializeField]
	private TowerNode_Building[] m_Player2HumanTowers;
	[SerializeField]
	private TowerNode_Building[] m_Player2LizardTowers;

    public void Awake()
    {
        m_Instance = this;
    }


    public void PreInitialize(List<PlayerModel> a_PlayerModels)
    {
        // Any race other than Human is treated as Lizard here and in CheckTowerSetup. The list
        // needs at least two entries.
        if (a_PlayerModels[0].m_CommanderData.Race == Race.RaceType.Human)
        {
            // Kill the Lizards
            for (int i = 0; i < m_Player1LizardTowers.Length; ++i)
            {
                // Destroy removes the objects at the end of the frame, and the array keeps its
                // references to them.
                Destroy(m_Player1LizardTowers[i].gameObject);
            }
        }
        else
        {
            // Kill the Humans
            for (int i = 0; i < m_Player1HumanTowers.Length; ++i)
            {
                Destroy(m_Player1HumanTowers[i].gameObject);
            }
        }

        if (a_PlayerModels[1].m_CommanderData.Race == Race.RaceType.Human)
        {
            // Kill the Lizards
            for (int i = 0; i < m_Player2LizardTowers.Length; ++i)
            {
                Destroy(m_Player2LizardTowers[i].gameObject);
            }
        }
        else
        {
            // Kill the Humans
            for (int i = 0; i < m_Player2HumanTowers.Length; ++i)
            {
                Destroy(m_Player2HumanTowers[i].gameObject);
            }
        }
    }
	
	public void CheckTowerSetup()
	{
		// Race is read from the game manager's player list, not from the commander data that
		// PreInitialize used, so the set walked here is the kept one only when both name the same
		// race.
		if(GameManager.Instance.m_PlayerList[0].m_Race.m_PlayerRace == Race.RaceType.Human)
		{
			for (int i = 0; i < m_Player1HumanTowers.Length; ++i)
			{
				if (m_Player1HumanTowers[i].m_eTechType == TowerType.eHuman_Building_Keep)
				{
					m_Player1HumanTowers[i].TowerDestroyed += GameManager.Instance.m_PlayerList[0].TowerDestroyed;
					// Every keep found in the set gets the handler and a camera call, so a set
					// with two keeps gets both.
					ScreenManager.m_Instance.getCameraControl(0).TrackBackToTower(m_Player1HumanTowers[i].transform, 2);
				}
			}
		}
		else
		{
            for (int i = 0; i < m_Player1LizardTowers.Length; ++i)
			{
				if (m_Player1LizardTowers[i].m_eTechType == TowerType.eLizardmen_Building_Keep)
				{
					m_Player1LizardTowers[i].TowerDestroyed += GameManager.Instance.m_PlayerList[0].TowerDestroyed;
					ScreenManager.m_Instance.getCameraControl(0).TrackBackToTower(m_Player1LizardTowers[i].transform, 2);
				}
			}
		}
		
		if(GameManager.Instance.m_PlayerList[1].m_Race.m_PlayerRace == Race.RaceType.Human)
		{
			for (int i = 0; i < m_Player2HumanTowers.Length; ++i)
			{
				if (m_Player2HumanTowers[i].m_eTechType == TowerType.eHuman_Building_Keep)
				{
                    m_Player2HumanTowers[i].TowerDestroyed += GameManager.Instance.m_PlayerList[1].TowerDestroyed;
					ScreenManager.m_Instance.getCameraControl(1).TrackBackToTower(m_Player2HumanTowers[i].transform, 2);
				}
			}
		}
		else
		{
			for (int i = 0; i < m_Player2LizardTowers.Length; ++i)
			{
				if (m_Player2LizardTowers[i].m_eTechType == TowerType.eLizardmen_Building_Keep)
                {
                    m_Player2LizardTowers[i].TowerDestroyed += GameManager.Instance.m_PlayerList[1].TowerDestroyed;
					ScreenManager.m_Instance.getCameraControl(1).TrackBackToTower(m_Player2LizardTowers[i].transform, 2);
				}
			}
		}
	}
}
