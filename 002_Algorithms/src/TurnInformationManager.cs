/*
 * Shows round information in a banner that scales in and out. Awake stores the instance in a
 * static field, and GetInstance searches the scene when that field is still empty. UpdateRoundInfo
 * sets the banner text and plays the banner animation unless a campaign is active.
 */
using UnityEngine;

public class TurnInformationManager : MonoBehaviour
{
    static public TurnInformationManager m_TurnInformationMngrInstance;
    public UILabel m_TurnTime;
    public UILabel m_RoundInfo;
    public UILabel m_InfoBannerLabel;
    public GameObject m_InfoBanner;

    private void Awake()
    {
        m_TurnInformationMngrInstance = this;
    }

    /// <summary>
    /// Returns the instance stored by Awake, or searches the scene if none is stored yet; the
    /// result is null when the scene has none.
    /// </summary>
    static public TurnInformationManager GetInstance()
    {
        if (m_TurnInformationMngrInstance == null)
        {
            m_TurnInformationMngrInstance = FindObjectOfType(typeof(TurnInformationManager)) as TurnInformationManager;
        }
        return m_TurnInformationMngrInstance;
    }

    public void ActivateTimer(bool a_TurnBased = true, bool a_TimedTurns = true)
    {

    }

    public void UpdateTime(int a_TurnTime)
    {

    }

    public void UpdateRoundInfo(string a_RoundInfo)
    {
        m_InfoBannerLabel.text = a_RoundInfo;

        //Avoid showing the Round intro animation in Campaign quests.
        if (!CampaignQuest.CampaignActive)
            StartCoroutine(ShowBanner());
    }

    public System.Collections.IEnumerator ShowBanner()
    {
        // Timeline: wait 0.5 s, show and scale up to full size over 0.3 s, hold until 2 s after
        // the scale-up started, shrink to a quarter over 0.3 s, then hide, about 2.8 s in all.
        yield return new WaitForSeconds(0.5f);
        m_InfoBanner.SetActive(true);
        TweenScale.Begin(m_InfoBanner, 0.3f, new Vector3(1, 1, 1));
        yield return new WaitForSeconds(2f);
        TweenScale.Begin(m_InfoBanner, 0.3f, new Vector3(0.25f, 0.25f, 1));
        yield return new WaitForSeconds(0.3f);
        m_InfoBanner.SetActive(false);
    }
}
