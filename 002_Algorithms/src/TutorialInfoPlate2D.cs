/*
 * Shows a tutorial help plate with dialogue text and an optional sprite, then closes it when a
 * chosen game condition is met. HelpInitialize stores the close condition and callback and starts
 * the WaitCondition coroutine. That coroutine polls one check method per frame until the check
 * clears m_Waiting, then calls ForceDestroy. ForceDestroy runs the callback, reverses the plate's
 * move, removes it from the screen manager and destroys the object one second later.
 */
using System.Collections;
using UnityEngine;

public class TutorialInfoPlate2D : Base2DPlate
{
	#region VARIABLES

	public enum CloseCondition
	{
		TARGET,
		SELECTTOWER,
		SELECTPROJECTILE,
		FORCED,
		OTHER
	}

	public UILabel m_HelpText;
	public UISprite m_Sprite;
	public UISprite m_ConsoleButton;
	
	private CloseCondition m_CloseCondition;
	private bool m_Waiting;

	private System.Action m_Callback = null;

	public UIProgressBar m_ColourSlider;

	#endregion
	#region ACCESSORS

	public bool IsWaiting
	{
		get { return m_Waiting; }
	}

	#endregion
	#region FUNCTIONALITY

	public void HelpInitialize(string a_HelpTextID,  string a_SpriteName, System.Action a_Callback, CloseCondition a_CloseCondition = CloseCondition.TARGET, float a_SizeMultiple = 1 )
	{
		m_OffsetOverride = Vector3.zero;

		// Only an exact empty string hides the sprite; a null name would instead throw on
		// Contains.
		if (a_SpriteName == string.Empty)
		{
			m_Sprite.enabled = false;
		}
		else
		{
			if(a_SpriteName.Contains("lizard"))	// Special case for projectile sprites since they are in a different atlas.
			{
				m_Sprite.atlas = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_LizardProjectileAtlas;
			}
			m_Sprite.spriteName = a_SpriteName;
		}

		// Help IDs containing "ShowBtn" also reveal the console button.
		if(a_HelpTextID.Contains("ShowBtn"))
		{
			m_ConsoleButton.gameObject.SetActive(true);
			
		}

		m_CloseCondition = a_CloseCondition;
		m_HelpText.text = DialogueManager.Instance.GetDialogueText(a_HelpTextID);


		m_Callback = a_Callback;

		StartCoroutine(WaitCondition());
	}

	/// <summary>
	/// Can also be called from outside, which is the only way FORCED and OTHER plates close.
	/// </summary>
	public void ForceDestroy()
	{
		if(m_Callback != null)
		{
			m_Callback();
		}

		ReverseMove();
		ScreenManager.m_Instance.RemovePlate(this);
		Invoke("DelayedDestroy", 1);
	}

	void DelayedDestroy()
	{
		Destroy(gameObject);

	}

	IEnumerator WaitCondition()
	{
		m_Waiting = true;
		
		System.Action _Condition = null;

		// OTHER ends the coroutine at once and leaves m_Waiting true, so the plate stays up.
		// FORCED polls a check that never clears m_Waiting, so it also waits for an outside
		// ForceDestroy.
		switch(m_CloseCondition)
		{
		case CloseCondition.SELECTPROJECTILE:
			_Condition = WaitForProjectileSelect;
			break;
		case CloseCondition.SELECTTOWER:
			_Condition = WaitForTowerSelect;
			break;
		case CloseCondition.TARGET:
			_Condition = WaitForTarget;
			break;
		case CloseCondition.FORCED:
			_Condition = WaitForForcedDestroy;
			break;
		case CloseCondition.OTHER:
			yield break;
		default:
			// Any unlisted value clears m_Waiting, which skips the loop and destroys the plate on
			// the first frame.
			m_Waiting = false;
			break;
		}

		while(m_Waiting)
		{
			if(_Condition != null)
			{
				_Condition();
			}

			yield return null;
		}
		ForceDestroy();
		yield return null;
	}

	void WaitForTowerSelect()
	{
		if(ScreenManager.m_Instance.getGUIManager(0).m_BuildMenu.m_isVisible == true)
		{
			m_Waiting = false;
		}
	}

	void WaitForProjectileSelect()
	{
		if(ScreenManager.m_Instance.getGUIManager(0).m_BuildMenu.m_isAiming == true)
		{
			
            m_Waiting = false;
			
		}
	}

	/// <summary>
	/// TARGET closes once the plate's target transform is gone.
	/// </summary>
	void WaitForTarget()
	{
		if(m_TargetTransform == null)
		{
			m_Waiting = false;
		}
		
	}


	void WaitForForcedDestroy()
	{

		
	}
	
	#endregion

	void OnDestroy()
	{
		ScreenManager.m_Instance.RemovePlate(this);
	}
}
