/*
 * Speech panel for dialogue. Initialise fills in the name, text and portrait from the character
 * data, shows the panel, starts the audio, and picks the button label and the good or bad variant.
 * Releasing Space, or calling DefaultClose, asks the dialogue manager to continue. Close hides the
 * panel.
 */
using UnityEngine;

public class adv_DlgSpeechGUI : Generic_GUI {
	public UILabel m_Text;
	public UILabel m_NameText;
	public UITexture m_CharPortrait;
	public UILabel m_NextButtonLabel;
	public GameObject m_GoodParent;
	public GameObject m_BadParent;

	/// <summary>
	/// While true, releasing Space does not advance the dialogue.
	/// </summary>
	protected bool m_DisableInput;
	
	public override void Initialise ()
	{
		Debug.Log("You cannot use a default constructor for a DialogueSpeechGUI");
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if(Input.GetKeyUp(KeyCode.Space) && !m_DisableInput)
		{
			DefaultClose();
		}
	}
	
	public void Initialise(adv_CharacterData a_Character, string a_Text, string a_AudioToPlay, bool a_IsLastSpeech)
	{
		m_NameText.text = a_Character.CharacterNameTranslated;
		m_Text.text = a_Text;
		m_CharPortrait.mainTexture = a_Character.GetPortrait();
		Enable();
		adv_DialogueManager.m_DialogueManager.PlayAudio(a_AudioToPlay);
		
		if(m_NextButtonLabel != null)
		{
			// The last-speech flag is true when no further speech or random-choice node follows,
			// so the label changes from continue to start.
			if(a_IsLastSpeech)
			{
				m_NextButtonLabel.text = I18nManager.GetTranslatedString("TapToStart");
			}
			else
			{
				m_NextButtonLabel.text = I18nManager.GetTranslatedString("TapToContinue");
			}
		}
		// Both parents must be assigned. The one matching m_IsGoodGuy is shown and the other is
		// hidden.
		if(m_GoodParent != null && m_BadParent != null)
		{
			m_GoodParent.SetActive(a_Character.m_IsGoodGuy);
			m_BadParent.SetActive(!a_Character.m_IsGoodGuy);
		}
	}
	
	public override void DefaultClose()
	{
		adv_DialogueManager.m_DialogueManager.Continue();
	}

	public void Close()
	{
		Disable();
	}
}
