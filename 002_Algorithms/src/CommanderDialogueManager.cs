/*
 * Runs the commander's dialogue display on top of DialogueManager's node sequencing: the base
 * class walks the nodes and calls the overridden transition, text and portrait hooks, and this
 * class answers them with object toggles and one set of alpha tweens. While a dialogue runs, every
 * screen in ScreenManager is input-locked and movement-locked with this object as the lock key.
 * Those locks are lifted ten frames after the dialogue ends. Space or Return advances the dialogue
 * through ContinueDialogue.
 */
using UnityEngine;
using System.Collections;

public class CommanderDialogueManager : DialogueManager
{
	// New Dialogue requirements
	public GameObject m_Temp3DPortrait;
	public UILabel m_SpeechField;

	public TweenAlpha[] m_MainTweens;

	private GameObject m_ActiveCharacter;

	public Light m_TempDisableLight;

	public GameObject[] m_Characters;
	public Transform m_CharacterParent;

	/// <summary>
	/// The base call has already started the entry transitions and the first node before the
	/// character parent moves to local x -0.66 and the screens are locked. This object is passed to
	/// AddLock here and to RemoveLock in DelayedEnableControls, so the two calls match.
	/// </summary>
	public override void StartDialogue(string a_DialogueID, GameObject a_Sender, System.Action a_FinishedCallback)
	{
		base.StartDialogue(a_DialogueID, a_Sender, a_FinishedCallback);

		Vector3 newPos = m_CharacterParent.localPosition;
		newPos.x = -0.66f;
		m_CharacterParent.localPosition = newPos;

		for(int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
		{
			ScreenManager.m_Instance.m_Screens[i].m_InputLocked = true;
			ScreenManager.m_Instance.m_Screens[i].m_MovementLock.AddLock(this);
		}
	}

	protected override void DialogueEnded()
	{
		base.DialogueEnded();
		// The coroutine is started on StaticMonoBehaviourEvents' instance, so StopAllCoroutines on
		// this object, as in the next StartDialogue, does not cancel it.
		StaticMonoBehaviourEvents.Instance.StartCoroutine(DelayedEnableControls());
	}

	private IEnumerator DelayedEnableControls()
	{
		// Controls come back ten frames after the dialogue ends, not in the frame of the key press
		// that ended it.
		for(int i = 0; i < 10; ++i)
		{
			yield return null;
		}

		for(int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; ++i)
		{
			ScreenManager.m_Instance.m_Screens[i].m_InputLocked = false;
			ScreenManager.m_Instance.m_Screens[i].m_MovementLock.RemoveLock(this);
		}
	}

	void Update()
	{
		if(m_InDialogue)
		{
			// ContinueDialogue itself ignores the press while a node is still executing or the
			// dialogue is halted.
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
			{
				ContinueDialogue();
			}
		}
	}

	#region Transformation

	/// <summary>
	/// Every tween is shown and played forward, but only the first one's duration is returned as
	/// the wait. Longer tweens may still be running when the base class moves on, and an empty
	/// array gives no wait.
	/// </summary>
	protected override float TransitionInDialogue()
	{
		foreach(TweenAlpha t in m_MainTweens)
		{
			t.gameObject.SetActive(true);
			t.PlayForward();
		}
		
		if(m_MainTweens.Length > 0)
		{
			return m_MainTweens[0].duration;
		}

		return 0;
	}

	protected override float TransitionOutDialogue()
	{
		foreach(TweenAlpha t in m_MainTweens)
		{
			t.PlayReverse();
			// Each object is deactivated after its own tween's duration, once its reverse fade has
			// had time to finish.
			StartCoroutine(HideObjectAfterDelay(t.gameObject, t.duration));
		}
		
		if(m_MainTweens.Length > 0)
		{
			return m_MainTweens[0].duration;
		}

		return 0;
	}

	IEnumerator HideObjectAfterDelay(GameObject a_Gameobject, float a_Delay)
	{
		yield return new WaitForSeconds(a_Delay);
		a_Gameobject.SetActive(false);
	}

	/// <summary>
	/// The speech box, portrait and options toggle with no animation, so these hooks return 0 and
	/// the base sequences do not wait on them.
	/// </summary>
	protected override float TransitionInSpeechBox()
	{
		m_SpeechField.gameObject.SetActive(true);
		return 0;
	}
	
	protected override float TransitionOutSpeechBox()
	{
		m_SpeechField.gameObject.SetActive(false);
		return 0;
	}

	protected override float TransitionInCharacter()
	{
		m_Temp3DPortrait.SetActive(true);
		return 0;
	}
	
	protected override float TransitionOutCharacter()
	{
		m_Temp3DPortrait.SetActive(false);
		return 0;
	}

	protected override float TransitionInOptions()
	{
		// There is no option UI here; only the flag that TransitionOutSequence and the node
		// coroutines check is kept in step.
		m_TransitionedIntoOptions = true;
		return 0;
	}
	
	protected override float TransitionOutOptions()
	{
		m_TransitionedIntoOptions = false;
		return 0;
	}
	#endregion

	#region Text handling
	protected override void SetSpeechText(string a_Text, string a_i18nTag = null)
	{
		// A non-empty translation tag wins over the raw text. Option nodes pass no tag, so their
		// raw text is always used.
		if(!string.IsNullOrEmpty(a_i18nTag))
		{
			m_SpeechField.text = I18nManager.GetTranslatedString(a_i18nTag);
		}
		else
		{
			m_SpeechField.text = a_Text;
		}
	}
	#endregion

	#region Portrait Handling

	protected override void SetCharacterPortrait(SingleCharacter a_Character)
	{
		// Unknown character IDs fall back to slot 0 with the light on, the same as "HCommander";
		// "HKnight" and "HBuilder" use slots 1 and 2 with the light off.
		int arrayValue = 0;
		switch(a_Character.m_CharacterID)
		{
		case "HCommander":
			arrayValue = 0;
			m_TempDisableLight.enabled = true;
			break;
		case "HKnight":
			arrayValue = 1;
			m_TempDisableLight.enabled = false;
			break;
		case "HBuilder":
			arrayValue = 2;
			m_TempDisableLight.enabled = false;
			break;
		default:
			arrayValue = 0;
			m_TempDisableLight.enabled = true;
			break;
		}

		// The old character is hidden before the new one is shown, so a speaker that shares the
		// old one's object stays shown.
		if(m_ActiveCharacter != null)
		{
			m_ActiveCharacter.SetActive(false);
		}
		m_Characters[arrayValue].SetActive(true);
		m_ActiveCharacter = m_Characters[arrayValue];
	}

	#endregion

	#region Option handling

	protected override void SetOptions(OptionNode.Choice[] a_Choices)
	{
		// No options are being used in the Commander Dialogues
	}
	#endregion

	#region Function Call Methods

	private void OnDialogueFinished()
	{
		Debug.LogError("Dialogue 1 is done!");
	}

	private void CameraPan1()
	{
		Debug.LogError("Camera Pan 1 got called!");
	}

	#endregion
}
