/*
 * Sets the skip-cutscene prompt to suit the platform and controller. On Xbox One, PS4, Wii U and
 * Android it is set once in Start; on other platforms it subscribes to ControllerManager's
 * controller-type event and updates whenever the input type changes. The page-turn methods pass
 * through to the BookManager singleton when one exists.
 */
using UnityEngine;

public class BookGUI : MonoBehaviourSingleton<BookGUI>
{
	public Camera m_LeftPageCamera;
	public Camera m_RightPageCamera;
	public UICamera m_LeftUICamera;
	public UICamera m_RightUICamera;
	
	public GameObject m_NGUIBookBackground;
	public GameObject m_2PageParent;
	public GameObject m_1PageParent;
	
	public UILabel m_SkipCutsceneLabel;
	public GameObject m_SkipCutsceneButtonIcon;
	
	void Start()
	{
		this.transform.localPosition = new Vector3(0, -10000, 0);
		
		if (HelperFunctions.IsRunningOnXboxOne)
		{
			m_SkipCutsceneButtonIcon.SetActive(true);
			m_SkipCutsceneLabel.text = "Skip";
		}
		else if (HelperFunctions.IsRunningOnPS4)
		{
			m_SkipCutsceneButtonIcon.SetActive(true);
			m_SkipCutsceneLabel.text = "Skip";
		}
		else if (HelperFunctions.IsRunningOnWiiU)
		{
			m_SkipCutsceneButtonIcon.SetActive(true);
			m_SkipCutsceneLabel.text = "Skip";
		}
		else if (HelperFunctions.IsRunningOnAndroid)
		{
			// Touch and keyboard input have no button icon to show, so the text names the Back key
			// instead.
			if (ControllerManager.LastControllerType == typeof(TouchScreenKeyboard) || ControllerManager.LastControllerType == typeof(KeyboardMouseController))
			{
				m_SkipCutsceneButtonIcon.SetActive(false);
				m_SkipCutsceneLabel.text = "Back to Skip";
			}
			else
			{
				m_SkipCutsceneButtonIcon.SetActive(true);
				m_SkipCutsceneLabel.text = "Skip";
			}
		}
		else
		{
			// Only this branch subscribes. OnDestroy removes the handler in every case, and
			// removing a handler that was never added does nothing.
			ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;

			// The event fires only on a later change, so the current controller is applied now. If
			// no controller has been used yet, the label keeps the text it already has.
			if (ControllerManager.m_LastControllerUsed != null)
			{
				OnControllerTypeChanged(ControllerManager.m_LastControllerUsed.GetType());
			}
		}
	}

	private void OnDestroy()
	{
		// Removes the static event's reference to this object so it is not called after being
		// destroyed.
		ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;
	}

	private void OnControllerTypeChanged(System.Type a_NewType)
	{
		// Any other controller type leaves the icon and label as they are.
		if (a_NewType == typeof(KeyboardMouseController))
		{
			m_SkipCutsceneButtonIcon.SetActive(false);
			m_SkipCutsceneLabel.text = "Press Esc to Skip";
		}
		else if (a_NewType == typeof(JoystickController))
		{
			m_SkipCutsceneButtonIcon.SetActive(true);
			m_SkipCutsceneLabel.text = "Skip";
		}
	}
	
	public void TurnBookPageForwards()
	{
		// Does nothing when there is no BookManager instance.
		if (MonoBehaviourSingleton<BookManager>.Instance != null)
		{
			MonoBehaviourSingleton<BookManager>.Instance.TurnPageAndSwitch();
		}
	}
	
	public void TurnBookPageBackwards()
	{
		if (MonoBehaviourSingleton<BookManager>.Instance != null)
		{
			MonoBehaviourSingleton<BookManager>.Instance.TurnPageBackAndSwitch();
		}
	}
}
