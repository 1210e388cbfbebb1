/*
 * Moves the camera rigs to this tower when the user looks at it long enough. While the look lasts,
 * Update fills a radial loader. When the loader completes, a coroutine fades to black while
 * sliding the rigs from the current tower toward this one. It then reparents the rigs to this
 * tower's camera point, swaps the audio, and fades back in while sliding the last stretch. A
 * static reference tracks the active tower, whose collider is disabled. A static fade flag freezes
 * input on every tower until the move finishes.
 */
using UnityEngine;
using System.Collections;

public class MoveCameraToTowerScript : MonoBehaviour
{
    public Transform m_CardboardRootToMove;
    public Transform m_GearVRRootToMove;
    /// <summary>
    /// The rigs are parented here at zero local position when this tower becomes active.
    /// </summary>
    public Transform m_NewCameraParent;
    public Collider m_Collider;

    public UIWidget m_WidgetParent;
    public UISprite m_FillSprite;

    public UIPanel m_BlackFadePanel;
    public MeshRenderer[] m_BlackFadeRenderers;

    bool m_IsPointerOver;
    float m_PointerOverTime;
    public float m_Time_LookUntilShowSprite = 0.5f;
    public float m_Time_LookUntilMove = 2.0f;

    /// <summary>
    /// Shared by all towers; this tower's camera parent gives the start point of the next
    /// transition.
    /// </summary>
    public static MoveCameraToTowerScript m_CurrentlyActiveTower;
    public bool m_StartsSelected;
    /// <summary>
    /// Static, so one transition stops Update and the pointer callbacks on every tower.
    /// </summary>
    public static bool m_CurrentlyDoingFade = false;
    public float m_BlackFadeTime = 0.5f;
    public AudioSource m_ThisSFX;
    public AudioSource m_NextSFX;
    /// <summary>
    /// World distance the rigs slide at the end of the fade-out and the start of the fade-in, so
    /// the move reads as motion rather than a cut.
    /// </summary>
    public float m_DistanceToSlideIn = 1.0f;

    void Reset()
    {
        // Reset is editor-only; each field is filled only when empty, from scene objects found by
        // name.
        if(m_CardboardRootToMove == null)
        {
            GameObject _CardboardMain = GameObject.Find("CardboardMain");
            if(_CardboardMain != null)
            {
                m_CardboardRootToMove = _CardboardMain.transform;
            }
        }
        if(m_GearVRRootToMove == null)
        {
            GameObject _GearVR = GameObject.Find("GearVRCamera");
            if(_GearVR != null)
            {
                m_GearVRRootToMove = _GearVR.transform;
            }
        }

        if(m_NewCameraParent == null)
        {
            // Takes the first direct child without a collider, which skips the child used as the
            // look target.
            foreach(Transform _Transform in transform)
            {
                if(_Transform.GetComponent<Collider>() == null)
                {
                    m_NewCameraParent = _Transform;
                    break;
                }
            }
        }

        this.GetComponentInChildrenIfNull(ref m_Collider);

        this.GetComponentInChildrenIfNull(ref m_WidgetParent);

        if(m_FillSprite == null)
        {
            UISprite[] _Sprites = GetComponentsInChildren<UISprite>();
            for(int i = 0; i < _Sprites.Length; ++i)
            {
                // The loader sprite is matched by its exact object name.
                if(_Sprites[i].name == "Sprite-Loader")
                {
                    m_FillSprite = _Sprites[i];
                    break;
                }
            }
        }

        if(m_BlackFadePanel == null)
        {
            GameObject _BlackPanel = GameObject.Find("UI Root - Fader");
            if(_BlackPanel != null)
            {
                m_BlackFadePanel = _BlackPanel.GetComponent<UIPanel>();
            }
        }
    }

    void Awake()
    {
        // This snaps the rigs here with no fade; if several towers have the flag set, the last one
        // to run Awake holds the static reference.
        if(m_StartsSelected)
        {
            MakeThisTowerActiveNow();
        }

        m_WidgetParent.alpha = 0.0f;
    }

    void Update()
    {
        // During any fade, no tower builds up dwell time.
        if(m_CurrentlyDoingFade)
        {
            return;
        }
        if(m_IsPointerOver)
        {
            m_PointerOverTime += Time.deltaTime;
            float _radialAlpha = Mathf.Clamp01(m_PointerOverTime / m_Time_LookUntilShowSprite);
            m_WidgetParent.alpha = _radialAlpha;

            // With the defaults of 0.5 and 2.0, a look of 1.25 s gives a fill of 0.5.
            float _radialTimePercent = Mathf.Clamp01((m_PointerOverTime - m_Time_LookUntilShowSprite) / (m_Time_LookUntilMove - m_Time_LookUntilShowSprite));
            float _radialFillAmount = Mathf.Lerp(0.0f, 1f, _radialTimePercent);
            m_FillSprite.fillAmount = _radialFillAmount;

            if(m_PointerOverTime >= m_Time_LookUntilMove)
            {
                // This must run before the coroutine sets the fade flag; once the flag is set,
                // PointerOver_Ended would return early and leave the loader showing.
                PointerOver_Ended();
                Debug.LogError("Just selected tower [" + this + "].", this);
                StartCoroutine(MakeThisTowerActive());
            }
        }
    }

    /// <summary>
    /// Both rigs move to the same world position; an unassigned rig is skipped.
    /// </summary>
    void SetRootTransformPosition(Vector3 a_Position)
    {
        if(m_CardboardRootToMove != null)
        {
            m_CardboardRootToMove.transform.position = a_Position;
        }
        if(m_GearVRRootToMove != null)
        {
            m_GearVRRootToMove.transform.position = a_Position;
        }
    }

