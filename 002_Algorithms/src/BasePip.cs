/*
 * Places an on-screen indicator widget for a world target each frame: Update calls
 * RecalculatePosition, which projects the target into the camera viewport and sets the widget's
 * four anchors. The indicator is either pinned to the screen edge nearest the target, or centred
 * on the target when it is in view. Each pin is pushed inward by the overlap count that PipManager
 * reports, so that stacked pips do not cover each other. SetUp must run before the first Update,
 * because it supplies the manager, camera, target and parent anchor. DestroyPip asks every
 * screen's pip manager to remove this pip.
 */
using UnityEngine;

public class BasePip : MonoBehaviour
{
    /// <summary>
    /// Base thickness of an edge pin and the step per overlapping pip. With 2 overlaps, a left-edge
    /// pin spans 0 to 0.05 + 0.05 * 2 = 0.15.
    /// </summary>
    private const float OVERLAP_OFFSET = 0.05f;

    /// <summary>
    /// When set, the pip collapses and hides its particle while the target is strictly inside the
    /// viewport and in front of the camera.
    /// </summary>
    public bool m_HideWhenTargetVisible;
    /// <summary>
    /// Keeps the pip alive without a target, positioned from m_Location, which then keeps whatever
    /// value it last held.
    /// </summary>
    public bool m_BaseOffLocation;

    /// <summary>
    /// A nonzero value makes SetUp schedule DestroyPip after this many seconds; zero leaves removal
    /// to target loss.
    /// </summary>
    public float m_DestroyAfterTime;

    [SerializeField] private PipType m_Type;
    [SerializeField] private UIWidget m_Self;
    [SerializeField] protected ParticleSystem m_CurrentParticle;

    private Vector3 m_Location;

    private Transform m_Target;
    private Camera m_Camera;
    private PipManager m_Manager;
    private UIWidget m_Parent;
    private bool m_IsEnabled = true;
    /// <summary>
    /// Set by DestroyPip so that RecalculatePosition stops touching the widget once removal has
    /// started.
    /// </summary>
    private bool m_Destroying;
    private int m_Priority;
    
    private int m_PlayerIndex;
    private int m_NumPlayers;

    /// <summary>
    /// Viewport coordinates clamped to 0..1, and mirrored when the target is behind the camera;
    /// they are exposed through XPos and YPos.
    /// </summary>
    private float m_YPos;
    private float m_XPos;

    private Vector3 m_Position;

    public PipType PipType
    {
        get { return m_Type; }
    }

    public int Priority
    {
        get { return m_Priority; }
    }

    public UIWidget Widget
    {
        get { return m_Self; }
    }

    public float YPos
    {
        get { return m_YPos; }
    }

    public float XPos
    {
        get { return m_XPos; }
    }

    public bool Enabled
    {
        get { return m_IsEnabled; }
    }

    /// <summary>
    /// Tints the particle with the glow colour, then does the shared setup.
    /// </summary>
    public virtual void SetUp(Transform a_Target, Color32 a_GlowColor, Camera a_Cam, PipManager a_Manager, UIWidget a_Parent, int a_PlayerIndex, int a_NumPlayers, Race.RaceType a_Race = Race.RaceType.Unknown)
    {
        m_CurrentParticle.startColor = a_GlowColor;
        SetUp(a_Target, a_Parent, a_Cam, a_Manager, a_PlayerIndex, a_NumPlayers);
    }

    /// <summary>
    /// Stores the collaborators and takes a priority value from the manager. It anchors the widget
    /// to the parent so that the anchor values set later are measured against the parent's rect.
    /// </summary>
    public void SetUp(Transform a_Target, UIWidget a_Parent, Camera a_Cam, PipManager a_Manager, int a_PlayerIndex, int a_NumPlayers)
    {
        m_Manager = a_Manager;
        m_Priority = m_Manager.GetPipValue();
        m_Target = a_Target;
        m_Parent = a_Parent;
        m_Camera = a_Cam;
        m_PlayerIndex = a_PlayerIndex;
        m_NumPlayers = a_NumPlayers;

        m_Self.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        m_Self.SetAnchor(m_Parent.transform);

        if (m_DestroyAfterTime != 0)
        {
            // Invoke resolves the method by its string name, so renaming DestroyPip silently stops
            // timed removal.
            Invoke("DestroyPip", m_DestroyAfterTime);
        }
    }

