using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Script to handle the switching of the controllers depending on which race you've chosen
/// </summary>
public class VR_CommanderController : MonoBehaviourSingleton<VR_CommanderController>
{
	/// <summary>
	/// Our human controller
	/// </summary>
	public GameObject m_HumanControllerPrefab;

	/// <summary>
	/// Our lizard controller
	/// </summary>
	public GameObject m_LizardControllerPrefab;

    public GameObject[] m_OVRHumanControllers;

    public GameObject[] m_OVRLizardControllers;

	/// <summary>
	/// Our current race (not our current commander)
	/// </summary>
	private Race.RaceType m_CurrentRace;

    public Transform[] m_SpawnHere;

	/// <summary>
	/// Have we already been initialised by the commander selection screen? (Have we spawned already?)
	/// </summary>
	private bool m_Initialised;

    /// <summary>
    /// Parent of our right controller UI, since we'll be fading it in with the buildmenu opening
    /// </summary>
    public GameObject m_RightControllerUIParent;

    public GameObject m_LeftControllerUIParent;

    // These are ALL my controller labels
    public UILabel m_RightLabel;
    public UILabel m_LeftLabel;

    public UILabel m_LScaleLabel;
    public UILabel m_LOptionsLabel;
    public UILabel m_LMoveRotateLabel;
    public UILabel m_LBackLabel;

    public GameObject m_LTranslateParent;

    public UILabel m_RSelectLabel;
    public UILabel m_RRotateLabel;
    public UILabel m_RBackLabel;
    public UILabel m_RTowerInfoToggleLabel;

    public GameObject m_BuildMenuParent;
    public GameObject m_RRotateParent;
    public GameObject m_RTeleportParent;

    public UISprite m_RTeleportBar;

    public GameObject m_ShootingScheme1;
    public GameObject m_ShootingScheme2;
    public GameObject m_ShootingScheme3;
    public GameObject m_ShootingScheme4;
    public GameObject m_ShootingScheme5;
    public GameObject m_ShootingScheme6;

    /// <summary>
    /// To be able to store and delete our old spawns
    /// </summary>
    private List<GameObject> m_SpawnedControllers = new List<GameObject>();

    private void Start ()
    {
        // Everything starts hidden, then gets turned on for the game or for the main menu.
        TurnAllOff();

        if (MonoBehaviourSingleton<EnvironmentManager>.Instance != null)
        {
            // The in-game labels go up once the environment is ready, or at once if it already is.
            MonoBehaviourSingleton<EnvironmentManager>.Instance.FireOnInitialisedOrNow(InGameCheckDefault);

            // This picks the race from the saved selection first, and WaitForGameSetup may later
            // switch it to the local player's commander.
            CheckCommander(CommanderDataUI.SavedCommanderCharacterSelection);
        }
        else if (JALVIBEXApplication.loadedLevelName == "scMainMenu")
        {
            EnableDefault();

            // In the main menu only the select and back hints are shown on the right.
            if (m_RSelectLabel != null)
            {
                m_RSelectLabel.gameObject.SetActive(true);
                m_RBackLabel.gameObject.SetActive(true);
            }
        }
    }

	/// <summary>
	/// Disable the labels that are only there in game
	/// </summary>
	private void TurnAllOff()
    {
        // Only the left scale label is null-checked, so the others are taken to be set whenever it
        // is.
        if (m_LScaleLabel != null)
        {
            m_LScaleLabel.gameObject.SetActive(false);
            m_LOptionsLabel.gameObject.SetActive(false);
            m_LMoveRotateLabel.gameObject.SetActive(false);
            m_LBackLabel.gameObject.SetActive(false);

            m_LTranslateParent.SetActive(false);

            m_RSelectLabel.gameObject.SetActive(false);
            m_RRotateLabel.gameObject.SetActive(false);
            m_RBackLabel.gameObject.SetActive(false);
            m_RTowerInfoToggleLabel.gameObject.SetActive(false);

            m_BuildMenuParent.SetActive(false);
            m_RRotateParent.SetActive(false);
            m_RTeleportParent.SetActive(false);
            
            m_ShootingScheme1.SetActive(false);
            m_ShootingScheme2.SetActive(false);
            m_ShootingScheme3.SetActive(false);
            m_ShootingScheme4.SetActive(false);
            m_ShootingScheme5.SetActive(false);
            m_ShootingScheme6.SetActive(false);
        }
    }

