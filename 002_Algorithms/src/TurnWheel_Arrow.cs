/*
 * Points the turn-wheel arrow at the current player's screen: the arrow shrinks, then takes the
 * player's colour and rotation while it grows back.
 */
using UnityEngine;
using System.Collections;

public class TurnWheel_Arrow : MonoBehaviour
{
    public UISprite m_Arrow;
    public UISprite m_BackgroundGlow;
    public ParticleSystem m_Particles;

    public UITweener m_GrowTween;
    public UITweener m_ShrinkTween;

    //Index is Screen ID, Value is 90 Degrees for however many times it must be moved.
    public int[] m_Positioning;

    public void Initialize( int a_NumberOfPlayers )
    {
        // The argument is unused, and the table always maps screens 0 to 3 onto quarter turns 0,
        // 1, 3 and 2.
        m_Positioning = new int[] { 0, 1, 3, 2 };
    }

    public void ChangePlayer( Player a_Player )
    {
        if (m_Positioning.Length == 0)
            m_Positioning = new int[] { 0, 1, 3, 2 };

        // The angle is the number of quarter turns times -90 degrees, so screen 2 maps to 3 and
        // gives -270. Screen IDs must be 0 to 3.
        StartCoroutine( Reposition( m_Positioning[a_Player.m_ScreenID] / 4f * -360f, TeamColorPicker.GetPlayerColor(a_Player.m_PlayerColor, a_Player.m_Race.m_PlayerRace) ) );
    }

    private IEnumerator Reposition( float a_Angle, Color32 a_Color )
    {
        m_ShrinkTween.ResetToBeginning();
        m_ShrinkTween.PlayForward();
        yield return new WaitForSeconds(m_ShrinkTween.duration);

        // Colour and rotation change only after the shrink tween's duration has passed, so they
        // switch while the arrow is at its smallest.
        m_Arrow.color = a_Color;
        m_Particles.startColor = a_Color;
        m_BackgroundGlow.color = a_Color;
        m_GrowTween.ResetToBeginning();
        m_GrowTween.PlayForward();
        gameObject.transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, a_Angle ) );
        yield return null;
    }
}
