/*
 * Base component for pieces linked to each other through previous and next lists and tinted by
 * team colour. Awake gathers every material on child renderers and every child particle system,
 * and SetColor pushes a colour into all of them; SetActiveState swaps between the stored team
 * colour and neutral. The Destroy methods mark a piece dead and walk its links, with
 * DestroyForward shaped by the orphan and debris rules in GameConditions.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePiece : MonoBehaviour
{
    public string m_PieceName;
    public string m_Info;
    public float m_GlobalCooldownSeconds = 1;
    public float m_CooldownTimeRemaining;

    public int m_MaxHealth = 1;
    /// <summary>
    /// IsAlive treats zero or below as dead unless m_Invincible is set.
    /// </summary>
    private int m_CurrentHealth = 1;

    //Line of sight variables
    public float m_FieldOfView;

    //Variables for use with attack
    public bool m_CanAttackAir;
    public bool m_CanAttackGround;
    public float m_AttackRange;
    public bool m_IsActive;
    public bool m_DeadEventTriggered = false;
    
    public TowerAnimator m_AnimationController;

    public bool m_ImmuneToStun;
    public bool m_Invincible;
    public bool m_CanTriggerGlyph = false;

    public GameObject m_AttackPrefab;

    /// <summary>
    /// Remembered team colour; starts neutral and is replaced only by SetColor calls with
    /// a_IsTeamColor true.
    /// </summary>
    Color32 m_PieceColor = Constants.COLOUR_NEUTRAL;
    List<GamePiece> m_PrevLink = new List<GamePiece>();
    List<GamePiece> m_NextLink = new List<GamePiece>();
    List<Material> m_TeamColorMats = new List<Material>();
    List<ParticleSystem> m_TeamParticles = new List<ParticleSystem>();
    
    void Awake()
    {
        if (m_AnimationController == null)
        {
            m_AnimationController = this.gameObject.GetComponent<TowerAnimator>();
        }

        Renderer[] Renders = this.gameObject.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < Renders.Length; ++i)
        {
            if (Renders[i] != null)
            {
                // Renderer.materials hands back per-renderer instances, so tinting them later
                // changes only this piece.
                for (int j = 0; j < Renders[i].materials.Length; ++j)
                {
                    Material current = Renders[i].materials[j];

                    if (current != null)
                    {
                        m_TeamColorMats.Add(current);
                    }
                }
            }
        }

        ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();

        foreach( ParticleSystem g in particles )
        {
            m_TeamParticles.Add(g);
        }

        // Passes false so the neutral start colour is shown without overwriting m_PieceColor.
        SetColor( m_PieceColor , false);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DestroyForward()
    {
        DestroySelf();

        // For each living linked tower piece, orphan mode returns at once and skips the rest of
        // the list, debris mode deactivates it, and otherwise destruction recurses forward;
        // non-tower links are passed over.
        foreach (GamePiece piece in m_NextLink)
        {
            if (piece.IsAlive())
            {
                if (piece is TowerPiece)
                {
                    if (GameManager.GetInstance().m_GameRules.m_OrphanMode == true )
                    {
                        return;
                    }


                    if (GameManager.GetInstance().m_GameRules.m_DebrisMode == true)
                    {
                        (piece as TowerPiece).SetActiveState(false);
                    }
                    else
                    {
                        // This calls DestroyForward on the linked piece.
                        piece.DestroyForward();
                    }
                    
                }
            }
        }
    }

    public void DestroyBackward()
    {
        DestroySelf();

        foreach (GamePiece piece in m_PrevLink)
        {
            // Backward walking stops at tower pieces, so only non-tower links are destroyed in
            // that direction.
            if (piece.IsAlive() && !(piece is TowerPiece))
            {
                piece.DestroyBackward();
            }
        }
    }

    public void DestroyBothDirections()
    {
        DestroyForward();
        DestroyBackward();
    }

    public void DestroySelf()
    {
        if (!m_DeadEventTriggered)
        {
            m_DeadEventTriggered = true;
        }
    }

    public void SetActiveState(bool a_ActiveState)
    {
        m_IsActive = a_ActiveState;

        if (m_IsActive)
        {
            SetColor(m_PieceColor, false);
        }
        else
        {
            SetColor(Constants.COLOUR_NEUTRAL, false);
        }
    }

    public bool IsAlive()
    {
        if (m_CurrentHealth <= 0 && !m_Invincible)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Keeps m_PieceColor only when a_IsTeamColor is true, so a temporary colour such as neutral
    /// can be shown and later undone by SetActiveState(true).
    /// </summary>
    public void SetColor( Color32 a_NewColor , bool a_IsTeamColor = true)
    {
        if (a_IsTeamColor )
        {
            m_PieceColor = a_NewColor;
        }

        foreach (Material mat in m_TeamColorMats)
        {
            mat.SetColor("_TeamColor", a_NewColor);
        }

        foreach (ParticleSystem system in m_TeamParticles)
        {
            system.startColor = a_NewColor;
        }

    }


}
