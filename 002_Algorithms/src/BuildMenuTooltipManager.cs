/*
 * Populates the build-menu tooltip from a selected projectile: name, description, resource
 * requirement markers, icon, cooldown, a health or damage line, child projectiles and a colour
 * theme by projectile type.
 */
using UnityEngine;

public class BuildMenuTooltipManager : MonoBehaviour
{
    public UILabel m_TowerName;
    public UILabel m_TowerDescription;

    public UISprite m_HealthIcon;
    public UILabel m_HealthLabel;

    public UITexture m_Icon;

    public GameObject m_GemRequirement;
    public GameObject m_GoldRequirement;

    public UILabel m_CooldownLabel;

    public Color32 m_HealthColor;
    public Color32 m_DamageColor;

    public Color32 m_OffensiveColor;
    public Color32 m_DefensiveColor;
    public Color32 m_UtilityColor;

    public UISprite m_BackgroundImage;
    public UISprite m_SideTabImage;

    public BuildMenuChildProjectileManager m_ChildProjectiles;
    // Use this for initialization
	public void InitializeTooltip(Projectile a_ProjectileSelected)
    {
        m_TowerName.text = a_ProjectileSelected.m_ProjectileName;
        m_TowerDescription.text = a_ProjectileSelected.m_ProjectileDescription;
        m_GemRequirement.SetActive(a_ProjectileSelected.m_RequiresCrystal);
        m_GoldRequirement.SetActive(a_ProjectileSelected.m_RequiresGold);
        m_Icon.mainTexture = a_ProjectileSelected.m_ProjectileIcon;
        // Turn-based rules show the turn cooldown; otherwise the real-time cooldown is shown in
        // seconds.
        m_CooldownLabel.text = GameManager.GetInstance().m_GameRules.m_TurnBased ? a_ProjectileSelected.m_TurnCD + " Turns" : a_ProjectileSelected.m_RealTimeCD + " Seconds";

        // A projectile with a builder effect builds a tower, so the tooltip shows the tower
        // prefab's maximum hit points in the health colour.
        if (a_ProjectileSelected.m_BuilderEffect != null)
        {
            m_HealthIcon.color = m_HealthColor;
            m_HealthLabel.text = (a_ProjectileSelected.m_BuilderEffect.m_TowerToBuildPrefab.GetComponent<Hitpoints>().m_MaximumHP + " Health");

            // Child projectiles are listed only when the built tower has a flinger component with
            // at least one entry in m_ThingsToFling.
            if (a_ProjectileSelected.m_BuilderEffect.m_TowerToBuildPrefab.GetComponent<TowerNode_Flinger>() != null &&
                a_ProjectileSelected.m_BuilderEffect.m_TowerToBuildPrefab.GetComponent<TowerNode_Flinger>().m_ThingsToFling.Length > 0)
            {
                m_ChildProjectiles.gameObject.SetActive(true);
                m_ChildProjectiles.Initialize(a_ProjectileSelected.m_BuilderEffect.m_TowerToBuildPrefab.GetComponent<TowerNode_Flinger>().m_ThingsToFling);
            }
            else
            {
                m_ChildProjectiles.gameObject.SetActive(false);
            }
        }
        else if (a_ProjectileSelected.GetComponent<Projectile_Base>() != null)
        {
            // A plain damaging projectile shows its Projectile_Base damage in the damage colour
            // and no child list.
            m_HealthIcon.color = m_DamageColor;
            m_HealthLabel.text = (a_ProjectileSelected.GetComponent<Projectile_Base>().m_Damage + " Damage");
            m_ChildProjectiles.gameObject.SetActive(false);
        }
        else
        {
            // Neither kind: the health line keeps whatever text and colour it last held.
            m_ChildProjectiles.gameObject.SetActive(false);
        }

        // Any other projectile type leaves the background and side tab colours unchanged.
        switch (a_ProjectileSelected.m_ProjectileType)
        {
            case ProjectileType.Offensive:
                m_BackgroundImage.color = m_OffensiveColor;
                m_SideTabImage.color = m_OffensiveColor;
                break;
            case ProjectileType.Defensive:
                m_BackgroundImage.color = m_DefensiveColor;
                m_SideTabImage.color = m_DefensiveColor;
                break;
            case ProjectileType.Utility:
                m_BackgroundImage.color = m_UtilityColor;
                m_SideTabImage.color = m_UtilityColor;
                break;
            default:
                break;
        }
    }
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
