/*
 * Shows hit points as a row of heart sprites over a row of background sprites. Heart i fills by
 * how much of the i-th unit of current HP remains, and background i fills the same way from
 * maximum HP.
 */
using UnityEngine;

public class BlockHPBar : MonoBehaviour
{
    public UISprite[] m_Backgrounds;
    public UISprite[] m_Hearts; 
    public Color m_BaseColor;

    public void SetValue(float a_CurrentHP, float a_MaxHP)
    {
        for (int i = 0; i < m_Hearts.Length; i++)
        {
            // With 2.5 HP, hearts 0 and 1 clamp from 2.5 and 1.5 to full, heart 2 is half full,
            // and later hearts clamp negative values to empty.
            m_Hearts[i].fillAmount = Mathf.Clamp01(a_CurrentHP - i);
            m_Hearts[i].color = m_BaseColor;
        }
        for (int i = 0; i < m_Backgrounds.Length; i++)
		{
            m_Backgrounds[i].fillAmount = Mathf.Clamp01(a_MaxHP - i);
        }
    }

    public void SetValue(float a_CurrentHP, float a_MaxHP, Color a_Color)
    {
        for (int i = 0; i < m_Hearts.Length; i++)
        {
            m_Hearts[i].fillAmount = Mathf.Clamp01(a_CurrentHP - i);
            m_Hearts[i].color = a_Color;
        }
        for (int i = 0; i < m_Backgrounds.Length; i++)
        {
            m_Backgrounds[i].fillAmount = Mathf.Clamp01(a_MaxHP - i);
        }
    }
}
