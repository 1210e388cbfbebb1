/*
 * Opens and closes a tech tree UI for a given race. It builds the tree from a prefab, fades a
 * widget in and out, and moves the selection from controller input. OpenTechTree picks or replaces
 * the tree by the origin tower's race, hands the supplied controllers to Update, fades the widget
 * in and raises the UI camera depth. CloseTechTree clears the controllers, closes the tree and
 * fades out, restoring the camera depth when the fade ends. While controllers are set, each frame
 * reads their axes and steps the selected node toward a neighbour in the pushed direction, with a
 * repeat delay. Only one alpha coroutine runs at a time, so a new fade stops the old one and
 * starts from the current alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ch.sycoforge.Decal;

using Types;

public class TechTreeManager : MonoBehaviour
{
    /// <summary>
    /// Seconds for a full alpha fade; each frame the fade advances by deltaTime divided by this
    /// value.
    /// </summary>
    public float m_PanelAlphaFadeDuration = 0.7f;
    /// <summary>
    /// Seconds a held direction must wait before the selection steps again.
    /// </summary>
    public float m_AutoNavigationDelay = 0.15f;
    /// <summary>
    /// UI camera depth while the tree is open; the earlier depth is kept in m_DefaultCameraDepth
    /// and restored after closing.
    /// </summary>
    public float m_CameraDepthWhenOpen = 100f;

    public UIWidget m_FadeWidget = null;
    public TechTree m_HumanTreePrefab = null;
    public TechTree m_LizardTreePrefab = null;
    public TechTree m_UndeadTreePrefab = null;
    public TechTreeUIElement_InfoPanel m_InfoPanel = null;
    public Camera m_UICamera = null;
    /// <summary>
    /// Passed to GetNeighbouringNode; when true, navigation ignores each node's unlinked
    /// surrounding nodes.
    /// </summary>
    public bool m_ConstrainNavigationToChildNodes = false;
    public UIAtlas m_HumanIconAtlas = null;
    public UIAtlas m_LizardmanIconAtlas = null;
    public UIAtlas m_UndeadIconAtlas = null;
    public Race.RaceType m_RaceToSpawnInEditor = Race.RaceType.Human;

    /// <summary>
    /// Controllers read for navigation; null while closed, which stops Update from handling input.
    /// </summary>
    private List<Controller> m_refActiveController = new List<Controller>();

    private TechTree m_ActiveTree = null;
    private Coroutine m_AlphaTweenCoroutine = null;
    /// <summary>
    /// One repeat timer shared by all controllers; a negative value means the next push navigates
    /// at once.
    /// </summary>
    private float m_DelayRemainingUntilNextAutoNavigation = 0.0f;
    private float m_DefaultCameraDepth;
    private bool m_Initialised = false;
    private float m_DesiredFadeWidgetFactor = 1f;

    [HideInInspector]
    public BuildMenu m_BuildMenu = null;

    /// <summary>
    /// Origin towers that MainMenuOpenTechTree uses to choose the human or lizardmen tree.
    /// </summary>
    [SerializeField]
    private TowerNode_Building m_HumanOriginTower = null;
    [SerializeField]
    private TowerNode_Building m_LizardOriginTower = null;

    void Start()
    {
        // Start fully transparent so nothing shows until the first fade in.
        SetAlpha(0.0f);
    }

    void Update()
    {
        if (m_refActiveController != null)
            ProcessControllerNavigation();
    }

    //----------
    // Main Menu Only
    //----------
    public void MainMenuOpenTechTree()
    {
        // Every joystick plus the keyboard and mouse controller may drive the menu tree.
        List<Controller> refControllers = new List<Controller>(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers());
        refControllers.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());

        // Only Human and Lizardmen open a tree here; for any other race nothing opens, but the
        // trait window below is still hidden.
        switch (CommanderInfoHelper.GetRace(CommanderUIManager.Instance.m_CurrentMenuModel.m_CommanderIdentity))
        {
            case(Race.RaceType.Human):
                OpenTechTree(m_HumanOriginTower, refControllers);
                break;
            case(Race.RaceType.Lizardmen):
                OpenTechTree(m_LizardOriginTower, refControllers);
                break;
        }

        // The trait window stays hidden while the tree is shown and is turned back on at the start
        // of CloseTechTree.
        MonoBehaviourSingleton<CommanderUIManager>.Instance.m_TraitWindow.gameObject.SetActive(false);
    }

    //----------
    // Public Methods
    //----------
    public void OpenTechTree(TowerNode_Building a_OriginTower, List<Controller> a_refController)
    {
        // Record the depth to restore only when the camera is not already at the open depth, so
        // reopening an open tree does not store the open depth as the default. On the first open
        // it is always recorded.
        if (!m_Initialised || m_UICamera.depth != m_CameraDepthWhenOpen)
            m_DefaultCameraDepth = m_UICamera.depth;

        // check that we're instantiating the correct tree
        if (m_ActiveTree != null)
        {
            // A tree of another race is destroyed and replaced; a tree of the same race is reused
            // with its current state.
            if (m_ActiveTree.m_eRace != a_OriginTower.m_RaceType)
            {
                Destroy(m_ActiveTree.gameObject);
                m_ActiveTree = null;
            }
        }

        if (m_ActiveTree == null)
            InstantiateTree(a_OriginTower.m_RaceType);

        // InstantiateTree sets m_ActiveTree; if it is still null, the menu is closed instead of
        // opened.
        if (m_ActiveTree == null)
        {
            Debug.LogError("[" + name + "] Unable to instantiate tech tree prefab! Closing tech tree menu...", gameObject);
            CloseTechTree();
            return;
        }

        // Assigning the controllers is what turns on navigation in Update.
        m_refActiveController = a_refController;

        // The info panel and its paired panel read the same settings component as the tree.
        m_InfoPanel.m_refSettingsComponent = m_ActiveTree.m_refSettings;
        if(m_InfoPanel.m_refPairedInfoPanel != null)
            m_InfoPanel.m_refPairedInfoPanel.m_refSettingsComponent = m_ActiveTree.m_refSettings;
        
        // The tree opens on the node for the origin tower's tech type.
        m_ActiveTree.Open(a_OriginTower.m_eTechType);

        TweenIn();

        m_UICamera.depth = m_CameraDepthWhenOpen;

        // One-time layout on the first open: find this manager's index among ScreenManager's
        // screens, using 0 if it is not found.
        if (!m_Initialised && null != ScreenManager.m_Instance)
        {
            int id = 0;
            for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
            {
                if (ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.TechTreeInstance == this)
                {
                    id = i;
                    break;
                }
            }
            // On screens with an odd index, the fade widget is shifted horizontally by a value
            // remapped from the display area ratio.
            if (id % 2 == 1)
            {
                Vector3 newLocPos = m_FadeWidget.transform.localPosition;
                newLocPos.x = HelperFunctions.GetDisplayAreaRatio().Remap(0.9f, 1f, -100f, 0f);
                m_FadeWidget.transform.localPosition = newLocPos;
            }

            // With exactly two screens, the fade widget's width is halved.
            if (ScreenManager.m_Instance.m_Screens != null && ScreenManager.m_Instance.m_Screens.Count == 2)
            {
                m_DesiredFadeWidgetFactor = 0.5f;
                m_FadeWidget.width = m_FadeWidget.width / 2;
            }

            m_FadeWidget.gameObject.SetActive(false);
        }
        // The widget is always left active on open, because a fade-out that reaches zero alpha
        // deactivates it.
        m_FadeWidget.gameObject.SetActive(true);

        // Tell the build menu the tree is open and hide its pips; CloseTechTree reverses both.
        if (m_BuildMenu != null)
        {
            m_BuildMenu.OnTechTreeOpened();
            m_BuildMenu.m_GUIManager.m_PipManager.HidePips(true);
        }

        // After this, the layout block is skipped and the camera depth is only re-recorded if
        // something else changed it.
        m_Initialised = true;
    }

    [ContextMenu("Close")]
    public void CloseTechTree()
    {
        // The trait window comes back even when the early return below skips the rest.
        if (MonoBehaviourSingleton<CommanderUIManager>.Instance != null)
        {
            MonoBehaviourSingleton<CommanderUIManager>.Instance.m_TraitWindow.gameObject.SetActive(true);
        }

        // A tree whose root is inactive counts as already closed, so a second close does nothing
        // more. With no tree at all, the close still runs.
        if (m_ActiveTree != null && m_ActiveTree.m_goRoot.activeInHierarchy == false)
            return;

        // Navigation input stops from this point on.
        m_refActiveController = null;

        if(m_ActiveTree != null)
            m_ActiveTree.Close();

        // Camera depth is restored only when the fade-out finishes. If TweenIn starts first, it
        // replaces this callback, so the depth stays at the open value.
        TweenOut(delegate() {
            m_UICamera.depth = m_DefaultCameraDepth;
        });

        if (m_BuildMenu != null)
        {
            m_BuildMenu.OnTechTreeClosed();

            m_BuildMenu.m_GUIManager.m_PipManager.HidePips(false);
        }
    }

    /// <summary>
    /// The tree is open only when one exists and its root object is active in the hierarchy.
    /// </summary>
    public bool IsTechTreeOpen()
    {
        if (m_ActiveTree != null)
            return m_ActiveTree.m_goRoot.activeInHierarchy;
        else
            return false;
    }

    //----------
    // Private Methods
    //----------
    private void InstantiateTree(Race.RaceType a_eRaceType)
    {
        // Any existing tree is destroyed before the new one is created.
        if (m_ActiveTree != null)
            Destroy(m_ActiveTree.gameObject);

        TechTree goNewTree = null;
        switch (a_eRaceType)
        {
            case Race.RaceType.Human:
                goNewTree = m_HumanTreePrefab;
                break;
            case Race.RaceType.Lizardmen:
                goNewTree = m_LizardTreePrefab;
                break;
            case Race.RaceType.Undead:
                goNewTree = m_UndeadTreePrefab;
                break;
        }

        // NGUITools.AddChild instantiates the prefab as a child of this object. The local
        // transform is then reset so the tree sits at this object's origin.
        GameObject aux_TechTreeInstance = NGUITools.AddChild(gameObject, goNewTree.gameObject);
        m_ActiveTree = aux_TechTreeInstance.GetComponent<TechTree>();

        m_ActiveTree.transform.localPosition = Vector3.zero;
        m_ActiveTree.transform.localRotation = Quaternion.identity;
        m_ActiveTree.transform.localScale = Vector3.one;

        // The new tree receives this manager.
        m_ActiveTree.Initialise(this);

    }

    private void ProcessControllerNavigation()
    {
        // Navigation needs a tree, a selected node to move from, and controllers to read.
        if (m_ActiveTree == null)
            return;

        if (m_ActiveTree.m_refSelectedNode == null)
            return;

        if (m_refActiveController == null)
            return;

        bool bHasNavigatedThisFrame = false;
        bool bWantsToStepOutOfMenu = false;
        for (int i = 0; m_refActiveController != null && i < m_refActiveController.Count; i++)
        {
            // Movement and steering axes are added per axis, so either stick can navigate.
            Vector3 v3NavigationVector = Vector3.zero;
            v3NavigationVector.x  = m_refActiveController[i].GetAxis((int)ControllerInput.Horizontal);
            v3NavigationVector.x += m_refActiveController[i].GetAxis((int)ControllerInput.SteerX);
            v3NavigationVector.y  = m_refActiveController[i].GetAxis((int)ControllerInput.Vertical);
            v3NavigationVector.y += m_refActiveController[i].GetAxis((int)ControllerInput.SteerY);

            // Pushes below a squared length of 0.05 are ignored; for example, 0.2 on one axis
            // gives 0.04 and does not count.
            if (v3NavigationVector.sqrMagnitude >= 0.05)
            {
                bHasNavigatedThisFrame = true;

                // The timer counts down while a direction is held and is clamped at -1. After idle
                // it is -1, so the first push navigates at once and resets it to
                // m_AutoNavigationDelay. With the default of 0.15, a held stick then steps again
                // about every 0.15 seconds. Each pushing controller subtracts deltaTime, so two
                // held sticks drain it twice as fast.
                m_DelayRemainingUntilNextAutoNavigation -= Time.deltaTime;
                m_DelayRemainingUntilNextAutoNavigation = Mathf.Max(-1.0f, m_DelayRemainingUntilNextAutoNavigation);

                // Returning early also skips the back-button check and any later controllers for
                // this frame.
                if (m_DelayRemainingUntilNextAutoNavigation > 0.0f)
                {
                    return; // we have navigated this frame but the timer hasn't cleared, so we better do no more processing
                }

                // The keyboard and mouse controller gets a wider search cone in
                // GetNeighbouringNode.
                TechTreeNode refNextNode = m_ActiveTree.m_refSelectedNode.GetNeighbouringNode(v3NavigationVector, m_ConstrainNavigationToChildNodes, m_refActiveController[i] is KeyboardMouseController);
                // With no neighbour in that direction the timer is not reset, so the next frame
                // tries again at once.
                if (refNextNode == null)
                    return;

                refNextNode.Select(false);

                m_DelayRemainingUntilNextAutoNavigation = m_AutoNavigationDelay;
            }

            // The back button counts on release, from any controller.
            if (m_refActiveController[i].GetButtonUp((int)ControllerInput.MenuBack))
                bWantsToStepOutOfMenu = true;
        }

        // When no stick is pushed, the timer is reset so the next push is instant.
        if (!bHasNavigatedThisFrame)
            m_DelayRemainingUntilNextAutoNavigation = -1.0f;

        // Backing out closes the tree only in the main menu scene.
        if (JALVIBEXApplication.loadedLevelName == "scMainMenu" && bWantsToStepOutOfMenu)
            CloseTechTree();
    }

    /// <summary>
    /// Holds one completion callback. Each TweenIn or TweenOut replaces it, which drops the
    /// callback of a stopped fade.
    /// </summary>
    private event System.Action m_cbOnTweenComplete;

    // alpha fading
    private void TweenIn(System.Action a_cbOnTweenComplete = null)
    {
        // Stopping the running fade lets the new one start from whatever alpha was reached.
        if (m_AlphaTweenCoroutine != null)
            StopCoroutine(m_AlphaTweenCoroutine);

        m_cbOnTweenComplete = a_cbOnTweenComplete;
        m_AlphaTweenCoroutine = StartCoroutine(Coroutine_TweenAlpha(1.0f));
    }

    private void TweenOut(System.Action a_cbOnTweenComplete = null)
    {
        if(m_AlphaTweenCoroutine != null)
            StopCoroutine(m_AlphaTweenCoroutine);

        m_cbOnTweenComplete = a_cbOnTweenComplete;
        m_AlphaTweenCoroutine = StartCoroutine(Coroutine_TweenAlpha(0.0f));
    }

    private void SetAlpha(float a_fValue)
    {
        m_FadeWidget.alpha = a_fValue;
    }

    /// <summary>
    /// Smooth-step fade from the current alpha to the target. With a duration of 0.7, the lerp
    /// point grows by about 1.43 per second. The loop runs while the point is at most 1, so at
    /// least one frame passes, and then alpha is set exactly to the target.
    /// </summary>
    IEnumerator Coroutine_TweenAlpha(float a_fTargetAlpha)
    {
        float fStartAlpha = m_FadeWidget.alpha;
        float fEndAlpha = a_fTargetAlpha;

        float fTweenSpeed = 1f / m_PanelAlphaFadeDuration;

        float fLerpPoint = 0f;
        do
        {
            fLerpPoint += Time.deltaTime * fTweenSpeed;
            // smooth step
            float fVal = fLerpPoint * fLerpPoint * (3 - 2 * fLerpPoint);
            fVal = Mathf.Clamp01(fVal);
            float fCurrentAlpha = Mathf.Lerp(fStartAlpha, fEndAlpha, fVal);

            SetAlpha(fCurrentAlpha);

            yield return null;
        } while (fLerpPoint <= 1f);

        SetAlpha(fEndAlpha);

        // A fully faded widget is deactivated; OpenTechTree reactivates it.
        if (fEndAlpha == 0f)
            m_FadeWidget.gameObject.SetActive(false);

        m_AlphaTweenCoroutine = null;

        if (m_cbOnTweenComplete != null)
            m_cbOnTweenComplete();

        m_cbOnTweenComplete = null;
    }
}
