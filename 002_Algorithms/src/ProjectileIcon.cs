/*
 * Colours an icon's background by projectile type and sets its image to the projectile's icon
 * texture.
 */
using UnityEngine;

public class ProjectileIcon : MonoBehaviour
{
    public UISprite m_Background;
    public UITexture m_ProjectileImage;

    /// <summary>
    /// These static colours are shared by every icon and are used in place of inspector-set values.
    /// </summary>
    public static Color32 m_Offensive = new Color32(231, 39, 39, 255);
    public static Color32 m_Defensive = new Color32(96, 120, 236, 255);
    public static Color32 m_Utility = new Color32(255, 236, 128, 255);

    public void Initialize(Projectile a_Projectile)
    {
        // Unlisted projectile types keep the current background colour, but the image is still
        // updated.
        switch(a_Projectile.m_ProjectileType)
        {
            case ProjectileType.Offensive:
                m_Background.color = m_Offensive;
                break;
            case ProjectileType.Defensive:
                m_Background.color = m_Defensive;
                break;
            case ProjectileType.Utility:
                m_Background.color = m_Utility;
                break;
            default:
                break;
        }
        m_ProjectileImage.mainTexture = a_Projectile.m_ProjectileIcon;
    }
}
