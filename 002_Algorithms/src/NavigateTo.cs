/*
 * Passes a previous/next pair of section objects to MainMenuManager.Navigate, then fires
 * m_OnNavigate. OnClick can postpone this by one frame when m_DelayOneFrame is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class NavigateTo : MonoBehaviour
{
    public GameObject[] m_PreviousSection, m_NextSection;

	public UnityEvent m_OnNavigate;
    
    public bool m_DelayOneFrame = false;

	public void OnClick()
	{
        if (m_DelayOneFrame)
            //Delay navigate for collider disabling, etc. (NGUI 3.6.9)
            HelperFunctions.CallFunctionDelayed(DoNavigation, 1);
        else
            DoNavigation();
	}

    public void DoNavigation()
    {
		MonoBehaviourSingleton<MainMenuManager>.Instance.Navigate( new NavigationInfo(m_PreviousSection, m_NextSection));

		if (m_OnNavigate != null)
			m_OnNavigate.Invoke ();
    }
}
