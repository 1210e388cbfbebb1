using UnityEngine;

/// <summary>
/// Holds references to the account panel widgets; this script sets none of them.
/// </summary>
public class AccountUI : MonoBehaviour {
    public static AccountUI m_Instance;
    public UILabel m_Username;
    public UILabel m_AchievementScore;
    public UILabel m_FriendsStatus;
    public UILabel m_WLDRatio;
    public UISlider m_ProgressBar;
    public UITexture m_UserImage;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
