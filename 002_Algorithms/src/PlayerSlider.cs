/*
 * Shows a player's getting-ready bar. Initialise activates it, labels it with the name, empties
 * the fill and colours the bar and its shadow, the shadow at 25% alpha.
 */
using UnityEngine;

public class PlayerSlider : MonoBehaviour
{
    public UIWidget m_Widget;
    public UILabel m_Label;
    public UISprite m_SlidingSprite;
    public UISprite m_ShadowSprite;

    [HideInInspector]
    public Player m_Player;

    public void Initialise( Player a_Player )
    {
        m_Player = a_Player;
        gameObject.SetActive( true );

        m_Label.text = m_Player.m_PlayerName + " - Getting Ready...";
        m_SlidingSprite.fillAmount = 0.0f;

        Color playerColor = TeamColorPicker.GetPlayerColor( a_Player.m_PlayerColor, a_Player.m_Race.m_PlayerRace );
        m_SlidingSprite.color = playerColor;
        playerColor.a = 0.25f;
        m_ShadowSprite.color = playerColor;
    }

    public void UpdateSlider(float a_Percentage)
    {
        // The value is a fraction, so 0.5 fills half the sprite.
        m_SlidingSprite.fillAmount = a_Percentage;
    }
}
