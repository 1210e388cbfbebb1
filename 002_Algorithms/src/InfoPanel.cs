/*
 * Drives the tower info panel, which shows the name, description, icon and a health or damage bar
 * for either the nearest tower node or a projectile picked on a flinger's selection ring.
 * Projectile display takes priority: UpdateFromSelectionRing and ActivateProjectile set
 * m_ProjectileActive, which stops Update from refreshing from the nearest node. ActivateProjectile
 * also slides the panel up 20 units, and DeactivateProjectile slides it back and raises
 * m_NearestHasChanged so the next Update can redraw the node. Text is rebuilt whenever the
 * localisation strings reload.
 */
using UnityEngine;

public class InfoPanel : MonoBehaviour
{
    public UITexture[] m_BuildIcons;
    public UILabel m_DescriptionName;
    public UILabel m_DescriptionInfo;
    public BlockHPBar m_HealthBarInfo;
    public GameObject m_HasGoldIcon;
    public GameObject m_HasGemsIcon;
    public UISlider m_TimerSlider;
    public UITexture m_SelectedIcon;
    /// <summary>
    /// Read by Update only when m_PanelParent is assigned, to show or hide that parent every frame.
    /// </summary>
    public bool m_isInfoPanelEnabled = false;
    public GameObject m_PanelParent;

    /// <summary>
    /// Node whose tower is shown; UpdateFromNearest does nothing while it is null, and both
    /// SetInactiveState and UpdateFromSelectionRing clear it.
    /// </summary>
    public Transform m_CurrentNearest;
    public bool m_CameraHasNode = false;
    private bool m_ProjectileActive = false;
    public bool m_NearestHasChanged = false;
	public static Transform m_Nearest = null;

    /// <summary>
    /// -1 means the resting height has not been recorded yet; the first projectile activation
    /// stores the current local y here.
    /// </summary>
    private float m_OriginalYPos = -1;

    protected void Awake()
    {
    }

    protected void Update ()
    {
        // The two modes are exclusive: with a panel parent the script only toggles visibility, and
        // the refresh from the nearest node runs only when no parent is set.
        if (m_PanelParent != null)
        {
            m_PanelParent.SetActive(m_isInfoPanelEnabled);
        }
        else
        {
            if (m_CameraHasNode && m_NearestHasChanged && !m_ProjectileActive)
            {
                this.UpdateFromNearest();
            }
        }
    }


    private void OnEnable()
    {
        // Re-translates the shown tower when strings reload; removed again in OnDisable so a
        // disabled panel is not updated.
        I18nManager.ReloadStrings += this.UpdateFromNearest;
    }

    private void OnDisable()
    {
        I18nManager.ReloadStrings -= this.UpdateFromNearest;
    }

    public void SetInactiveState()
    {
        this.m_DescriptionName.text = I18nManager.GetTranslatedString("Tower.Desc.NoTowerSelected");
        this.m_DescriptionInfo.text = I18nManager.GetTranslatedString("Tower.Desc.NoTowerSelectedDescription");
        m_CameraHasNode = false;
        m_CurrentNearest = null;
        m_HealthBarInfo.SetValue(0, 3);
        this.m_SelectedIcon.gameObject.SetActive(false);
    }

    public void UpdateHPFromTower(Transform m_TowerTransform)
    {
        if (m_TowerTransform != null)
        {
            Hitpoints hitpointinfo = m_TowerTransform.GetComponent<Hitpoints>();
            if (hitpointinfo != null)
            {
                m_HealthBarInfo.SetValue(hitpointinfo.m_CurrentHP, hitpointinfo.m_MaximumHP);

            }
        }
        
    }

    protected void UpdateFromNearest()
    {
        if (m_CurrentNearest != null)
        {
            TowerNode_Flinger my_precious_object = m_CurrentNearest.GetComponent<TowerNode_Flinger>();
            if (my_precious_object != null)
            {
                this.m_SelectedIcon.gameObject.SetActive(true);
                this.m_DescriptionName.text = HelperFunctions.TranslateTowerName(my_precious_object.m_TowerName, my_precious_object.m_DisplayName);
                this.m_DescriptionInfo.text = HelperFunctions.GetTranslatedTowerDescription(my_precious_object.m_TowerName, my_precious_object.m_Info); ;
                this.m_SelectedIcon.mainTexture = my_precious_object.m_TowerIcon;
                // Cleared only once a flinger was found, so a nearest node without one keeps
                // Update retrying every frame until the node changes.
                m_NearestHasChanged = false;
            }
        }
    }

