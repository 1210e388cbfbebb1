/*
 * Shows one campaign level button as locked or unlocked and toggles its focus marker.
 * SetCampaignActive switches the click collider, the cover, the title text and the preview shader
 * together, so all four follow the same flag.
 */
using UnityEngine;

public class CampaignEnablerHelper : MonoBehaviour 
{
	public GameObject m_Cover;
	public GameObject m_Marker;
	public UILabel m_LevelTitleLabel;
	public UITexture m_RenderTexture;
    public Shader m_NormalShader;
    public Shader m_GreyedOutShader;

    private string m_LevelTitleOriginal;

    void Start()
    {
        SetCampaignFocus(false);
    }

	public void TakeFocus()
	{
		SetCampaignFocus(true);
	}
	
	public void LeaveFocus()
	{
		SetCampaignFocus(false);
	}
	
	public void SetCampaignFocus(bool a_Focus)
	{
		if (m_Marker != null)
			m_Marker.SetActive(a_Focus);
	}
	
	/// <summary>
	/// Locking stores the label's text the first time and then shows "LOCKED". Unlocking restores
	/// the stored text only if a lock happened earlier, so a button that was never locked keeps its
	/// own text.
	/// </summary>
	public void SetCampaignActive(bool a_Active)
	{
		//Button clickable
		Collider button = gameObject.GetComponent<Collider>();
		if (button != null)
			button.enabled = a_Active;

        // Runs on every call, whether locking or unlocking. EnableAlpha is scheduled through
        // HelperFunctions.CallFunctionDelayed with an argument of 1 and sets the UIWidget alpha to
        // 1.
        HelperFunctions.CallFunctionDelayed(EnableAlpha, 1);

		//Cover
		if (m_Cover != null)
			m_Cover.SetActive(!a_Active);
		
		//Title
		if (m_LevelTitleLabel != null)
        {
            if(!a_Active)
            {
                //Inactive
                if(m_LevelTitleOriginal == null)
                {
                    m_LevelTitleOriginal = m_LevelTitleLabel.text;
                }
                m_LevelTitleLabel.text = "LOCKED";
            }
            else if(m_LevelTitleOriginal != null)
            {
                //Active
                m_LevelTitleLabel.text = m_LevelTitleOriginal;
            }
        }

		//RenderTexture
		if (m_RenderTexture != null)
		{
			m_RenderTexture.shader = (a_Active ? m_NormalShader : m_GreyedOutShader);
		}
	}

    void EnableAlpha()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = 1;
        }
    }
}