    /// <summary>
    /// Turn on the whole UI
    /// </summary>
    private void EnableDefault()
    {
        if (m_LeftControllerUIParent != null)
        {
            m_LeftControllerUIParent.SetActive(true);
            m_RightControllerUIParent.SetActive(true);

            m_LeftLabel.gameObject.SetActive(true);
            m_RightLabel.gameObject.SetActive(true);
        }
    }

    private void InGameCheckDefault()
    {
        InGameCheck(true);
    }

    /// <summary>
    /// Turn on all the UI elements for the game (not for menus and popups)
    /// </summary>
    private void InGameCheck(bool a_DoGameWait)
    {
        if (a_DoGameWait)
        {
            // The coroutine runs alongside, and the labels below are enabled at once without
            // waiting for it.
            StartCoroutine(WaitForGameSetup());
        }

        EnableDefault();

        if (m_LScaleLabel != null)
        {
            m_LScaleLabel.gameObject.SetActive(true);
            m_LOptionsLabel.gameObject.SetActive(true);
            m_LMoveRotateLabel.gameObject.SetActive(true);
            m_LBackLabel.gameObject.SetActive(true);

            m_RSelectLabel.gameObject.SetActive(true);
            m_RRotateLabel.gameObject.SetActive(true);
            m_RBackLabel.gameObject.SetActive(true);
            m_RTowerInfoToggleLabel.gameObject.SetActive(true);
        }
    }

    public void OnBuildMenuOpened(bool a_Open)
    {
        if (m_BuildMenuParent != null)
        {
            m_BuildMenuParent.SetActive(a_Open);
        }
    }

    /// <summary>
    /// Show the panning hints and hide the other left labels while panning
    /// </summary>
    public void OnPanning(bool a_Panning)
    {
        if (m_LTranslateParent != null)
        {
            // While panning, the translate hints take the place of the scale, options and back
            // labels.
            m_LTranslateParent.SetActive(a_Panning);
            m_LScaleLabel.gameObject.SetActive(!a_Panning);
            m_LOptionsLabel.gameObject.SetActive(!a_Panning);
            m_LBackLabel.gameObject.SetActive(!a_Panning);
        }
    }

    /// <summary>
    /// Show the rotation hints and hide the other left labels while rotating
    /// </summary>
    public void OnRotating(bool a_Rotating)
    {
        if (m_RRotateParent != null)
        {
            m_RRotateParent.SetActive(a_Rotating);
            m_LScaleLabel.gameObject.SetActive(!a_Rotating);
            m_LOptionsLabel.gameObject.SetActive(!a_Rotating);
            m_LBackLabel.gameObject.SetActive(!a_Rotating);
        }
    }

    /// <summary>
    /// Hide the other left labels while scaling
    /// </summary>
    public void OnScaling(bool a_Scaling)
    {
        if (m_LMoveRotateLabel != null)
        {
            m_LMoveRotateLabel.gameObject.SetActive(!a_Scaling);
            m_LOptionsLabel.gameObject.SetActive(!a_Scaling);
            m_LBackLabel.gameObject.SetActive(!a_Scaling);
        }
    }