    /// <summary>
    /// Recomputes the widget's anchors from the target's viewport position. If there is no target
    /// and m_BaseOffLocation is false, the pip removes itself instead.
    /// </summary>
    public void RecalculatePosition()
    {
        if (m_Destroying)
            return;

        if (m_Target != null || m_BaseOffLocation)
        {
            // Queried before any early return. The count shifts every edge pin inward by
            // OVERLAP_OFFSET per overlap.
            int numOverlaps = m_Manager.OverlappingPips(this);

            if (m_Target != null)
            {
                m_Location = m_Target.position;
            }

            // Viewport x and y lie in 0..1 when on screen; z is the distance along the camera's
            // forward axis, and it is negative behind the camera.
            m_Position = m_Camera.WorldToViewportPoint(m_Location);
            // A target just behind the camera (z between -5 and 0) leaves the anchors as they were
            // last frame.
            if (m_Position.z < 0f && m_Position.z > -5)
            {
                return;
            }

            m_XPos = Mathf.Clamp(m_Position.x, 0f, 1f);
            m_YPos = Mathf.Clamp(m_Position.y, 0f, 1f);

            if (m_Position.z < 0)
            {
                // Behind the camera the projection is mirrored, so both axes are flipped back to
                // point the right way.
                m_XPos = 1f - m_XPos;
                m_YPos = 1f - m_YPos;
            }


            if (m_Position.x > 0f && m_Position.x < 1f &&
                m_Position.y > 0f && m_Position.y < 1f && m_Position.z > 0f && m_HideWhenTargetVisible)
            {
                // The m_IsEnabled guard makes the collapse happen once on entering view, not every
                // frame.
                if (m_IsEnabled)
                {
                    m_Self.leftAnchor.Set(0f, 0f);
                    m_Self.rightAnchor.Set(0f, 0f);
                    m_Self.bottomAnchor.Set(0f, 0f);
                    m_Self.topAnchor.Set(0f, 0f);
                    m_IsEnabled = false;
                    m_CurrentParticle.gameObject.SetActive(false);
                }
                return;
            }
            else
            {
                if (!m_IsEnabled)
                {
                    // Re-activates the particle only on the transition back from hidden.
                    m_CurrentParticle.gameObject.SetActive(true);
                }
                m_IsEnabled = true;
            }

            // Pin to the left edge: the target is left of the view and in front, or right of the
            // view and behind (mirrored).
            if ((m_Position.x < 0f && m_Position.z > 0) || 
                (m_Position.x > 1f && m_Position.z < 0))
            {
                m_Self.leftAnchor.Set(0f, 0f);
                m_Self.rightAnchor.Set(OVERLAP_OFFSET + OVERLAP_OFFSET * numOverlaps, OVERLAP_OFFSET + OVERLAP_OFFSET * numOverlaps);
                
            }
            else if (m_Position.x > 1f || (m_Position.z < 0f && m_Position.x < 0))
            {
                // Pin to the right edge, starting at 0.95 and moving left 0.05 per overlap. With 1
                // overlap the span is 0.90 to 1.
                m_Self.leftAnchor.Set(0.95f - OVERLAP_OFFSET * numOverlaps, 0.95f - OVERLAP_OFFSET * numOverlaps);
                m_Self.rightAnchor.Set(1f, 1f);
            }
            else
            {
                // On-screen or mirrored horizontal case: a 0.05-wide band centred on xPos.
                float xPos = m_Position.x;

                if (m_Position.z < 0 )
                {
                    // Behind the camera, x is mirrored and also shifted by the overlap step.
                    xPos = 1 - xPos - OVERLAP_OFFSET * numOverlaps;
                }

                if (xPos > 0.95f)
                {
                    // Keeps the band inside the right edge, e.g. x = 0.98 with 0 overlaps is moved
                    // to 0.95.
                    xPos = 0.95f - OVERLAP_OFFSET * numOverlaps;
                }

                m_Self.leftAnchor.Set(xPos - 0.025f, xPos - 0.025f);
                m_Self.rightAnchor.Set(xPos + 0.025f, xPos + 0.025f);
            }

            // Targets below the view, or any target behind the camera, are pinned to the bottom
            // edge.
            if (m_Position.y < 0f || m_Position.z < 0)
            {
                m_Self.bottomAnchor.Set(0f, 0f);
                m_Self.topAnchor.Set(OVERLAP_OFFSET + OVERLAP_OFFSET * numOverlaps, OVERLAP_OFFSET + OVERLAP_OFFSET * numOverlaps);
            }
            else if (m_Position.y > 1f)
            {
                // Pin to the top edge, starting at 0.95 and moving down per overlap.
                m_Self.bottomAnchor.Set(0.95f - OVERLAP_OFFSET * numOverlaps, 0.95f - OVERLAP_OFFSET * numOverlaps);
                m_Self.topAnchor.Set(1f, 1f);
            }
            else
            {
                // On-screen vertical case: a 0.05-tall band centred on y, capped at 0.95 minus the
                // overlap shift.
                float yPos = m_Position.y;
                
                if (yPos > 0.95f)
                {
                    yPos = 0.95f - OVERLAP_OFFSET * numOverlaps;
                }

                m_Self.bottomAnchor.Set(yPos - 0.025f, yPos - 0.025f);
                m_Self.topAnchor.Set(yPos + 0.025f, yPos + 0.025f);
            }
        }
        else
        {
            // The target is gone and there is no fixed location to fall back on.
            DestroyPip();
        }
    }