    void SetBlackFadeAlpha(float a_Alpha)
    {
        if(m_BlackFadeRenderers != null)
        {
            for(int i = 0; i < m_BlackFadeRenderers.Length; ++i)
            {
                if(m_BlackFadeRenderers[i] != null)
                {
                    // sharedMaterial changes the material that every renderer using it shares, not
                    // a copy for each renderer.
                    Color _TempColour = m_BlackFadeRenderers[i].sharedMaterial.color;
                    _TempColour.a = a_Alpha;
                    m_BlackFadeRenderers[i].sharedMaterial.color = _TempColour;
                }
            }
        }
    }

    IEnumerator MakeThisTowerActive()
    {
        // Set first, so every tower ignores input for the whole sequence.
        m_CurrentlyDoingFade = true;

        // The start comes from the previously active tower; because the direction is normalized,
        // the slide length equals m_DistanceToSlideIn whatever the spacing between towers.
        Vector3 _StartPosition = m_CurrentlyActiveTower.m_NewCameraParent.transform.position;
        Vector3 _EndPosition = m_NewCameraParent.position;

        Vector3 _Direction = (_EndPosition - _StartPosition).normalized;

        float _FadeTime = 0.0f;
        float _PercentComplete = 0.0f;

        Vector3 _FadeStartPosition = _StartPosition;
        // Example: old tower at (0,0,0), new tower at (10,0,0), distance 1; the fade-out slides
        // the rigs from (0,0,0) to (1,0,0).
        Vector3 _FadeEndPosition = _StartPosition + (_Direction * m_DistanceToSlideIn);
        Vector3 _FadeCameraPosition = _FadeStartPosition;
        while(_FadeTime < m_BlackFadeTime)
        {
            _FadeTime += Time.deltaTime;
            _PercentComplete = _FadeTime / m_BlackFadeTime;

            if(m_BlackFadePanel != null)
            {
                m_BlackFadePanel.alpha = _PercentComplete;
            }
            SetBlackFadeAlpha(_PercentComplete);

            // The last frame can push the percentage past 1, but Lerp clamps t, so the position
            // stops exactly at the end point.
            _FadeCameraPosition = Vector3.Lerp(_FadeStartPosition, _FadeEndPosition, _PercentComplete);
            SetRootTransformPosition(_FadeCameraPosition);

            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        // Reparenting happens while the screen is black, so the jump to the new tower is hidden.
        MakeThisTowerActiveNow();

        _FadeTime = 0.0f;
        _PercentComplete = 0.0f;

        // The fade-in mirrors the fade-out; in the example above it slides the rigs from (9,0,0)
        // to (10,0,0), in world space even though they are now children of the new parent.
        _FadeStartPosition = _EndPosition - (_Direction * m_DistanceToSlideIn);
        _FadeEndPosition = _EndPosition;
        _FadeCameraPosition = _FadeStartPosition;

        if(m_ThisSFX != null)
        {
            m_ThisSFX.Stop();
        }
        if(m_NextSFX != null)
        {
            m_NextSFX.Play();
        }


        while(_FadeTime < m_BlackFadeTime)
        {
            _FadeTime += Time.deltaTime;
            _PercentComplete = _FadeTime / m_BlackFadeTime;

            if(m_BlackFadePanel != null)
            {
                m_BlackFadePanel.alpha = 1.0f - _PercentComplete;
            }
            SetBlackFadeAlpha(1.0f - _PercentComplete);

            _FadeCameraPosition = Vector3.Lerp(_FadeStartPosition, _FadeEndPosition, _PercentComplete);
            SetRootTransformPosition(_FadeCameraPosition);

            yield return null;
        }

        // Clearing the flag lets every tower accept looks again.
        m_CurrentlyDoingFade = false;
    }

    void MakeThisTowerActiveNow()
    {
        // The previous tower's collider is turned back on so it can be selected again, then this
        // tower's collider is turned off.
        if(m_CurrentlyActiveTower != null)
        {
            m_CurrentlyActiveTower.m_Collider.enabled = true;
        }

        m_CurrentlyActiveTower = this;
        m_Collider.enabled = false;

        if(m_CardboardRootToMove != null)
        {
            m_CardboardRootToMove.parent = m_NewCameraParent;
            m_CardboardRootToMove.transform.localPosition = Vector3.zero;
        }
        if(m_GearVRRootToMove != null)
        {
            m_GearVRRootToMove.parent = m_NewCameraParent;
            m_GearVRRootToMove.transform.localPosition = Vector3.zero;
        }

        if(m_ThisSFX != null)
        {
            m_ThisSFX.Stop();
        }
        if(m_NextSFX != null)
        {
            m_NextSFX.Play();
        }
    }

    /// <summary>
    /// Starts the same faded transition without any dwell.
    /// </summary>
    public void ActivateNow()
    {
        StartCoroutine(MakeThisTowerActive());
    }

    public void PointerOver_Started()
    {
        if(m_CurrentlyDoingFade || VRItemInfoDisplay.m_BlockAllVRSelections)
        {
            return;
        }

        m_IsPointerOver = true;
        // The timer restarts on each new look, so the dwell must be continuous.
        m_PointerOverTime = 0.0f;
    }

    public void PointerOver_Ended()
    {
        if(m_CurrentlyDoingFade || VRItemInfoDisplay.m_BlockAllVRSelections)
        {
            return;
        }

        m_IsPointerOver = false;
        m_WidgetParent.alpha = 0.0f;
        m_FillSprite.fillAmount = 0.0f;
    }

}