    public void OnTeleport(bool a_Teleporting)
    {
        if (m_RTeleportParent != null)
        {
            m_RTeleportParent.SetActive(a_Teleporting);
        }

        if (a_Teleporting)
        {
            // This tints the shared right pointer line green during teleport and grey at half
            // alpha otherwise.
            MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.m_RightLineRenderer.material.SetColor("_TintColor", Color.green);
        }
        else
        {
            MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.m_RightLineRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Explain how to select
    /// </summary>
    public void OnAiming(bool a_Aiming)
    {
        // Leaving aim mode resets every label and turns the in-game set back on, without
        // restarting the setup wait.
        if (!a_Aiming)
        {
            TurnAllOff();

            InGameCheck(false);
        }
        else
        {
            if (m_RSelectLabel != null)
            {
                VR_Circle.VRShootMode _ShootMode = UserSettings.VRControlType;

                m_RSelectLabel.gameObject.SetActive(false);

                // Modes without a case, such as MODE_4, show no shooting scheme, and the select
                // label stays hidden.
                switch (_ShootMode)
                {
                    case VR_Circle.VRShootMode.MODE_DEFAULT:
                        m_ShootingScheme1.SetActive(true);
                        break;
                    case VR_Circle.VRShootMode.MODE_2:
                        m_ShootingScheme2.SetActive(true);
                        break;
                    case VR_Circle.VRShootMode.MODE_3:
                        // Modes 3 and 5 also hide the rotate and tower-info labels on the right.
                        m_RTowerInfoToggleLabel.gameObject.SetActive(false);
                        m_RRotateLabel.gameObject.SetActive(false);
                        m_ShootingScheme3.SetActive(true);
                        break;
                    case VR_Circle.VRShootMode.MODE_5:
                        m_RTowerInfoToggleLabel.gameObject.SetActive(false);
                        m_RRotateLabel.gameObject.SetActive(false);
                        m_ShootingScheme5.SetActive(true);
                        break;
                }
            }
        }
    }

    public void UpdateTeleport(float a_TeleportProgress)
    {
        if (m_RTeleportBar != null)
        {
            // The progress is clamped to 0..1 for the sprite fill; for example, 1.3 shows as full.
            m_RTeleportBar.fillAmount = Mathf.Clamp01(a_TeleportProgress);
        }
    }

    private IEnumerator WaitForGameSetup()
    {
        // This waits until the game manager leaves the Initializing state before reading the player list.
        while (GameManager.Instance.m_CurrentState == GameManager.GameState.Initializing)
        {
            yield return null;
        }

        // The first local player decides the race, and if there is none, the race stays as it was.
        for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++)
        {
            if (GameManager.Instance.m_PlayerList[i].m_IsLocalPlayer)
            {
                Debug.LogError("Local player's Commander is " + GameManager.Instance.m_PlayerList[i].m_Commander.CommanderID.ToString());

                CheckCommander(GameManager.Instance.m_PlayerList[i].m_Commander.CommanderID);

                break;
            }
        }

        yield break;
    }

    /// <summary>
    /// Can be called from the CommanderUI we want to select. Depending on what we select, we'll spawn a new prefab or not
    /// </summary>
    public void CheckCommander(CommanderCharacter a_Commander)
    {
        // INVALID and HUMAN_PEON map to Human, and every other commander maps to Lizardmen.
        if (a_Commander == CommanderCharacter.INVALID || a_Commander == CommanderCharacter.HUMAN_PEON)
        {
            // A respawn happens only on the first call or when the race changes, so choosing the
            // same race again does nothing.
            if (m_Initialised && m_CurrentRace != Race.RaceType.Human)
            {
                DeSpawnOld();

                m_CurrentRace = Race.RaceType.Human;

                SpawnController(m_CurrentRace);
            }
            else if (!m_Initialised)
            {
                m_CurrentRace = Race.RaceType.Human;

                SpawnController(m_CurrentRace);
            }
        }
        else
        {
            if (m_Initialised && m_CurrentRace != Race.RaceType.Lizardmen)
            {
                DeSpawnOld();

                m_CurrentRace = Race.RaceType.Lizardmen;

                SpawnController(m_CurrentRace);
            }
            else if (!m_Initialised)
            {
                m_CurrentRace = Race.RaceType.Lizardmen;

                SpawnController(m_CurrentRace);
            }
        }

        m_Initialised = true;
    }

    private void SpawnController(Race.RaceType a_Race)
    {
	    
    }

    /// <summary>
    /// Use this to delete our previous children
    /// </summary>
    private void DeSpawnOld()
    {
        for (int i = 0; i < m_SpawnedControllers.Count; i++)
        {
            // Destroy is deferred to the end of the frame, so the objects still exist until then
            // even though the list is cleared.
            Destroy(m_SpawnedControllers[i]);
        }

        m_SpawnedControllers.Clear();
    }
}