    /// <summary>
    /// Marks the pip as destroying first, so later Update calls return early. It then asks each
    /// screen's pip manager to remove this pip.
    /// </summary>
    private void DestroyPip()
    {
        m_Destroying = true;
        for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
        {
            ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.m_PipManager.RemovePip(this);
        }
    }

    private void Update()
    {
        // Anchors are recomputed every frame so the pip tracks moving targets and camera motion.
        RecalculatePosition();
    }

    /// <summary>
    /// Left safe-area margin for this player's viewport. The display ratio is remapped from the
    /// range 1..0.9 onto 0 up to a per-layout maximum.
    /// </summary>
    private float GetLeftBufferForScreenSafe(float a_DisplayRatio)
    {
        switch (m_NumPlayers)
        {
            case 1:
                return a_DisplayRatio.Remap(1F, 0.9F, 0f, 0.08f);
            case 2:
                // In two-player mode only player 0 gets a left margin.
                if (m_PlayerIndex == 0)
                {
                    return a_DisplayRatio.Remap(1F, 0.9F, 0f, 0.2f);
                }
                else
                {
                    return 0f;
                }
            case 4:
                // In four-player mode players 0 and 2 get a left margin.
                if (m_PlayerIndex == 0 || m_PlayerIndex == 2)
                {
                    return a_DisplayRatio.Remap(1F, 0.9F, 0f, 0.17f);
                }
                else
                {
                    return 0f;
                }
            default:
                return a_DisplayRatio.Remap(1F, 0.9F, 0f, 0.08f);
        }
    }

    /// <summary>
    /// Right safe-area bound as a fraction, remapped from 1 down toward a per-layout minimum.
    /// </summary>
    private float GetRightBufferForScreenSafe(float a_DisplayRatio)
    {
        switch (m_NumPlayers)
        {
            case 1:
                return a_DisplayRatio.Remap(1F, 0.9F, 1f, 0.92f);
            case 2:
                if (m_PlayerIndex == 1)
                {
                    return a_DisplayRatio.Remap(1F, 0.9F, 1f, 0.8f);
                }
                else
                {
                    return 1f;
                }
            case 4:
                if (m_PlayerIndex == 1 || m_PlayerIndex == 3)
                {
                    return a_DisplayRatio.Remap(1F, 0.9F, 1f, 0.83f);
                }
                {
                    return 1f;
                }
            default:
                return a_DisplayRatio.Remap(1F, 0.9F, 1f, 0.92f);
        }
    }

    /// <summary>
    /// Top safe-area bound; in four-player mode only players 0 and 1 are inset.
    /// </summary>
    private float GetTopBufferForScreenSafe(float a_DisplayRatio)
    {
        switch (m_NumPlayers)
        {
            case 1:
            case 2:
                return a_DisplayRatio.Remap(1F, 0.9F, 1f, 0.95f);
            case 4:
                if (m_PlayerIndex == 0 || m_PlayerIndex == 1)
                {
                    return a_DisplayRatio.Remap(1F, 0.9F, 1f, 0.86f);
                }
                else
                {
                    return 1f;
                }
            default:
                return a_DisplayRatio.Remap(1F, 0.9F, 1f, 0.95f);
        }
    }

    /// <summary>
    /// Bottom safe-area margin; in four-player mode only players 2 and 3 are inset.
    /// </summary>
    private float GetBottomBufferForScreenSafe(float a_DisplayRatio)
    {
        switch (m_NumPlayers)
        {
            case 1:
            case 2:
                return a_DisplayRatio.Remap(1F, 0.9F, 0f, 0.05f);
            case 4:
                if (m_PlayerIndex == 2 || m_PlayerIndex == 3)
                {
                    return a_DisplayRatio.Remap(1F, 0.9F, 0f, 0.14f);
                }
                else
                {
                    return 0f;
                }
            default:
                return a_DisplayRatio.Remap(1F, 0.9F, 0f, 0.05f);
        }
    }
}