    /// <summary>
    /// Updates the info panel from a valid hit from the selection ring.
    /// </summary>
    /// <param name="a_MenuTarget">The flinger tower whose selection ring was hit.</param>
    /// <param name="a_Sector">The sector of the selection ring that was hit.</param>
    public void UpdateFromSelectionRing(TowerNode_Flinger a_MenuTarget, int a_Sector)
    {
        if (!m_ProjectileActive)
        {
            m_ProjectileActive = true;
            // The resting height is recorded here too, so the next DeactivateProjectile slides back to it.
            if (m_OriginalYPos == -1)
                m_OriginalYPos = gameObject.transform.localPosition.y;
        }        

        // With the node cleared, a later refresh triggered by m_NearestHasChanged has nothing to
        // show until a new nearest node is assigned.
        m_CurrentNearest = null;

        // a_Sector indexes m_ThingsToFling directly, so it must be a valid index into that array.
        Projectile my_precious_projectile = a_MenuTarget.m_ThingsToFling[a_Sector];
        this.m_DescriptionName.text = HelperFunctions.TranslateTowerName(my_precious_projectile.m_ProjectileName, string.Empty);

        this.m_DescriptionInfo.text = HelperFunctions.GetTranslatedTowerDescription(my_precious_projectile.m_ProjectileName, my_precious_projectile.m_ProjectileDescription); ;
        this.m_SelectedIcon.mainTexture = my_precious_projectile.m_ProjectileIcon;

        if (my_precious_projectile.m_BuilderEffect != null)
        {
            // A builder projectile shows the health of the tower it builds as 0 of its maximum,
            // for example 0 of 500 for a 500 HP tower.
            Hitpoints hitpointinfo = my_precious_projectile.m_BuilderEffect.m_TowerToBuildPrefab.GetComponent<Hitpoints>();
            if (hitpointinfo != null)
                m_HealthBarInfo.SetValue(0, hitpointinfo.m_MaximumHP);
        }
        else
        {
            if (my_precious_projectile.GetComponent<Projectile_Base>() != null)
            {
                float damage = my_precious_projectile.GetComponent<Projectile_Base>().m_Damage;
                // Damage is passed as both value and maximum, so the bar is drawn full and red.
                m_HealthBarInfo.SetValue(damage, damage, Color.red);
            }
        }
    }

    public void RecheckResources(Player a_Player)
    {
        ShowGemsIcon(a_Player.m_GemCount > 0);
        ShowGoldIcon(a_Player.m_GoldCount > 0);
    }

    public void ActivateProjectile(Projectile a_Projectile)
    {
        m_ProjectileActive = true;
        this.m_DescriptionName.text = HelperFunctions.TranslateTowerName(a_Projectile.m_ProjectileName, string.Empty);
        this.m_DescriptionInfo.text = HelperFunctions.GetTranslatedTowerDescription(a_Projectile.m_ProjectileName, a_Projectile.m_ProjectileDescription);
        this.m_SelectedIcon.mainTexture = a_Projectile.m_ProjectileIcon;

        if (m_OriginalYPos == -1)
        {
            m_OriginalYPos = gameObject.transform.localPosition.y;
        }

        // The target height is always derived from the recorded resting y, so repeated activations
        // keep the panel at resting y plus 20 rather than climbing further.
        TweenPosition.Begin(gameObject, 0.5f, new Vector3(gameObject.transform.localPosition.x, m_OriginalYPos + 20, gameObject.transform.localPosition.z));
    }

    public void DeactivateProjectile()
    {
        // Repeated calls do nothing, so m_NearestHasChanged is raised only on the change from
        // projectile display back to node display.
        if (!m_ProjectileActive)
        {
            return;
        }

        m_ProjectileActive = false;
        TweenPosition.Begin(gameObject, 0.5f, new Vector3(gameObject.transform.localPosition.x, m_OriginalYPos, gameObject.transform.localPosition.z));

        m_NearestHasChanged = true;
    }

    public void ShowGemsIcon(bool a_On)
    {
    }

    public void ShowGoldIcon(bool a_On)
    {
    }
}
