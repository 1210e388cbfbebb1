/*
 * Shows and hides a book overlay held in a singleton. ShowBook pops the book up or down: it pauses
 * time, swaps the player and GUI cameras for the book camera and fades a black quad, then
 * frame-counting coroutines clear the shared m_Busy flag. While m_Busy is set, ShowBook does
 * nothing and dialogue page turns are refused through CheckIfDialogCanTurnPage. Page turns
 * alternate between two animation sets, tracked by m_IsSetAShown, and switch render textures and
 * materials. LateUpdate turns the mouse over the book's page colliders into UI hover, press, click
 * and drag messages by casting a second ray through each page's own camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fungus;
using UnityEngine.Events;

public class BookManager : MonoBehaviourSingleton<BookManager>
{
    const bool KEEP_BOOK_ON_LEFT_CONTROLLER = false;

    public GameObject m_BookParent;
    public Animation m_BookAnimation;
    public AnimationClip m_OpenBookClip;
    public AnimationClip m_IdleAClip;
    public AnimationClip m_IdleBClip;
    public AnimationClip m_TurnPageAClip;
    public AnimationClip m_TurnPageBClip;
    public AnimationClip m_TurnBackPageAClip;
    public AnimationClip m_TurnBackPageBClip;
    public AnimationClip m_CloseAClip;
    public AnimationClip m_CloseBClip;

    public AnimationClip m_PopOpenClip;
    public AnimationClip m_PopCloseClip;

    public AnimationClip m_QuickPopOpenClip;
    public AnimationClip m_QuickPopCloseAClip;
    public AnimationClip m_QuickPopCloseBClip;

    /// <summary>
    /// Picks which of the two clip sets (A or B) the next turn or close uses. Every turn, forward
    /// or back, flips it, and each pop-up sets it back to true.
    /// </summary>
    public bool m_IsSetAShown = true;
    /// <summary>
    /// Set when a pop-up or pop-down starts and cleared by DelayedShowBookUI or HideBookParent.
    /// While it is set, ShowBook starts nothing and dialogue cannot turn pages.
    /// </summary>
    bool m_Busy = false;
    /// <summary>
    /// Becomes true as soon as the pop-up starts, but becomes false only when HideBookParent
    /// finishes. Each change is announced through OnBookIsActiveChanged.
    /// </summary>
    bool m_isActive = false;
    public bool IsBusy { get { return m_Busy; } }
    public bool IsActive { get { return m_isActive; } }

    /// <summary>
    /// Counted in frames rather than seconds, so the real wait depends on frame rate. It also keeps
    /// working while Time.timeScale is 0.
    /// </summary>
    public int m_QuickPopupFrameCount = 35;
    /// <summary>
    /// HideBookParent waits this many frames before it sets timeScale back to 1, then waits
    /// m_HideParentFramesDelay more frames before it hides the book. With the defaults, m_Busy
    /// clears 1 + 50 = 51 frames after the close starts.
    /// </summary>
    public int m_ResumeTimeScaleDelay = 1;
    public int m_HideParentFramesDelay = 50;


    public Camera m_BookCamera;
    public Camera m_GUIToHide;

    public GameObject m_LeftPageCollider;
    public GameObject m_RightPageCollider;

    /// <summary>
    /// The widget that was under the cursor most recently, kept so it can be sent OnHover false
    /// when the cursor moves off it.
    /// </summary>
    GameObject m_LastHoveredObject;

    public RenderCameraSwitcher[] m_RenderTextureSwitchers = null;
    public RenderCameraSwitcher[] m_AdditionalRenderTextureSwitchers = null;
    public MaterialSwitcher[] m_MaterialSwitchers = null;

    public Camera[] m_CamerasToTurnOffWhenNoBook = null;

    public MeshRenderer m_BlackQuad = null;
    public float m_BlackQuadFadeTime = 0.5f;
    /// <summary>
    /// Kept so that a new fade can stop the one still running. The routine runs on
    /// StaticMonoBehaviourEvents.Instance, so it has to be stopped there too.
    /// </summary>
    Coroutine m_BlackQuadFadeCoroutine = null;

    // Required coordinates, mouse dragging also counts as a click
    Vector3? m_LastMousePosition;
    /// <summary>
    /// m_LastMousePosition stays null until the first frame the button is held, and m_DragStarted
    /// turns true on the second such frame. Both are reset on release.
    /// </summary>
    bool m_DragStarted = false;

    /// <summary>
    /// Copied into DialogInput once in Awake, so changing it later has no effect there.
    /// </summary>
    public int m_DelayAfterPageTurn = 20;

    public VR_UIInputReceiver m_LeftVRInputReceiver = null;
    public VR_UIInputReceiver m_RightVRInputReceiver = null;

    public GameObject m_BookCoverQuad;

    public Shader m_ColourCorrection;
    public Shader m_SimpleColourCorrection;

    public static event Action<bool> OnBookIsActiveChanged;

    /// <summary>
    /// Holds the single pending completion callback. Each successful ShowBook replaces it, and the
    /// coroutine that ends the transition calls it once and then clears it.
    /// </summary>
    private event Action m_OnBookShownOrHidden;
    private static void OnBookIsActiveChangedEvent(bool a_IsActive)
    {
        if (OnBookIsActiveChanged != null)
        {
            OnBookIsActiveChanged(a_IsActive);
        }
    }

    public UnityEvent m_OnPageTurned;
    public UnityEvent m_OnPageTurnedBack;

    bool m_IsInDialogue = false;
    public bool IsInDialog
    {
        get { return m_IsInDialogue; }
        private set
        {
            m_IsInDialogue = value;
        }
    }

    /// <summary>
    /// The book parent starts inactive, so the first ShowBook(true) sees it as hidden and pops it
    /// up.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_BookParent.SetActive(false);
	
        DialogInput.CanTurnPageFunc = CheckIfDialogCanTurnPage;
        DialogInput.m_NumFramesDelayAfterPageTurn = m_DelayAfterPageTurn;

        DialogInput.OnPageStartsTurning += Fungus_DialogInput_OnPageStartsTurning;
    }

    /// <summary>
    /// Page turns started by dialogue take the same path as TurnPageAndSwitch: the animation first,
    /// then the texture switch.
    /// </summary>
    void Fungus_DialogInput_OnPageStartsTurning()
    {
        BookManager.Instance.PlayTurnPageAnimation();
        BookManager.Instance.SwitchRenderTextures();
    }
    /// <summary>
    /// The book camera and the switcher cameras stay off until a pop-up turns them on.
    /// </summary>
    IEnumerator Start()
    {
        // Turn off the camera on start
        if (m_BookCamera != null)
        {
            m_BookCamera.enabled = false;
        }
        foreach (var _Switcher in m_RenderTextureSwitchers)
        {
            if (_Switcher != null)
            {
                _Switcher.m_Camera.enabled = false;
            }
        }

        yield return null;
    }
    
    /// <summary>
    /// Unsubscribes from the static event so that DialogInput no longer calls back into a destroyed
    /// manager.
    /// </summary>
    void OnDestroy()
    {
        UICamera.m_ControllerCheckForTowerSelect = false;
        DialogInput.OnPageStartsTurning -= Fungus_DialogInput_OnPageStartsTurning;
    }

    /// <summary>
    /// Static so it can be stored in DialogInput's delegate. It returns false when no instance
    /// exists or while a transition is running.
    /// </summary>
    static bool CheckIfDialogCanTurnPage()
    {
        return BookManager.Instance != null && !BookManager.Instance.IsBusy;
    }

    /// <summary>
    /// Returns true only when a transition starts. It returns false when the parent is null, when
    /// the book is busy, or when the book is already in the requested state; in that case
    /// a_OnCompleted is not stored and is never called. For example, ShowBook(true) while the book
    /// is already shown returns false. The dialogue setup below runs before the busy test, so it
    /// applies even when the call returns false.
    /// </summary>
    public bool ShowBook(bool a_Active, bool a_StopTime = true, bool a_IsDialogue = false, Action a_OnCompleted = null)
    {
        if (m_BookParent == null)
        {
            return false;
        }        
        bool _Success = false;

        if (a_IsDialogue && a_Active && BookGUI.Instance != null)
        {
            BookGUI.Instance.m_NGUIBookBackground.SetActive(false);
            BookGUI.Instance.m_2PageParent.SetActive(true);

            this.IsInDialog = true;
			UserSettings.TriggerMusicVolumeChangedEvent();
        }

        bool _IsPoppingUp = false;
        bool _IsPoppingDown = false;

        // A pop-up needs an idle book, a request to show it and a hidden parent, and a pop-down
        // mirrors that. When both are false, only the dialogue setup above has run.
        _IsPoppingUp = !m_Busy && a_Active && !m_BookParent.activeInHierarchy;
        _IsPoppingDown = !m_Busy && !a_Active && m_BookParent.activeInHierarchy;

        if (_IsPoppingUp)
        {    
            if (!HelperFunctions.IsRunningPSVR)
            {
                // Turn off the local player cameras while the book is shown
                if (ScreenManager.m_Instance != null && ScreenManager.m_Instance.m_Screens != null)
                {
                    for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
                    {
                        PlayerUIManager _Player = ScreenManager.m_Instance.m_Screens[i];
                        if (_Player != null && _Player.m_LocalCamera != null)
                        {
                            if (_Player.m_LocalCamera.CameraComponent != null)
                            {
                                _Player.m_LocalCamera.CameraComponent.enabled = false;
                            }
                            if (_Player.m_LocalCamera.m_ParticleManager != null)
                            {
                                _Player.m_LocalCamera.m_ParticleManager.Hide();
                            }
                        }
                    }
                }
            }

            m_isActive = true;
            OnBookIsActiveChangedEvent(m_isActive);
            E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_ShowBook);
            m_IsSetAShown = true;
            m_Busy = true;
            UICamera.m_ControllerCheckForTowerSelect = true;

            // Time is resumed only in HideBookParent, which always sets timeScale to 1 rather than
            // to its earlier value.
            if (a_StopTime)
            {
                Time.timeScale = 0f;
            }
            m_BookParent.SetActive(true);
            
            // Resetting every material switcher on each pop-up makes the pages start from the same
            // materials every time.
            ResetMaterialSwitchers();

            if (!HelperFunctions.IsRunningPSVR)
            {
                m_BookCamera.enabled = true;
                FadeBlackQuad(m_BlackQuadFadeTime, true);

                if (ScreenManager.m_Instance != null)
                {
                    for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
                    {
                        // The GUI cameras stay off until HideBookParent turns them back on near
                        // the end of the close.
                        ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.m_GUICamera.enabled = false;

                        // Close the tech tree since it's not visible from the peek mode cameras
                        if (ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.TechTreeInstance.IsTechTreeOpen())
                        {
                            ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.TechTreeInstance.CloseTechTree();
                        }
                    }
                }

                // This loop checks ScreenManager.m_Instance for null in its condition, like the
                // loop above it.
                for (int i = 0; ScreenManager.m_Instance != null && i < ScreenManager.m_Instance.m_Screens.Count; ++i)
                {
                    if (ScreenManager.m_Instance.m_Screens[i] != null)
                    {
                        ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.m_BuildMenu.Disable();
                    }
                }
            }
            else
            {
                // No black fade
                m_BlackQuad.gameObject.SetActive(false);
            }

            m_BookAnimation.gameObject.SetActive(true);

            StartCoroutine(m_BookAnimation.Play(m_QuickPopOpenClip.name, false, null));
            // Note: Will set the busy flag to false.
            StartCoroutine(DelayedShowBookUI(true));

            foreach (var _Switcher in m_RenderTextureSwitchers)
            {
                if (_Switcher != null)
                {
                    _Switcher.m_Camera.enabled = true;
                    _Switcher.Reset();
                }
            }

            // For a pop-up, DelayedShowBookUI calls this callback once its frame count has passed.
            m_OnBookShownOrHidden = a_OnCompleted;
            _Success = true;
        }
        else if (_IsPoppingDown)
        {
            if (!HelperFunctions.IsRunningPSVR)
            {
                // Restore the local cameras
                if (ScreenManager.m_Instance != null && ScreenManager.m_Instance.m_Screens != null)
                {
                    for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
                    {
                        PlayerUIManager _Player = ScreenManager.m_Instance.m_Screens[i];
                        if (_Player != null && _Player.m_LocalCamera != null && _Player.m_LocalCamera.CameraComponent != null)
                        {
                            _Player.m_LocalCamera.CameraComponent.enabled = true;
                        }
                    }
                }
            }

            // The book stays busy and visible while it closes, and HideBookParent finishes the job
            // over the next frames.
            m_Busy = true;
            UICamera.m_ControllerCheckForTowerSelect = false;

            // This will set the activeInHierarchy to false on the book after a few frames
            StartCoroutine(HideBookParent());

            if (!HelperFunctions.IsRunningPSVR)
            {
                // Fade out the fake blacked out background
                // The black background will remain until the end of the layout animation
                FadeBlackQuad(m_BlackQuadFadeTime, false);

                for (int i = 0; ScreenManager.m_Instance != null && i < ScreenManager.m_Instance.m_Screens.Count; ++i)
                {
                    if (ScreenManager.m_Instance.m_Screens[i] != null)
                    {
                        ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.m_BuildMenu.Disable();
                    }
                }
            }
            else
            {
                // No fade time
                m_BlackQuad.gameObject.SetActive(false);
            }

            // Uses the close clip of whichever set is showing now, A or B.
            PlayCloseBookAnimation();

            foreach (var _Switcher in m_RenderTextureSwitchers)
            {
                if (_Switcher != null)
                {
                    _Switcher.m_Camera.enabled = false;
                }
            }

            // The dialogue layout is undone only when the hiding call also passes a_IsDialogue.
            if (a_IsDialogue && BookGUI.Instance != null)
            {
                BookGUI.Instance.m_NGUIBookBackground.SetActive(true);
                BookGUI.Instance.m_2PageParent.SetActive(false);

                this.IsInDialog = false;

                UserSettings.TriggerMusicVolumeChangedEvent();
            }

            m_OnBookShownOrHidden = a_OnCompleted;
            _Success = true;
        }

        return _Success;
    }

    public void ResetMaterialSwitchers()
    {
        for (int i = 0; i < m_MaterialSwitchers.Length; ++i)
        {
            m_MaterialSwitchers[i].ResetMaterialSwitch();
        }
    }

    IEnumerator DelayedShowPauseCamera()
    {
        yield return new WaitForSeconds(0.5f);

        BookGUI.Instance.m_LeftPageCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Waits by yielding single frames, which still advance while Time.timeScale is 0, unlike a
    /// scaled-time wait. It then clears m_Busy and calls the pending callback once.
    /// </summary>
    IEnumerator DelayedShowBookUI(bool a_Show)
    {
        for (int i = 0; i < m_QuickPopupFrameCount; ++i)
            yield return null;

        m_Busy = false;

        if (m_OnBookShownOrHidden != null)
        {
            m_OnBookShownOrHidden();
            m_OnBookShownOrHidden = null;
        }
    }

    /// <summary>
    /// Stops any fade that is still running so that a show and a hide never write alpha at the same
    /// time.
    /// </summary>
    void FadeBlackQuad(float a_Duration, bool a_ShowBlack)
    {
        // Stop the current coroutine
        if (m_BlackQuadFadeCoroutine != null)
        {
            StaticMonoBehaviourEvents.Instance.StopCoroutine(m_BlackQuadFadeCoroutine);
        }

        m_BlackQuadFadeCoroutine = StaticMonoBehaviourEvents.Instance.StartCoroutine(FadeBlackQuadRoutine(a_Duration, a_ShowBlack));
    }

    /// <summary>
    /// Starts from the quad's current alpha, so an interrupted fade carries on from where it
    /// stopped. For example, hiding from alpha 0.4 over 0.5 s gives alpha 0.2 after 0.25 s. It uses
    /// unscaled time so it runs while the game is paused. A duration of 0 or less skips the loop
    /// and sets the target alpha at once.
    /// </summary>
    IEnumerator FadeBlackQuadRoutine(float a_Duration, bool a_ShowBlack)
    {
        if (m_BlackQuad != null)
        {
            m_BlackQuad.gameObject.SetActive(true);

            Color _Color = m_BlackQuad.material.color;
            float _StartAlpha = _Color.a;
            float _TargetAlpha = a_ShowBlack ? 1f : 0f;

            float _Timer = 0;
            while (_Timer < a_Duration)
            {
                // The coroutine runs on another object, so the quad may be destroyed partway
                // through a fade.
                if (m_BlackQuad == null)
                {
                    yield break;
                }

                _Color.a = Mathf.Lerp(_StartAlpha, _TargetAlpha, _Timer / a_Duration);
                m_BlackQuad.material.color = _Color;

                _Timer += Time.unscaledDeltaTime;
                yield return null;
            }

            // The loop stops before the lerp reaches 1, so this sets the exact target value. The
            // quad is hidden only after a fade to clear.
            if (m_BlackQuad != null)
            {
                _Color.a = _TargetAlpha;
                m_BlackQuad.material.color = _Color;

                if (!a_ShowBlack)
                {
                    m_BlackQuad.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The steps come in a fixed order: resume time, wait, turn the GUI cameras back on, hide the
    /// book, clear busy and active, and finally call the callback.
    /// </summary>
    IEnumerator HideBookParent()
    {
        for (int i = 0; i < m_ResumeTimeScaleDelay; ++i)
            yield return null;

        Time.timeScale = 1f;

        for (int i = 0; i < m_HideParentFramesDelay; ++i)
            yield return null;

        if (ScreenManager.m_Instance != null)
        {
            for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
            {
                ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.m_GUICamera.enabled = true;
            }
        }

        m_BookParent.SetActive(false);
        m_BookCamera.enabled = false;
        m_Busy = false;
        m_isActive = false;
        OnBookIsActiveChangedEvent(m_isActive);

        if (m_OnBookShownOrHidden != null)
        {
            m_OnBookShownOrHidden();
            m_OnBookShownOrHidden = null;
        }
    }

    void OnBookWasPoppedUp()
    {
        PlayOpenBookAnimation();
    }

    /// <summary>
    /// Clears m_Busy on every scene load, so ShowBook accepts a new transition even if one was
    /// still counting frames.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        m_Busy = false;
    }

    /// <summary>
    /// Mouse picking only. It is skipped when VR motion controllers are in use. When no widget is
    /// hit this frame, the last hovered widget gets OnHover false.
    /// </summary>
    void LateUpdate()
    {
        if (m_BookCamera != null && BookGUI.Instance != null && !ControllerManager.IsVRMotionController)
        {            
            Ray _Ray = m_BookCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit _Hit;

            bool _HitUI = false;

            // Do hit on the collider, then do a second hit on the new UI camera
            if (Physics.Raycast(_Ray, out _Hit))
            {
                if (_Hit.collider.gameObject == m_LeftPageCollider)
                {
                    _HitUI = DoSecondRaycast(BookGUI.Instance.m_LeftPageCamera, BookGUI.Instance.m_LeftUICamera, _Hit);
                }
                else if (_Hit.collider.gameObject == m_RightPageCollider)
                {
                    _HitUI = DoSecondRaycast(BookGUI.Instance.m_RightPageCamera, BookGUI.Instance.m_RightUICamera, _Hit);
                }
            }

            // Notify for nothing hit
            if (!_HitUI)
            {
                if (m_LastHoveredObject != null && m_LastHoveredObject.activeInHierarchy)
                {
                    m_LastHoveredObject.SendMessage("OnHover", false);
                }

                m_LastHoveredObject = null;
            }
        }
    }

    /// <summary>
    /// Uses the first hit's texture coordinate, which runs 0 to 1 across the page mesh, as a
    /// viewport point for that page's camera. A hit at UV (0.25, 0.75) casts a ray a quarter of the
    /// way across and three quarters of the way up the page camera's view. RaycastHit.textureCoord
    /// is only meaningful when the hit collider is a MeshCollider.
    /// </summary>
    protected bool DoSecondRaycast(Camera a_Camera, UICamera a_UICamera, RaycastHit a_Hit)
    {
        bool _DidHit = false;

        // Re-do the raycast with the new UI camera
        Vector3 _Coordinates = new Vector3(a_Hit.textureCoord.x, a_Hit.textureCoord.y);

        Ray _Ray = a_Camera.ViewportPointToRay(_Coordinates);
        RaycastHit _Hit;

        if (Physics.Raycast(_Ray, out _Hit))
        {
            // Only a hit on a UIWidget counts. Any other hit returns false, and LateUpdate then
            // ends the hover.
            UIWidget _UIWidget = _Hit.collider.GetComponent<UIWidget>();
            if (_UIWidget != null)
            {
                GameObject _GO = _UIWidget.gameObject;

                _DidHit = true;
                if (_GO != m_LastHoveredObject)
                {
                    // New thing hit
                    if (m_LastHoveredObject != null && m_LastHoveredObject.activeInHierarchy)
                    {
                        UICamera.Notify(m_LastHoveredObject, "OnHover", false);
                    }

                    m_LastHoveredObject = _GO;

                    UICamera.Notify(_GO, "OnHover", true);
                }

                // Each press and each release creates a new currentTouch that points at the
                // widget, so the UI sees the press and release as coming from that widget.
                if (Input.GetMouseButtonDown(0))
                {
                    UICamera.currentTouch = new UICamera.MouseOrTouch();
                    UICamera.currentTouch.current = _GO;
                    UICamera.currentTouch.pressed = _GO;
                    UICamera.Notify(_GO, "OnPress", true);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // Only care about clicking
                    UICamera.currentTouch = new UICamera.MouseOrTouch();
                    UICamera.currentTouch.current = _GO;
                    UICamera.currentTouch.pressed = _GO;
                    UICamera.Notify(_GO, "OnClick", null);
                    UICamera.Notify(_GO, "OnPress", false);
                    UICamera.Notify(_GO, "OnDragEnd", null);
                    UICamera.Notify(_GO, "OnHover", true);

                    // Disable the UI after the click
                    a_UICamera.enabled = false;

                    m_LastMousePosition = null;
                    m_DragStarted = false;
                }
                else if (Input.GetMouseButton(0))
                {
                    // Check for drag
                    if (m_LastMousePosition == null)
                    {
                        m_LastMousePosition = Input.mousePosition;
                    }
                    else if (!m_DragStarted)
                    {
                        UICamera.Notify(_GO, "OnDragStart", null);
                        m_DragStarted = true;

                        a_UICamera.enabled = true;
                    }
                    else
                    {
                        Vector2 _Delta = (Vector2)(Input.mousePosition - m_LastMousePosition);
                        m_LastMousePosition = Input.mousePosition;
                        UICamera.Notify(_GO, "OnDrag", (Vector2)_Delta);
                    }
                }
            }
        }

        return _DidHit;
    }
    
    /// <summary>
    /// Chooses the clip from the current set and then flips the set, so forward turns go A, B, A.
    /// When the animation finishes, DoneTurningPage invokes m_OnPageTurned.
    /// </summary>
    public void PlayTurnPageAnimation()
    {
        string _AnimName;
        if (m_IsSetAShown)
        {
            _AnimName = m_TurnPageAClip.name;
        }
        else
        {
            _AnimName = m_TurnPageBClip.name;
        }
        m_IsSetAShown = !m_IsSetAShown;

        StartCoroutine(m_BookAnimation.Play(_AnimName, false, DoneTurningPage));

        E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_TurnBook);
    }

    void DoneTurningPage()
    {
        if (m_OnPageTurned != null)
        {
            m_OnPageTurned.Invoke();
        }
    }

    /// <summary>
    /// Flips the set the same way a forward turn does. After a forward turn from set A, the back
    /// turn uses the B clip.
    /// </summary>
    public void PlayTurnBackPageAnimation()
    {
        string _AnimName;
        if (m_IsSetAShown)
        {
            _AnimName = m_TurnBackPageAClip.name;
        }
        else
        {
            _AnimName = m_TurnBackPageBClip.name;
        }
        m_IsSetAShown = !m_IsSetAShown;

        StartCoroutine(m_BookAnimation.Play(_AnimName, false, DoneTurningPageBack));

        E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_TurnBook);
    }

    void DoneTurningPageBack()
    {
        if (m_OnPageTurnedBack != null)
        {
            m_OnPageTurnedBack.Invoke();
        }
    }

    /// <summary>
    /// Chains into PlayIdleBookAnimation once the open clip finishes.
    /// </summary>
    public void PlayOpenBookAnimation()
    {
        E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_ShowBook);

        StartCoroutine(m_BookAnimation.Play(m_OpenBookClip.name, false, PlayIdleBookAnimation));
    }

    public void PlayIdleBookAnimation()
    {
        StartCoroutine(m_BookAnimation.Play(m_IdleAClip.name, false, null));
    }

    /// <summary>
    /// The sound manager is null-checked here, so a close can still play its animation when there
    /// is no sound manager.
    /// </summary>
    public void PlayCloseBookAnimation()
    {
        if (E3CrappySoundManager.instance != null)
        {
            E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_HideBook);
        }

        if (m_IsSetAShown)
        {
            StartCoroutine(m_BookAnimation.Play(m_QuickPopCloseAClip.name, false, null));
        }
        else
        {
            StartCoroutine(m_BookAnimation.Play(m_QuickPopCloseBClip.name, false, null));
        }
    }

    public void PlayPopCloseAnimation()
    {
        StartCoroutine(m_BookAnimation.Play(m_PopCloseClip.name, false, null));
    }

    private void DoRenderCameraSwitchers()
    {
        foreach (var _Switcher in m_RenderTextureSwitchers)
        {
            if (_Switcher != null)
            {
                _Switcher.SwitchRenderTexture();
            }
        }
        foreach (var _Switcher in m_AdditionalRenderTextureSwitchers)
        {
            if (_Switcher != null)
            {
                _Switcher.SwitchRenderTexture();
            }
        }
    }

    /// <summary>
    /// Render-texture switchers are switched now and again through a delayed call, while material
    /// switchers are switched only once.
    /// </summary>
    public void SwitchRenderTextures()
    {
        // Workaround to have the old and new render texture available for a bit
        DoRenderCameraSwitchers();
        HelperFunctions.CallFunctionDelayed(DoRenderCameraSwitchers, 1);
        
        foreach (var _Switcher in m_MaterialSwitchers)
        {
            if (_Switcher != null)
            {
                _Switcher.SwitchMaterials();
            }
        }
    }

    public void TurnPageAndSwitch()
    {
        PlayTurnPageAnimation();
        SwitchRenderTextures();
    }

    public void TurnPageBackAndSwitch()
    {
        PlayTurnBackPageAnimation();
        SwitchRenderTextures();
    }

    /// <summary>
    /// Replaces m_OnPageTurned for good, so later plain turns also invoke a_Event.
    /// </summary>
    public void TurnPageAndSwitchEvent(UnityEvent a_Event)
    {
        m_OnPageTurned = a_Event;

        PlayTurnPageAnimation();
        SwitchRenderTextures();
    }

    /// <summary>
    /// Replaces m_OnPageTurnedBack for good, just as the forward version replaces m_OnPageTurned.
    /// </summary>
    public void TurnPageBackAndSwitchEvent(UnityEvent a_Event)
    {
        m_OnPageTurnedBack = a_Event;

        PlayTurnBackPageAnimation();
        SwitchRenderTextures();
    }
}
