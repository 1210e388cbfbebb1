/*
 * Places an edge indicator for a world target by setting the widget's four anchors as fractions of
 * its parent. Awake must fetch the widget before SetUp stores the target, tints the widget and
 * particles and picks a particle system by race. RecalculatePosition then moves the indicator for
 * a given camera. It can optionally hide while the target is on screen, and it mirrors targets
 * that are behind the camera onto the screen edges.
 */
using UnityEngine;

//This is the Class that will display the pips
public class PipGUI : MonoBehaviour
{
    private const float MAX_SCALE_DISTANCE = 3.0f;

    //Components
    public Transform m_Target;
    private UIWidget m_Self;
    public UIWidget m_Parent;
    [SerializeField]
    private ParticleSystem[] m_Particles;
    private ParticleSystem m_CurrentParticle;

    public bool m_HideWhenTargetVisible = false;
    private bool m_Enabled = true;

    void Awake()
    {
        m_Self = gameObject.GetComponent<UIWidget>();
    }

    //Assign the target and Init the color of the arrow
    public void SetUp(Transform a_Target, Color32 a_GlowColor, UIWidget a_Parent, Race.RaceType a_Race)
    {
        m_Target = a_Target;
        m_Self.color = a_GlowColor;
        m_Parent = a_Parent;

        m_Self.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        m_Self.SetAnchor(m_Parent.transform);

        // At least two particle systems are needed: index 0 serves Human and any unlisted race,
        // index 1 serves Lizardmen, and the unused one is deactivated.
        for (int i = 0; i < m_Particles.Length; ++i)
        {
            m_Particles[i].startColor = a_GlowColor;
        }

        switch (a_Race)
        {
            case Race.RaceType.Human:
            {
                m_Particles[1].gameObject.SetActive(false);
                m_CurrentParticle = m_Particles[0];
                break;
            }

            case Race.RaceType.Lizardmen:
            {
                m_Particles[0].gameObject.SetActive(false);
                m_CurrentParticle = m_Particles[1];
                break;
            }

            default:
            {
                m_Particles[1].gameObject.SetActive(false);
                m_CurrentParticle = m_Particles[0];
                break;
            }
        }
    }

    //Update the position of the pip
    public void RecalculatePosition(Camera a_Camera)
    {
        if (m_Target != null)
        {
            //Get the Viewport position of the target so we can check if it's on screen
            Vector3 viewportPos = a_Camera.WorldToViewportPoint(m_Target.position);

            // A target with a viewport depth between -5 and 0 leaves the indicator where it was
            // last placed.
            if (viewportPos.z < 0 && viewportPos.z > -5.0f)
            {
                    return;
            }
            
            //If the target is on screen then we shawn't display a pip on top of it
            if (viewportPos.z > 0.0f && viewportPos.x > 0.0f && viewportPos.x < 1.0f && viewportPos.y > 0.0f && viewportPos.y < 1.0f && m_HideWhenTargetVisible)
            {
                // Collapsing the anchors to 0 and hiding the particle happens once, guarded by
                // m_Enabled, and the particle comes back on the first frame the target leaves the
                // screen. Both paths use the particle chosen in SetUp.
                if (m_Enabled)
                {
                    m_Self.leftAnchor.Set(0.0f, 0.0f);
                    m_Self.rightAnchor.Set(0.0f, 0.0f);
                    m_Self.bottomAnchor.Set(0.0f, 0.0f);
                    m_Self.topAnchor.Set(0.0f, 0.0f);
                    m_Enabled = false;
                    m_CurrentParticle.gameObject.SetActive(false);
                } 
                return;
            }
            else
            {
                if (!m_Enabled)
                {
                    m_CurrentParticle.gameObject.SetActive(true);
                }
                m_Enabled = true;
            }

            //Horizontal Calc
            if ((viewportPos.x < 0 && viewportPos.z > 0) || (viewportPos.x > 1 && viewportPos.z < 0))
            {
                m_Self.leftAnchor.Set(0.00f, 0.00f);
                m_Self.rightAnchor.Set(0.05f, 0.05f);
            }
            else if ((viewportPos.x > 1) || (viewportPos.x < 0 && viewportPos.z < 0))
            {
                m_Self.leftAnchor.Set(0.95f, 0.95f);
                m_Self.rightAnchor.Set(1.0f, 1.0f);
            }
            else
            {
                // On screen the indicator is centred on x with a width of 0.05. For example, x =
                // 0.4 behind the camera becomes 0.6, giving anchors from 0.575 to 0.625.
                float displayedXPos = viewportPos.x;
                if (viewportPos.z < 0) //Invert the H position if behind
                {
                    displayedXPos = 1.00f - displayedXPos;
                }

                if (displayedXPos > 0.95f) //Clamp at 0.95f
                {
                    displayedXPos = 0.95f;
                }

                m_Self.leftAnchor.Set(displayedXPos - 0.025f, displayedXPos - 0.025f);
                m_Self.rightAnchor.Set(displayedXPos + 0.025f, displayedXPos + 0.025f);
            }

            //Vertical Calc
            if (viewportPos.y < 0 || viewportPos.z < 0)
            {
                // Any target behind the camera goes to the bottom strip, whatever its y.
                m_Self.bottomAnchor.Set(0.00f, 0.00f);
                m_Self.topAnchor.Set(0.05f, 0.05f);
            }
            else if (viewportPos.y > 1)
            {
                m_Self.bottomAnchor.Set(0.95f, 0.95f);
                m_Self.topAnchor.Set(1.00f, 1.00f);
            }
            else
            {
                // y is never mirrored and is only clamped above 0.95, so y = 0.98 gives anchors
                // from 0.925 to 0.975.
                float displayedYPos = viewportPos.y;

                if (displayedYPos > 0.95f) //Clamp at 0.95f
                {
                    displayedYPos = 0.95f;
                }

                m_Self.bottomAnchor.Set(displayedYPos - 0.025f, displayedYPos - 0.025f);
                m_Self.topAnchor.Set(displayedYPos + 0.025f, displayedYPos + 0.025f);
            }
        }
    }
}
