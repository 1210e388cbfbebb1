/*
 * Runs a radial build menu for one flinger tower on one split screen, then the aiming step that
 * follows it. Enable opens the menu. EnableSelf maps the tower's entries onto a fixed ring of icon
 * slots. Each frame HandleUserInput routes one controller's input: in menu mode the stick hovers
 * slots and confirm calls SelectProjectile, which sets m_isAiming and shows the power bar. In
 * aiming mode, stick, keys, mouse or touch set the angle and power until a fire action is sent to
 * GameManager and Disable closes everything. The instance fields carry this state between calls,
 * chiefly m_isAiming, m_BuildTreeActive, m_SelectedProjectile and the entry and icon arrays. The
 * tech-tree events let a controller button hand control to TechTreeManager and take it back.
 */
using ch.sycoforge.Decal;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildMenu : MonoBehaviour
{
	public GUIManager m_GUIManager;

	/// <summary>
	/// Entries for the current tower, replaced on each EnableSelf. BuildMenuEntry is a value type,
	/// so EnableSelf passes array elements by ref to write the chosen slot index and the icon's GO
	/// and T back into this array.
	/// </summary>
	protected BuildMenuEntry[] m_MenuEntries;

	protected BuildMenu m_Instance;

	/// <summary>
	/// The fixed ring of icon slots. A slot's array index is its position around the ring, which
	/// GetAnalogueSelectedEntry derives from a stick angle.
	/// </summary>
	public BuildMenuIcon[] m_MenuItemIcons;

	public bool m_isVisible;

	/// <summary>
	/// The controller that opened the menu. While it is set, HandleUserInputFromGenericController
	/// ignores every other controller.
	/// </summary>
	private Controller m_BuildMenuActivator;

	protected Transform m_Transform;

	/// <summary>
	/// Offset of the tower centre from the middle of its camera viewport, recomputed in LateUpdate
	/// while the menu is visible.
	/// </summary>
	protected Vector3 m_TowerScreenPosition = Vector2.zero;

	public GameObject m_ButtonPrefab;

	public TowerNode_Flinger m_MenuTarget;

	private TowerNode_Flinger m_LastMenuTarget;

	public UIRoot m_UIRoot;

	/// <summary>
	/// Index into m_MenuEntries, or -1 for none. It survives closing, so reopening a tower of the
	/// same build type can re-highlight it.
	/// </summary>
	private int m_SelectedProjectile = -1;

	public UISprite m_SelectorRing;

	public UILabel m_ProjectileDescription;

	public UILabel m_ProjectileName;

	public UIWidget m_Selector;

	public bool m_CameraTrackWhileOpen;

	public bool m_BuildMenuEnabled = true;

	protected bool m_SelectorShown;

	protected bool m_SelectorAnimating;

	/// <summary>
	/// One ring segment's share of the ring, as 1 / entry count. With float division, zero entries
	/// gives infinity rather than an exception.
	/// </summary>
	protected float m_FillAmount;

	/// <summary>
	/// Captured from the selector collider when the menu opens, then projected to screen space
	/// every LateUpdate.
	/// </summary>
	protected Vector3 m_MenuTargetCentre;

	public PowerBar m_PowerBar;

	public GameObject m_PowerBar_Prefab;

	public int m_ScreenID;

	public bool m_BuildMenuActive;

	/// <summary>
	/// Set by Disable and cleared at the end of the next LateUpdate, so it reads true for the rest
	/// of the frame in which the menu closed.
	/// </summary>
	public bool m_JustClosed;

	public bool m_isAiming;

	/// <summary>
	/// Set only when a mouse press or touch lands on the ground near the tower. Until then, aiming
	/// input from mouse or touch is ignored.
	/// </summary>
	private bool m_TouchAimStarted;

	private bool m_MouseAimDown;

	private bool m_TouchAimDown;

	private ShootCursorManager m_ShootCursor;

	public BuildMenuTooltipManager m_Tooltip;

	public TechTreeManager m_TechTreeManager;

	private bool m_BuildTreeActive;

	private Controller m_BuildTreeActivator;

	/// <summary>
	/// Last seen axis values for each controller, used to smooth keyboard aiming. HandleUserInput
	/// adds an entry on first sight and overwrites it after every call.
	/// </summary>
	protected Dictionary<Controller, Vector2> m_E3TempControlInterpolationDict = new Dictionary<Controller, Vector2>();

	/// <summary>
	/// Wired to TechTreeManager in Enable and unwired in OnDisable. It is raised with the tower's
	/// building and the controller that opened the tree, or null when opened by click.
	/// </summary>
	private event Action<TowerNode_Building, List<Controller>> TowerBMActivated;

	private event Action TowerBMDeactivated;

	public event Action m_OnBuildAttemptStart;

	public UIAtlas m_HumanProjectileAtlas;
	public UIAtlas m_LizardProjectileAtlas;

	public GameObject[] m_Arrows;

	/// <summary>
	/// A copy of the entry currently hovered with the stick. Its GO is what receives OnHover
	/// messages.
	/// </summary>
	private BuildMenuEntry? m_LastHoveredBuildMenuEntry;
	public GameObject m_TechTreeButton;

	public bool BuildTreeActive
	{
		set
		{
			m_BuildTreeActive = value;
		}
	}

	/// <summary>
	/// Builds a power bar from the prefab when none is assigned in the scene. It falls back to the
	/// first UIRoot found, and hides the selected-projectile icon until aiming starts.
	/// </summary>
	protected void Awake()
	{
		if (m_PowerBar == null)
		{
			m_PowerBar = ((GameObject)UnityEngine.Object.Instantiate(m_PowerBar_Prefab, m_PowerBar_Prefab.transform.localPosition, Quaternion.identity)).GetComponent<PowerBar>();
		}
		m_Instance = this;
		m_Transform = base.transform;
		if (m_UIRoot == null)
		{
			m_UIRoot = UnityEngine.Object.FindObjectOfType<UIRoot>();
		}
		m_CurrentlySelectedTowerBuildMenuIcon.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		m_ProjectileName.gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes the tech-tree handlers so a disabled menu no longer drives TechTreeManager.
	/// </summary>
	private void OnDisable()
	{
		TowerBMActivated -= m_TechTreeManager.OpenTechTree;
		TowerBMDeactivated -= m_TechTreeManager.CloseTechTree;
	}

	private bool m_DoneSetupForVR = false;

	/// <summary>
	/// Raises the public build-attempt event if anything is subscribed, then hides the
	/// selected-projectile icon.
	/// </summary>
	private void OnBuildAttemptStart()
	{
		if (m_OnBuildAttemptStart != null)
		{
			m_OnBuildAttemptStart();
		}

		m_CurrentlySelectedTowerBuildMenuIcon.gameObject.SetActive(false);
	}

	public void SetScreenID(int a_ScreenID)
	{
		m_ScreenID = a_ScreenID;
	}

	/// <summary>
	/// Opens the menu for a_Flinger on a_ScreenID. It returns silently while the tech tree is open,
	/// the menu is switched off, the intro cinematic or book is busy, or the selector is still
	/// active.
	/// </summary>
	public void Enable(Controller a_Activator, TowerNode_Flinger a_Flinger, int a_ScreenID)
	{
		if (m_BuildTreeActive || !m_BuildMenuEnabled || CutsceneHelper.m_InIntroCinematic || (MonoBehaviourSingleton<BookManager>.Instance != null && MonoBehaviourSingleton<BookManager>.Instance.IsBusy) || m_Selector.gameObject.activeSelf)
		{
			return;
		}

		if (MonoBehaviourSingleton<BookManager>.Instance != null)
		{
			MonoBehaviourSingleton<BookManager>.Instance.m_GUIToHide.enabled = true;
		}

		// The screen ID must be stored before the GUI manager and screen lookups below, which all
		// index by m_ScreenID.
		SetScreenID(a_ScreenID);
		if (!HelperFunctions.IsRunningPSVR)
		{
			ScreenManager.m_Instance.getGUIManager(m_ScreenID).EnableHealthBars(false);
		}
		m_TechTreeManager.m_BuildMenu = this;
		// Removing before adding keeps each handler subscribed once, no matter how often Enable
		// runs.
		TowerBMActivated -= m_TechTreeManager.OpenTechTree;
		TowerBMDeactivated -= m_TechTreeManager.CloseTechTree;
		TowerBMActivated += m_TechTreeManager.OpenTechTree;
		TowerBMDeactivated += m_TechTreeManager.CloseTechTree;
		m_BuildMenuActivator = a_Activator;
		EnableSelf(a_Flinger, a_Flinger.getBuildMenuItems());
		ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_ScreenHasFocus = true;
		m_ShootCursor = ScreenManager.m_Instance.m_Screens[m_ScreenID].m_ShootCursorController;
		if (m_Tooltip != null)
		{
			m_Tooltip.gameObject.SetActive(false);
		}

		foreach (GameObject go in m_Arrows)
		{
			go.SetActive(true);
		}
	}

	/// <summary>
	/// Closes the menu or the aiming step. It hides the power bar and shoot cursor, restores health
	/// bars and the nearest-tower particles, and drops screen focus.
	/// </summary>
	public void Disable()
	{
		DisableSelf();
		m_PowerBar.Disable();
		ScreenManager.m_Instance.getGUIManager(m_ScreenID).EnableHealthBars(true);
		if (m_ShootCursor != null)
		{
			m_ShootCursor.HideCursor();
		}
		if (ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CurrentParticlesNearestTowerGO != null)
		{
			ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CurrentParticlesNearestTowerGO.SetActive(true);
		}
		ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_ScreenHasFocus = false;
		if (m_Tooltip != null)
		{
			m_Tooltip.gameObject.SetActive(false);
		}

		m_CameraTrackWhileOpen = false;
		m_JustClosed = true;
	}

	/// <summary>
	/// Resets aim and selector state and fades the selector in over 0.5 s. It then lays the entries
	/// onto icon slots and blanks the slots left over.
	/// </summary>
	public void EnableSelf(TowerNode_Flinger a_Flinger, BuildMenuEntry[] a_Entries)
	{
		E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_ShowBuildMenu, -1);

		m_isAiming = false;
		m_SelectorAnimating = false;
		m_SelectorShown = false;
		m_ProjectileName.text = I18nManager.GetTranslatedString("Tower.Desc.None");
		m_ProjectileDescription.text = I18nManager.GetTranslatedString("Tower.Desc.NoneDescription");
		m_MenuTarget = a_Flinger;
		m_MenuTargetCentre = m_Selector.GetComponent<Collider>().bounds.center;
		m_CameraTrackWhileOpen = (m_MenuTarget.GetComponent<FlyerBehaviour>() != null);
		ScreenManager.m_Instance.getCameraControl(m_ScreenID).m_CampaignTrackTarget = m_MenuTarget.transform;
		m_Selector.alpha = 0f;
		m_Selector.gameObject.SetActive(true);
		TweenAlpha.Begin(m_Selector.gameObject, 0.5f, 1f);
		m_MenuEntries = a_Entries;
		
		// Un-hovers whatever was hovered when the menu last closed, so no stale highlight carries
		// into this opening.
		if (m_LastHoveredBuildMenuEntry.HasValue)
        {
			m_LastHoveredBuildMenuEntry.Value.GO.SendMessage("OnHover", false);
			m_LastHoveredBuildMenuEntry = null;
        }

		// Every slot is marked free first, so GetNextAvailableButton sees only the placements made
		// during this call.
		for (int i = 0; i < m_MenuItemIcons.Length; i++)
		{
			m_MenuItemIcons[i].m_Initialised = false;
		}
		// Each entry keeps its preferred slot if free, otherwise takes the first free one. For
		// example, with 4 slots and preferred indices 0, 0, 2, the entries land in 0, 1 and 2, and
		// slot 3 is blanked. An entry given -1 is not shown.
		for (int j = 0; j < m_MenuEntries.Length; j++)
		{
			int nextAvailableButton = GetNextAvailableButton(m_MenuEntries[j].m_BuildMenuIndex);
			m_MenuEntries[j].m_BuildMenuIndex = nextAvailableButton;
			if (nextAvailableButton >= 0)
			{
				SetBuildMenuIconFromMenuEntry(m_MenuItemIcons[nextAvailableButton], nextAvailableButton, ref m_MenuEntries[j], j);
				m_MenuItemIcons[nextAvailableButton].gameObject.SetActive(true);
			}
		}
		for (int k = 0; k < m_MenuItemIcons.Length; k++)
		{
			if (!m_MenuItemIcons[k].m_Initialised)
			{
				m_MenuItemIcons[k].MakeBlank(true);
			}
		}
		// For three entries this is 0.333.
		m_FillAmount = 1f / (float)m_MenuEntries.Length;
		// The ring starts at 1x1 and grows over 0.25 s to 750 wide with two screens, or 780
		// otherwise.
		m_SelectorRing.SetDimensions(1, 1);
		if (ScreenManager.m_Instance.m_Screens.Count == 2)
		{
			TweenWidth.Begin(m_SelectorRing, 0.25f, TWO_SCREEN_RING_BUFFER);
		}
		else
		{
			TweenWidth.Begin(m_SelectorRing, 0.25f, NORMAL_SCREEN_RING_BUFFER);
		}

		m_CurrentlySelectedTowerBuildMenuIcon.gameObject.SetActive(false);

		m_SelfDestructButton.SetActive(false);

		// if it's the same tower, highlight the item
		if (m_SelectedProjectile != -1 && m_SelectedProjectile < m_MenuEntries.Length
			&& m_LastMenuTarget != null
			&& HelperFunctions.IsSameBuildTower(m_LastMenuTarget.m_ThisBuilding.m_eTechType, a_Flinger.m_ThisBuilding.m_eTechType))
		{
			m_MenuEntries[m_SelectedProjectile].GO.SendMessage("OnHover", true);
		}

		// update label dirty flags (otherwise the text will sometimes render blank initially)
		m_ProjectileName.SetDirty();
		m_ProjectileDescription.SetDirty();

		m_isVisible = true;
		m_BuildMenuActive = true;
	}

	/// <summary>
	/// Copies one entry's display data into an icon. It writes the icon's GameObject and Transform
	/// back into the entry through the ref, so later lookups on the entry reach this icon.
	/// </summary>
	private void SetBuildMenuIconFromMenuEntry(BuildMenuIcon a_BMI, int a_BMIIndex, ref BuildMenuEntry a_BME, int a_BMEIndex)
	{
		a_BMI.MakeBlank(false);

		switch (a_BME.m_AtlasType)
		{
			case Projectile.ProjectileAtlas.Human:
				a_BMI.m_IconSprite.atlas = m_HumanProjectileAtlas;
				break;
			case Projectile.ProjectileAtlas.Lizard:
				a_BMI.m_IconSprite.atlas = m_LizardProjectileAtlas;
				break;
		}

		// Real-time games add 3 to every cooldown, and turn-based games add nothing. For example,
		// an entry cooldown of 2 shows as 5 turns in real time.
		int defaultCooldown = GameManager.Instance.m_GameRules.m_TurnBased ? 0 : Mathf.RoundToInt(3);

		if (m_MenuTarget != null && m_MenuTarget.ThisBuilding != null)
		{
			// Keeps get no extra cooldown in either mode.
			if (m_MenuTarget.ThisBuilding.m_eTechType == TowerType.eHuman_Building_Keep || m_MenuTarget.ThisBuilding.m_eTechType == TowerType.eLizardmen_Building_Keep)
			{
				defaultCooldown = 0;
			}
		}

		a_BMI.m_ProjectileName = a_BME.name;
		a_BMI.m_MenuTarget = m_MenuTarget;
		a_BMI.m_MenuIndex = a_BMEIndex;
		a_BMI.m_IconSprite.spriteName = a_BME.m_SpriteName;
		a_BMI.CooldownTurns = a_BME.cooldown + defaultCooldown;
		a_BMI.m_CooldownRemaining = a_BME.cooldownRemaining;
		// Cooldown ticking on the icon is switched on only when time is still left.
		a_BMI.m_RunCooldownCheck = a_BMI.m_CooldownRemaining > 0f;
		a_BMI.RequiresGems = a_BME.requiresGems;
		a_BMI.RequiresGold = a_BME.requiresGold;
		a_BMI.m_ForceLocked = a_BME.forcedDisabled;
		a_BMI.m_DefensiveIcon.SetActive(a_BME.m_AutoDefense);
		if (a_BMI.m_NetworkIcon != null)
		{
			a_BMI.m_NetworkIcon.SetActive(a_BME.m_NetworkTower);
		}

		if (a_BMI.m_TimerIcon != null)
		{
			a_BMI.m_TimerIcon.SetActive(a_BME.m_Timed);
		}

		a_BMI.m_Type = a_BME.m_Type;
		a_BMI.m_BuildMenuIndex = a_BMIIndex;
		a_BMI.SetBackgroundColour(a_BME.m_RingSpriteName.Contains("tower"));
		a_BMI.Disabled = a_BME.forcedDisabled;
		a_BMI.m_Initialised = true;
		a_BMI.m_OwnerTag = m_MenuTarget.tag;
		a_BME.GO = a_BMI.gameObject;
		a_BME.T = a_BMI.transform;
		// The display name comes from the tower's fling list, and only when the entry index is a
		// valid position in it.
		if (a_BMEIndex >= 0 && a_BMEIndex < m_MenuTarget.m_ThingsToFling.Length)
		{
			a_BMI.SetName(m_MenuTarget.m_ThingsToFling[a_BMEIndex].m_ProjectileDisplay);
		}
	}

	/// <summary>
	/// Returns a_BuildMenuIndex if that slot is free, else the lowest free slot, else logs an error
	/// and returns -1. a_BuildMenuIndex must be a valid slot index or the first lookup throws.
	/// </summary>
	private int GetNextAvailableButton(int a_BuildMenuIndex)
	{
		if (!m_MenuItemIcons[a_BuildMenuIndex].m_Initialised)
		{
			return a_BuildMenuIndex;
		}
		for (int i = 0; i < m_MenuItemIcons.Length; i++)
		{
			if (!m_MenuItemIcons[i].m_Initialised)
			{
				return i;
			}
		}
		Debug.LogError("This error shouldn't happen!!! Couldn't find proper build menu icon index");
		return -1;
	}

	/// <summary>
	/// Fades the selector out over 0.2 s and deactivates it after the same delay. It remembers the
	/// tower for the same-tower re-highlight in EnableSelf.
	/// </summary>
	protected void DisableSelf()
	{
		ScreenManager.m_Instance.getCameraControl(m_ScreenID).CancelTrackBack();
		m_BuildMenuActive = false;
		m_isAiming = false;
		m_MouseAimDown = false;
		m_TouchAimStarted = false;
		m_TouchAimDown = false;
		if (m_MenuEntries != null && m_Selector != null)
		{
			TweenAlpha.Begin(m_Selector.gameObject, 0.2f, 0f);
			if (m_Selector.gameObject.activeSelf)
			{
				HelperFunctions.CallFunctionDelayedTime(new Action(TurnOffSelector), 0.2f);
			}
		}
		m_LastMenuTarget = m_MenuTarget;
		m_isVisible = false;
	}

	private void TurnOffSelector()
	{
		m_Selector.gameObject.SetActive(false);
		m_BuildMenuActive = false;
	}

	/// <summary>
	/// Converts the projected tower centre from screen pixels to an offset from the viewport
	/// centre. For x with a 1920-wide screen and a half-width viewport: 720 / 960 = 0.75, minus 0.5
	/// gives 0.25, times 960 gives 240. For y with a full-height viewport and 1080 screen height:
	/// 810 / 1080 = 0.75, minus 0.5, times activeHeight.
	/// </summary>
	protected void UpdateTowerScreenPosition()
	{
		// The camera comes from the tower's own screen ID, not from m_ScreenID.
		Camera screenCamera = ScreenManager.m_Instance.getCameraControl(m_MenuTarget.m_ScreenID).ScreenCamera;
		m_TowerScreenPosition = screenCamera.WorldToScreenPoint(m_MenuTargetCentre);
		m_TowerScreenPosition.x = (m_TowerScreenPosition.x / ((float)Screen.width * screenCamera.rect.width) - 0.5f) * ((float)Screen.width * screenCamera.rect.width);
		m_TowerScreenPosition.y = (m_TowerScreenPosition.y / (float)Screen.height * screenCamera.rect.height - 0.5f) * (float)m_UIRoot.activeHeight * screenCamera.rect.height;
		m_TowerScreenPosition.z = 0f;
	}

	protected void LateUpdate()
	{
		if (m_isVisible)
		{
			UpdateTowerScreenPosition();
		}
		// Flying towers keep the camera on the tower and move the power bar with it while the menu
		// is open.
		if (m_CameraTrackWhileOpen)
		{
			ScreenManager.m_Instance.getCameraControl(m_ScreenID).SmoothButInstantaneousTowerTrack();
			m_PowerBar.transform.position = m_MenuTarget.transform.position;
		}
		m_JustClosed = false;
	}

	public void HandleTouch(Touch a_Touch)
	{
	}

	/// <summary>
	/// Returns true when the input was consumed. Button 5 opens the tech tree when not aiming, and
	/// button 6 closes it, but only from the controller that opened it. Any other input falls
	/// through to the keyboard/touch handler and the generic handler, and both run because each
	/// call sits to the left of the ||.
	/// </summary>
	public bool HandleUserInput(Controller a_Controller)
	{
		bool result = false;

		// Seeding with the current axes means the first smoothing step starts from real values
		// rather than zero.
		if (!m_E3TempControlInterpolationDict.ContainsKey(a_Controller))
		{
			m_E3TempControlInterpolationDict.Add(a_Controller, new Vector2(a_Controller.GetAxis(0), a_Controller.GetAxis(1)));
		}

		if (!m_BuildTreeActive && !m_isAiming)
		{
			if (a_Controller.GetButtonDown(5))
			{
				// A movement lock holds the camera still while the tech tree is up.
				// OnTechTreeClosed releases it.
				ScreenManager.m_Instance.m_Screens[m_ScreenID].m_MovementLock.AddLock(this);

				m_BuildTreeActivator = a_Controller;
				m_BuildTreeActive = true;

				if (TowerBMActivated != null)
				{
					TowerBMActivated(m_MenuTarget.ThisBuilding, new List<Controller>() { a_Controller });
				}

				result = true;
			}
		}
		else if (!m_isAiming && a_Controller == m_BuildTreeActivator && a_Controller.GetButtonDown(6))
		{
			OnTechTreeClosed();
			if (TowerBMDeactivated != null)
			{
				TowerBMDeactivated();
			}

			result = true;
		}

		if (!result)
		{
			if (a_Controller is KeyboardMouseController)
			{
				result = HandleUserInputFromKeyboardOrTouch(a_Controller) || result;
			}

			result = HandleUserInputFromGenericController(a_Controller) || result;
		}

		m_E3TempControlInterpolationDict[a_Controller] = new Vector2(a_Controller.GetAxis(0), a_Controller.GetAxis(1));

		return result;
	}

	/// <summary>
	/// Handles mouse and touch. While aiming it first waits for a press near the tower, then tracks
	/// the pointer or fires on touch release, and a right click returns to the menu. While in the
	/// menu, a right click or a touch near the viewport edge closes it.
	/// </summary>
	private bool HandleUserInputFromKeyboardOrTouch(Controller a_Controller)
	{
		bool result = false;
		var hit = new RaycastHit();
		if (!m_BuildTreeActive && m_isAiming)
		{
			if (!m_TouchAimStarted)
			{
				if (Input.GetMouseButtonDown(0))
				{
					// The press must hit the Ground layer within 200 units along the ray. Its
					// horizontal squared distance from the tower must be under 200, about 14.1
					// units.
					if (Physics.Raycast(ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.ScreenCamera.ScreenPointToRay(Input.mousePosition), out hit, 200f, (1 << LayerMask.NameToLayer("Ground"))))
					{
						if ((new Vector3(hit.point.x, 0f, hit.point.z) - new Vector3(m_MenuTarget.transform.position.x, 0f, m_MenuTarget.transform.position.z)).sqrMagnitude < 200f)
						{
							m_TouchAimStarted = true;
							m_MouseAimDown = true;
						}
					}
				}
				else if (Input.touchCount > 0)
				{
					if (Physics.Raycast(ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.ScreenCamera.ScreenPointToRay(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0f)), out hit, 200f, (1 << LayerMask.NameToLayer("Ground"))))
					{
						if ((new Vector3(hit.point.x, 0f, hit.point.z) - new Vector3(m_MenuTarget.transform.position.x, 0f, m_MenuTarget.transform.position.z)).sqrMagnitude < 200f)
						{
							m_TouchAimStarted = true;
							m_TouchAimDown = true;
						}
					}
				}
			}
			else
			{
				bool touchAimEnabled = false;
				touchAimEnabled = true;
				bool handled = false;
				if (touchAimEnabled)
				{
					if (!m_TouchAimDown && Input.touchCount > 0)
					{
						m_TouchAimDown = true;
						handled = true;
					}
					else
					{
						// Firing happens on the first frame with no touches after a touch was
						// down. Input is then paused for 1.5 s so the release is not read again.
						if (Input.touchCount == 0 && m_TouchAimDown)
						{
							string text = string.Empty;
							if (!GameManager.Instance.IsOnlineGame)
							{
								text = GameManager.Instance.GetTrackedID(true);
							}
							SCCAction_FireProjectile action_Fire = new SCCAction_FireProjectile(ScreenManager.m_Instance.m_Screens[m_ScreenID].m_Player.m_PlayerID, m_MenuTarget.m_ThisBuilding.m_TowerID, m_SelectedProjectile, m_PowerBar.m_Angle, m_PowerBar.m_Power, text);
							GameManager.GetInstance().FireProjectile(action_Fire);
							m_MouseAimDown = false;
							m_TouchAimStarted = false;
							m_TouchAimDown = false;
							Disable();
							ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_InfoPanel.DeactivateProjectile();
							ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CameraDirty = true;
							ScreenManager.m_Instance.m_Screens[m_ScreenID].PauseInputForInterval(1.5f);

							// deselect currently selected tower keys
							OnBuildAttemptStart();

							result = true;
							handled = true;
						}
					}
				}
				if (!handled)
				{
					// 0.5 marks that neither mouse nor touch is down. Aiming runs only once a real
					// pointer coordinate replaces it.
					float x = 0.5f;
					float y = 0.5f;
					if (m_MouseAimDown)
					{
						x = Input.mousePosition.x;
						y = Input.mousePosition.y;
					}
					else if (m_TouchAimDown)
					{
						x = Input.GetTouch(0).position.x;
						y = Input.GetTouch(0).position.y;
					}
					if (x != 0.5f && y != 0.5f)
					{
						Vector3 viewportPoint = ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.ScreenCamera.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
						// Power grows with squared distance from the viewport centre. At viewport
						// (0.6, 0.5): 0.01 / 0.05 + 0.05 = 0.25, and the x axis is 0.2.
						float a_Power = Mathf.Clamp(Vector3.SqrMagnitude(viewportPoint - new Vector3(0.5f, 0.5f, viewportPoint.z)) / 0.05f + 0.05f, 0f, 1f);
						float xAxis = Mathf.Clamp((viewportPoint.x - 0.5f) * 2f, -1f, 1f);
						float yAxis = Mathf.Clamp((viewportPoint.y - 0.5f) * 2f, -1f, 1f);
						AimTower(xAxis, yAxis, a_Power);
						result = true;
					}
				}
			}
			if (Input.GetMouseButtonDown(1))
			{
				m_PowerBar.Disable();
				m_ShootCursor.HideCursor();
				ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_InfoPanel.DeactivateProjectile();
				Enable(a_Controller, m_MenuTarget, m_ScreenID);
				result = true;
			}
		}
		else if (!m_BuildTreeActive)
		{
			if (Input.GetMouseButtonDown(1))
			{
				Disable();
			}

			if (Input.touchCount > 0 && !HelperFunctions.IsRunningOnPS4)
			{
				var touchPos = Input.GetTouch(0).position;

				var rect = ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.ScreenCamera.rect;

				float x = touchPos.x / Screen.width;
				float y = touchPos.y / Screen.height;

				if (!m_isAiming)
				{
					// The touch is normalised to the whole screen and compared with the camera
					// rect. On a full-screen camera, anything outside x 0.15 to 0.85 or y 0.25 to
					// 0.85 closes the menu.
					if (x < 0.15f * rect.width + rect.x || x > 0.85f * rect.width + rect.x || y < 0.25f * rect.height + rect.y || y > 0.85f * rect.height + rect.y)
					{
						Disable();
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Handles any controller type. Gamepads set an absolute aim from the stick, while keyboards
	/// nudge the current angle and power each call. Button 2 fires or selects, and button 3 backs
	/// out.
	/// </summary>
	private bool HandleUserInputFromGenericController(Controller a_Controller)
	{
		bool result = false;

		if (a_Controller is JoystickController)
		{
			a_Controller.GetButton(2);
			((JoystickController)a_Controller).GetJoystickButton(JoystickButton.DpadLeft);
			((JoystickController)a_Controller).GetJoystickButton(JoystickButton.DpadRight);
		}

		// Nothing is handled while the game is paused, or from a controller other than the one
		// that opened the menu.
		if (GameManager.IsGamePaused() || (m_BuildMenuActivator != null && m_BuildMenuActivator != a_Controller))
		{
			return false;
		}

		if (!m_BuildTreeActive && m_isAiming)
		{
			float factor = 0.5f;

			if (a_Controller is JoystickController)
			{
				// When a player has several controllers, only the last one used may aim.
				if (ScreenManager.m_Instance.m_Screens[m_ScreenID].m_Player.m_ControllerList.Count > 1 && ControllerManager.m_LastControllerUsed != a_Controller)
				{
					return false;
				}

				float x2 = a_Controller.GetAxis(0) / 2;
				float y2 = a_Controller.GetAxis(1) / 2;

				// Angle is measured from stick-up toward stick-right in degrees, flipped by 180
				// unless the controls are inverted, then rotated by camera yaw. Example: stick
				// full right gives x2 = 0.5, so 90 + 180 + 30 yaw = 300.
				float a_Angle = Mathf.Atan2(x2, y2) * 57.29578f;
				if (!UserSettings.IsInvertedControlType)
				{
					a_Angle += 180f;
				}
				a_Angle += ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.transform.eulerAngles.y;

				// A single wrap is enough because the sum stays within one turn of the 0 to 360
				// range.
				if (a_Angle < 0f)
				{
					a_Angle += 360f;
				}
				else
				{
					if (a_Angle > 360f)
					{
						a_Angle -= 360f;
					}
				}

				// A centred stick keeps the previous angle instead of snapping to the atan2 of
				// zero.
				if (y2 == 0f && x2 == 0f)
				{
					a_Angle = m_PowerBar.m_Angle;
				}
				else
				{
					a_Angle = Mathf.LerpAngle(m_PowerBar.m_Angle, a_Angle, 7f * Time.deltaTime);
				}

				float a_Power = 0f;
				if (!UserSettings.IsTriggerControlType)
				{
					// Dead zone of 0.1 on the halved axis, rescaled above it. Full right: (0.5 -
					// 0.1) / 0.9 = 0.444, plus 0.07 gives power 0.514.
					if (x2 < 0.1f && x2 > -0.1f)
					{
						x2 = 0;
					}
					else
					{
						x2 = (Mathf.Abs(x2) - 0.1f) / 0.9f;
					}

					if (y2 < 0.1f && y2 > -0.1f)
					{
						y2 = 0;
					}
					else
					{
						y2 = (Mathf.Abs(y2) - 0.1f) / 0.9f;
					}
					a_Power = Mathf.Clamp01(new Vector2(x2, y2).magnitude + 0.07f);
				}
				else
				{
					a_Power = m_PowerBar.m_Power;

					// Trigger mode keeps the current power and nudges it by 0.15 per frame, scaled
					// by how far each d-pad direction reads.
					float dpadLeft = ((JoystickController)a_Controller).GetCurrentAxisValue(JoystickButton.DpadLeft);
					float dpadRight = ((JoystickController)a_Controller).GetCurrentAxisValue(JoystickButton.DpadRight);
					a_Power += dpadLeft * -0.15f;
					a_Power += dpadRight * 0.15f;
				}

				// Both angle and power ease toward their targets at a rate tied to frame time, so
				// aim changes stay smooth.
				a_Power = Mathf.Lerp(m_PowerBar.m_Power, a_Power, 6f * Time.deltaTime);

				if (m_MenuTarget.m_FlingerAnimator != null)
				{
					m_MenuTarget.AimTower(a_Angle, a_Power);
				}
				m_PowerBar.UpdateBar(a_Angle, a_Power);
			}
			else
			{
				// we need to interpolate input on keyboard or touchscreen because they
				// are much more jittery and produce less nice bar movements due to the
				// hard edges of mouse and touch movement
				float x2 = Mathf.Lerp(m_E3TempControlInterpolationDict[a_Controller].x, a_Controller.GetAxis(0), factor);
				float y2 = Mathf.Lerp(m_E3TempControlInterpolationDict[a_Controller].y, a_Controller.GetAxis(1), factor);

				x2 = Mathf.Clamp(x2, -1f, 1f);
				y2 = Mathf.Clamp(y2, -1f, 1f);

				if (HelperFunctions.IsRunningOnPS4)
				{
					x2 *= 0.5f;
					y2 *= 0.5f;
				}

				// The horizontal axis is inverted and scaled. Beyond ±0.7 it switches to a
				// quadratic curve, so 0.8 becomes 0.125 + 1.5 × 0.64 = 1.085 degrees per call.
				x2 *= -1.5f;

				if (x2 > 0.7f)
				{
					x2 = 0.125f + 1.5f * x2 * x2;
				}
				else if (x2 < -0.7f)
				{
					x2 = -0.125f + -1.5f * x2 * x2;
				}

				// Vertical input changes power by 3% of the axis per call, kept within 0 to 1.
				float a_Power = Mathf.Clamp(m_PowerBar.m_Power + -y2 * 0.03f, 0f, 1f);
				m_PowerBar.UpdateBar(m_PowerBar.m_Angle + x2, a_Power);

				m_MenuTarget.AimTower(m_PowerBar.m_Angle + x2, a_Power);
				result = true;
			}

			if (a_Controller.GetButtonDown(2))
			{
				// A growing tower ignores the fire button.
				if (!m_MenuTarget.ThisBuilding.m_TowerGrowing)
				{
					string text = string.Empty;
					if (!GameManager.Instance.IsOnlineGame)
					{
						text = GameManager.Instance.GetTrackedID(true);
					}
					SCCAction_FireProjectile action_Fire = new SCCAction_FireProjectile(ScreenManager.m_Instance.m_Screens[m_ScreenID].m_Player.m_PlayerID, m_MenuTarget.ThisBuilding.m_TowerID, m_SelectedProjectile, m_PowerBar.m_Angle, m_PowerBar.m_Power, text);
					GameManager.GetInstance().FireProjectile(action_Fire);
					Disable();
					ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_InfoPanel.DeactivateProjectile();
					ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CameraDirty = true;
					// The controller path pauses input for 0.5 s after firing, shorter than the
					// touch path's 1.5 s.
					ScreenManager.m_Instance.m_Screens[m_ScreenID].PauseInputForInterval(0.5f);

					// deselect currently selected tower keys
					OnBuildAttemptStart();

					result = true;
				}
			}
			else if (a_Controller.GetButtonDown(3))
			{
				m_MouseAimDown = false;
				m_TouchAimStarted = false;
				m_TouchAimDown = false;
				m_PowerBar.Disable();
				ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_InfoPanel.DeactivateProjectile();
				Enable(a_Controller, m_MenuTarget, m_ScreenID);
				result = true;
			}
		}
		else if (!m_BuildTreeActive)
		{
			if (a_Controller.GetAxis(0) != 0f || a_Controller.GetAxis(1) != 0f)
			{
				BuildMenuEntry? a_Entry = GetAnalogueSelectedEntry(a_Controller.GetAxis(0), a_Controller.GetAxis(1), a_Controller);

				// Hover messages are sent only when the stick moves to a different icon or onto or
				// off an empty slot, so holding the stick does not resend them each frame.
				if (!a_Entry.HasValue || !m_LastHoveredBuildMenuEntry.HasValue || a_Entry.Value.GO != m_LastHoveredBuildMenuEntry.Value.GO)
				{
					if (m_LastHoveredBuildMenuEntry.HasValue)
					{
						m_LastHoveredBuildMenuEntry.Value.GO.SendMessage("OnHover", false);
					}

					if (m_SelectedProjectile != -1 && m_SelectedProjectile < m_MenuEntries.Length)
					{
						m_MenuEntries[m_SelectedProjectile].GO.SendMessage("OnHover", false);
					}

					m_LastHoveredBuildMenuEntry = a_Entry;
					if (m_LastHoveredBuildMenuEntry.HasValue)
					{
						m_LastHoveredBuildMenuEntry.Value.GO.SendMessage("OnHover", true);
					}
				}

				result = true;
			}
			// Confirm builds whatever m_SelectedProjectile holds. Stick hovering here does not
			// change it.
			bool confirmPressed = a_Controller.GetButtonDown(2);
			if (confirmPressed)
			{
				if (ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CurrentParticlesNearestTowerGO != null)
				{
					ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CurrentParticlesNearestTowerGO.SetActive(false);
				}
				SelectProjectile();
				result = true;
			}
			else if (a_Controller.GetButtonDown(3))
			{
				Disable();
				ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_InfoPanel.DeactivateProjectile();
				ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CameraDirty = true;
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Sends the fire action for the selected projectile with the power bar's current angle and
	/// power. It then runs the same close, camera-refresh and 1.5 s input pause as the touch
	/// release path.
	/// </summary>
	private void ExecuteShoot()
    {
		string a_TrackedID = string.Empty;
		if (!GameManager.Instance.IsOnlineGame)
		{
			a_TrackedID = GameManager.Instance.GetTrackedID(true);
		}
		SCCAction_FireProjectile action_Fire = new SCCAction_FireProjectile(ScreenManager.m_Instance.m_Screens[m_ScreenID].m_Player.m_PlayerID, m_MenuTarget.m_ThisBuilding.m_TowerID, m_SelectedProjectile, m_PowerBar.m_Angle, m_PowerBar.m_Power, a_TrackedID);
		GameManager.GetInstance().FireProjectile(action_Fire);
		m_MouseAimDown = false;
		m_TouchAimStarted = false;
		Disable();
		ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_InfoPanel.DeactivateProjectile();
		ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.m_CameraDirty = true;
		ScreenManager.m_Instance.m_Screens[m_ScreenID].PauseInputForInterval(1.5f);
		OnBuildAttemptStart();
	}

	/// <summary>
	/// Turns axis values into a world angle: atan2(-x, -y) in degrees plus camera yaw. VR motion
	/// controllers use a yaw of 0. Example: x = 0.2, y = 0 gives -90 plus yaw.
	/// </summary>
	private void AimTower(float xAxis, float yAxis, float a_Power)
	{
		float angleToUse = ScreenManager.m_Instance.getCameraControl(m_ScreenID).gameObject.transform.rotation.eulerAngles.y;

		if (ControllerManager.IsVRMotionController)
		{
			angleToUse = 0.0f;
		}

		float a_Angle = Mathf.Atan2(-xAxis, -yAxis) * 57.29578f;

		float targetAngle = a_Angle + angleToUse;

		m_PowerBar.UpdateBar(targetAngle, a_Power);

		if (m_MenuTarget.m_FlingerAnimator != null)
		{
			m_MenuTarget.AimTower(targetAngle, a_Power);
		}
	}

	private void AimTowerAngle(float xAxis, float yAxis)
	{
		AimTower(xAxis, yAxis, m_PowerBar.m_Power);
	}

	protected void Update()
	{
		if (ScreenManager.m_Instance.getCameraControl(0).m_useGamePad && m_isVisible && !m_isAiming)
		{

		}
	}

	public void SelectProjectile()
	{
		if (m_SelectedProjectile != -1)
		{
			SelectProjectile(m_SelectedProjectile);
		}
	}

	/// <summary>
	/// Switches from the menu into aiming for entry a_Projectile. Out-of-range indices do nothing.
	/// An entry that cannot be built, or is disabled, deselects the tower instead.
	/// </summary>
	public void SelectProjectile(int a_Projectile)
	{
		if (a_Projectile >= 0 && a_Projectile < m_MenuEntries.Length)
		{
			BuildMenuIcon icon = m_MenuEntries[a_Projectile].GO.GetComponent<BuildMenuIcon>();
			if (!icon.m_CanBuild || icon.Disabled)
			{
				m_MenuTarget.DeselectTower();
				return;
			}
			ScreenManager.m_Instance.m_Screens[m_ScreenID].PauseInputForInterval(0.2f);
			m_TouchAimDown = false;
			ScreenManager.m_Instance.getGUIManager(m_ScreenID).EnableHealthBars(true);
			m_isAiming = true;
			// The power bar starts at the tower's last shot angle, relative to the screen camera's
			// yaw.
			m_PowerBar.Enable(m_MenuTarget, m_MenuTarget.m_Transform, m_MenuTarget.m_LastShotAngle, ScreenManager.m_Instance.m_Screens[m_ScreenID].m_LocalCamera.ScreenCamera.transform.rotation.eulerAngles.y);
			TweenAlpha.Begin(m_Selector.gameObject, 0.2f, 0f);
			if (m_Selector.gameObject.activeSelf)
			{
				HelperFunctions.CallFunctionDelayedTime(new Action(TurnOffSelector), 0.2f);
			}
			ScreenManager.m_Instance.m_Screens[m_ScreenID].m_GUIScreen.m_InfoPanel.ActivateProjectile(m_MenuTarget.m_ThingsToFling[a_Projectile]);
			if (ControllerManager.IsVRMotionController)
			{
				var shootMode = UserSettings.VRControlType;

				if(shootMode == VR_Circle.VRShootMode.MODE_2)
                {
					MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.ShowPointers(false, true);
                }
				else
                {
					MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.ShowPointers(false, false);
                }

				// In VR modes 3 to 5, board rotation is switched off while aiming.
				if (shootMode == VR_Circle.VRShootMode.MODE_3 || shootMode == VR_Circle.VRShootMode.MODE_4 || shootMode == VR_Circle.VRShootMode.MODE_5)
				{
					MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.VRBoardMover.AllowRotation = false;
				}
				MonoBehaviourSingleton<VR_CommanderController>.Instance.OnAiming(true);
			}
			else if (!HelperFunctions.IsRunningPSVR)
			{
				// Copies the entry into the selected-projectile icon with slot -1. Through the ref
				// this also repoints the entry's GO and T at that icon until EnableSelf rebuilds
				// the entries.
				SetBuildMenuIconFromMenuEntry(m_CurrentlySelectedTowerBuildMenuIcon, -1, ref m_MenuEntries[a_Projectile], a_Projectile);
				m_CurrentlySelectedTowerBuildMenuIcon.SetBackgroundColour(m_MenuEntries[a_Projectile].m_RingSpriteName.Contains("tower"));
				m_CurrentlySelectedTowerBuildMenuIcon.gameObject.SetActive(true);
			}

			E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_SelectBuildIcon, -1);

			m_SelectedProjectile = a_Projectile;
		}
	}

	/// <summary>
	/// Maps a stick direction to the entry in the matching ring slot. Angle is 0 at up and grows
	/// clockwise to 360. With 6 slots, stick right is 90°, giving 1.5: keyboards floor it to slot
	/// 1, while other controllers round to 2. At 350° rounding gives 6, which wraps to 0.
	/// </summary>
	protected BuildMenuEntry? GetAnalogueSelectedEntry(float a_Horizontal, float a_Vertical, Controller a_Controller)
	{
		float analogueIconAngle = Mathf.Atan2(a_Horizontal, a_Vertical) * 57.29578f;

		if (analogueIconAngle < 0)
		{
			analogueIconAngle += 360;
		}

		var expectedMenuIndex = 0;

		if (a_Controller is KeyboardMouseController) // FloorToInt avoids an edge case at the very top on keyboards
		{
			expectedMenuIndex = Mathf.FloorToInt(m_MenuItemIcons.Length * (analogueIconAngle / 360.0f));
		}
		else
		{
			expectedMenuIndex = Mathf.RoundToInt(m_MenuItemIcons.Length * (analogueIconAngle / 360.0f)) % m_MenuItemIcons.Length;
		}


		BuildMenuEntry? result = null;

		// Returns a copy of the last matching entry, or null when the slot is empty.
		for (int i = 0; i < m_MenuEntries.Length; i++)
		{
			if (m_MenuEntries[i].m_BuildMenuIndex == expectedMenuIndex)
			{
				result = m_MenuEntries[i];
			}
		}

		return result;
	}

	/// <summary>
	/// Shows the description and tooltip for a_BuildIcon, marks only that icon as selected and
	/// stores it as the selection. It does nothing while aiming. The range check covers only the
	/// fling list, so the index must also be valid for m_MenuEntries.
	/// </summary>
	public void ActivateBuildIcon(int a_BuildIcon)
	{
		if (m_isAiming)
		{
			return;
		}
		if (a_BuildIcon < 0 || a_BuildIcon >= m_MenuTarget.m_ThingsToFling.Length)
		{
			return;
		}
		string text = m_MenuTarget.m_ThingsToFling[a_BuildIcon].m_ProjectileDescription;
		// For the Japanese locale the description goes through a tower-specific translation
		// lookup. Other locales use the raw text.
		if (I18nManager.StaticLanguage.m_Locale == "ja")
		{
			m_ProjectileDescription.text = HelperFunctions.GetTranslatedTowerDescription(m_MenuTarget.m_ThingsToFling[a_BuildIcon].m_ProjectileName, text);
		}
		else
		{
			m_ProjectileDescription.text = text;
		}
		m_MenuEntries[a_BuildIcon].GO.GetComponent<BuildMenuIcon>().ToggleSelectedState(true);
		m_SelectedProjectile = a_BuildIcon;
		for (int i = 0; i < m_MenuEntries.Length; i++)
		{
			if (i != a_BuildIcon)
			{
				m_MenuEntries[i].GO.GetComponent<BuildMenuIcon>().ToggleSelectedState(false);
			}
		}
		if (m_Tooltip != null)
		{
			m_Tooltip.gameObject.SetActive(true);
			m_Tooltip.InitializeTooltip(m_MenuTarget.m_ThingsToFling[a_BuildIcon]);
		}
	}

	/// <summary>
	/// Opens the tech tree from a click. The null controller list differs from the button-5 path,
	/// and m_BuildTreeActivator is left unset.
	/// </summary>
	public void OnClick_OpenTechTree()
	{
		ScreenManager.m_Instance.m_Screens[m_ScreenID].m_MovementLock.AddLock(this);

		m_BuildTreeActive = true;
		if (TowerBMActivated != null)
		{
			TowerBMActivated(m_MenuTarget.ThisBuilding, null);
		}
	}

	public void OnTechTreeOpened()
	{

	}

	/// <summary>
	/// Releases the movement lock and returns input to the build menu.
	/// </summary>
	public void OnTechTreeClosed()
	{
		ScreenManager.m_Instance.m_Screens[m_ScreenID].m_MovementLock.RemoveLock(this);
		m_BuildTreeActivator = null;
		m_BuildTreeActive = false;
	}

	public void SetIconSprite(BuildMenuIcon a_Icon)
	{

	}

	private const float ICON_GROW_TIME = 0.25f;

	/// <summary>
	/// Target ring widths for the EnableSelf tween, chosen by whether two screens are active.
	/// </summary>
	private const int TWO_SCREEN_RING_BUFFER = 750;

	private const int NORMAL_SCREEN_RING_BUFFER = 780;

	/// <summary>
	/// A separate icon that shows the chosen projectile while aiming. It is hidden on Awake, on
	/// each opening and on each build attempt.
	/// </summary>
	[SerializeField]
	private BuildMenuIcon m_CurrentlySelectedTowerBuildMenuIcon;

	/// <summary>
	/// Hidden every time the menu opens.
	/// </summary>
	[SerializeField]
	private GameObject m_SelfDestructButton;

    [ContextMenu("Self Destruct")]
	public void SelfDestructTower()
    {
    }
}
