/*
 * Tints all four frame sprites of a player's border with one player colour, converted from Color32
 * to Color.
 */
using UnityEngine;

public class PlayerBorder : MonoBehaviour
{
    public UISprite m_LeftFrame;
    public UISprite m_RightFrame;
    public UISprite m_TopFrame;
    public UISprite m_BottomFrame;

    public void SetColour(Color32 a_PlayerColour)
    {
        Color colour = a_PlayerColour;
        m_BottomFrame.color = colour;
        colour = a_PlayerColour;
        m_TopFrame.color = colour;
        colour = a_PlayerColour;
        m_RightFrame.color = colour;
        m_LeftFrame.color = colour;
    }
}
