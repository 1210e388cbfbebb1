/*
 * Builds an in-game player list with one prefab row in a grid for each lobby model held by the
 * game's player controllers, and chains the rows for up/down keyboard navigation. Awake fills the
 * list and subscribes to controller-type changes, which show the profile button for joystick input
 * and hide it for keyboard and mouse. OnDestroy removes that subscription, and
 * ViewSelectedUserProfile opens the profile of the selected row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InGamePlayerListGUI : MonoBehaviour
{
    
    [SerializeField]
    private Lobby_Player m_LobbyPlayerPrefab;
    [SerializeField]
    private UIGrid m_PlayersGridParent;
    [SerializeField]
    private GameObject m_MutePlayerButtonParent;
    [SerializeField]
    private GameObject m_ViewGamercardButton;
    [SerializeField]
    private UILabel m_ViewGamercardLabel;
    private List<Lobby_Player> m_InstantiatedLobbyPlayers = new List<Lobby_Player>();

    void Awake()
    {
        string profileText = "VIEW PROFILE";

        m_ViewGamercardLabel.text = profileText;

        // The mute controls are only ever hidden here, so they stay hidden for this object's
        // lifetime when voice chat is unavailable.
        if(!VoiceChatManager.Instance.IsVoiceChatPossible())
        {
            m_MutePlayerButtonParent.SetActive(false);
        }

        List<PlayerController> allPlayers =  GameManager.Instance.m_PlayerControllers;

        List<Lobby_PlayerModel> playerModels = new List<Lobby_PlayerModel>();

        // Null controllers and controllers without a lobby model are skipped, so there can be
        // fewer rows than controllers; a null list gives an empty grid.
        if(allPlayers != null)
        {
            for(int i = 0; i < allPlayers.Count; ++i)
            {
                if(allPlayers[i] != null && allPlayers[i].LobbyPlayerModel != null)
                {
                    playerModels.Add(allPlayers[i].LobbyPlayerModel);
                }
            }
        }

        SetupUI(playerModels);

        ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;
        // The event only reports later changes, so the current controller type is applied at once;
        // if no controller has been used yet, the button keeps its scene state.
        if (ControllerManager.m_LastControllerUsed != null)
            OnControllerTypeChanged(ControllerManager.m_LastControllerUsed.GetType());
    }

    void OnDestroy()
    {
        // The event is static, so without this it would keep calling into the destroyed component.
        ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;
    }

    void OnControllerTypeChanged(Type a_NewType)
    {
        // Controller types other than these two leave the button unchanged.
        if (a_NewType == typeof(KeyboardMouseController))
        {
            m_ViewGamercardButton.SetActive(false);
        }
        else if (a_NewType == typeof(JoystickController))
        {
            m_ViewGamercardButton.SetActive(true);
        }
    }

    void SetupUI(List<Lobby_PlayerModel> a_PlayerModels)
    {
        // Rows from an earlier call are destroyed first, so repeated calls don't stack rows.
        for (int i = 0; i < m_InstantiatedLobbyPlayers.Count; ++i)
        {
            if(m_InstantiatedLobbyPlayers[i] != null)
            {
                Destroy(m_InstantiatedLobbyPlayers[i].gameObject);
            }
        }
        m_InstantiatedLobbyPlayers.Clear();

        Lobby_Player lastInstantiatedPlayer = null;

        for(int i = 0; i < a_PlayerModels.Count; ++i)
        {
            Lobby_Player instantiatedPlayer = (Lobby_Player)Instantiate(m_LobbyPlayerPrefab);
            m_InstantiatedLobbyPlayers.Add(instantiatedPlayer);
            instantiatedPlayer.name = i + "_" + instantiatedPlayer.name;
            instantiatedPlayer.transform.parent = m_PlayersGridParent.transform;
            instantiatedPlayer.transform.localPosition = Vector3.zero;
            instantiatedPlayer.transform.localScale = Vector3.one;
            instantiatedPlayer.AddPlayer(a_PlayerModels[i]);
        
            // The first row starts selected, and each later row is linked below the previous one,
            // so navigation runs down the list and stops at both ends.
            if(lastInstantiatedPlayer == null)
            {
                instantiatedPlayer.KeyboardControls.m_StartsSelected = true;
                instantiatedPlayer.KeyboardControls.SelectWidgetKeyboardControls();
            }

            else
            {
                lastInstantiatedPlayer.KeyboardControls.m_SelectOnDown = instantiatedPlayer.KeyboardControls;
                instantiatedPlayer.KeyboardControls.m_SelectOnUp = lastInstantiatedPlayer.KeyboardControls;
            }

            lastInstantiatedPlayer = instantiatedPlayer;
        }

        m_PlayersGridParent.Reposition();
        m_PlayersGridParent.repositionNow = true;
    }

    public void ViewSelectedUserProfile()
    {
        // Only a selection that carries a Lobby_Player component opens a profile; any other
        // selection does nothing.
        UIWidgetKeyboardControls currentlySelectedKeyboardControls = UIWidgetKeyboardControls.CurrentlySelectedKeyboardControls;
        
        if (currentlySelectedKeyboardControls != null)
        {
            Lobby_Player thePlayer = currentlySelectedKeyboardControls.GetComponent<Lobby_Player>();
            if (thePlayer != null)
            {
                thePlayer.ShowUserProfile();
            }
        }
    }

}
