/*
 * Extends the Fungus say dialog so that dialogue plays inside the book view. Say locks input and
 * movement on every screen, shows the book and turns the cameras on, and SetCharacter shows the
 * speaker's model by matching name. Once the says finish after the intro cutscene, the cameras go
 * off and controls unlock ten frames later. When the book is idle it is hidden and this object is
 * deactivated.
 */
using System;
using System.Collections;
using Fungus;
using UnityEngine;
using UnityEngine.UI;

public class SCC_SayDialog : SayDialog
{
	public CharacterModelManager m_CharacterModelManager;

	public Camera[] m_DialogueCameras;

	/// <summary>
	/// Reset in Say and set after the wrap-up, so repeated OnSaysFinished calls within one Say do
	/// nothing.
	/// </summary>
	private bool m_FinishedCalled;

	public Image m_ContinueIcon;

	public Text m_ContinueText;

	private void OnEnable()
	{
		if (m_CharacterModelManager != null)
		{
			m_CharacterModelManager.HideAllCharacters();
		}
		Camera[] dialogueCameras = m_DialogueCameras;
		foreach (Camera camera in dialogueCameras)
		{
			if (camera != null)
			{
				camera.enabled = false;
			}
		}
		if (ScreenManager.m_Instance != null && ScreenManager.m_Instance.m_BookViewCameraControl.ScreenCamera != null)
		{
			ScreenManager.m_Instance.m_BookViewCameraControl.ScreenCamera.enabled = false;
		}
		// The event is static, so this subscription is paired with the removal in OnDisable; the
		// current controller is applied at once because no change event may arrive.
		ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;
		if (ControllerManager.m_LastControllerUsed != null)
		{
			OnControllerTypeChanged(ControllerManager.m_LastControllerUsed.GetType());
		}
	}

	private void OnControllerTypeChanged(Type a_NewType)
	{
		// Only the icon differs between keyboard-mouse and joystick; other controller types leave
		// the prompt as it was.
		if (a_NewType == typeof(KeyboardMouseController))
		{
			m_ContinueIcon.enabled = false;
			m_ContinueText.text = "NEXT";
		}
		else if (a_NewType == typeof(JoystickController))
		{
			m_ContinueIcon.enabled = true;
			m_ContinueText.text = "NEXT";
		}
	}

	private void OnDisable()
	{
		ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;
	}

	protected override void Start()
	{
		base.Start();
		if (ScreenManager.m_Instance != null && ScreenManager.m_Instance.m_BookViewCameraControl.ScreenCamera != null)
		{
			ScreenManager.m_Instance.m_BookViewCameraControl.ScreenCamera.enabled = false;
		}
	}

	protected override void OnSaysFinished()
	{
		base.OnSaysFinished();
		if (!CampaignQuest.m_IntroCutsceneFinished)
		{
			// Before the intro cutscene ends, the dialog is left open: cameras, book and locks are
			// not touched.
			return;
		}
		if (!m_FinishedCalled)
		{
			if (StaticMonoBehaviourEvents.Instance != null)
			{
				// Run on a separate behaviour so the unlock still completes after OnBookHidden
				// deactivates this object, which would stop a coroutine started here.
				StaticMonoBehaviourEvents.Instance.StartCoroutine(DelayedEnableControls());
			}
			if (BookManager.Instance != null)
			{
				StartCoroutine(WaitUntilBookIsReady());
			}
			Camera[] dialogueCameras = m_DialogueCameras;
			foreach (Camera camera in dialogueCameras)
			{
				if (camera != null)
				{
					camera.enabled = false;
				}
			}
			ScreenManager.m_Instance.m_BookViewCameraControl.ScreenCamera.enabled = false;
			m_FinishedCalled = true;
		}
	}

	private IEnumerator WaitUntilBookIsReady()
	{
		while (BookManager.Instance.IsBusy)
		{
			yield return null;
		}
		BookManager.Instance.ShowBook(false, true, true, OnBookHidden);
	}

	private void OnBookHidden()
	{
		base.gameObject.SetActive(false);
	}

	public override void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, AudioClip voiceOverClip, Action onComplete)
	{
		m_FinishedCalled = false;
		for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; i++)
		{
			ScreenManager.m_Instance.m_Screens[i].m_InputLocked = true;
			// Each lock added here is removed by DelayedEnableControls with the same owner.
			ScreenManager.m_Instance.m_Screens[i].m_MovementLock.AddLock(this);
		}
		if (BookManager.Instance != null)
		{
			BookManager.Instance.ShowBook(true, false, true);
		}
		Camera[] dialogueCameras = m_DialogueCameras;
		foreach (Camera camera in dialogueCameras)
		{
			if (camera != null)
			{
				camera.enabled = true;
			}
		}
		ScreenManager.m_Instance.m_BookViewCameraControl.ScreenCamera.enabled = true;
		base.Say(text, clearPrevious, waitForInput, fadeWhenDone, voiceOverClip, onComplete);
	}

	public override void SetCharacter(Character character, Flowchart flowchart)
	{
		base.SetCharacter(character, flowchart);
		if (m_CharacterModelManager != null && character != null)
		{
			// The Fungus character's nameText must equal a CharacterModelData.m_CharacterName
			// exactly, or every model is hidden.
			m_CharacterModelManager.ShowCharacter(character.nameText);
		}
	}

	private IEnumerator DelayedEnableControls()
	{
		for (int i = 0; i < 10; i++)
		{
			yield return null;
		}
		for (int j = 0; j < ScreenManager.m_Instance.m_Screens.Count; j++)
		{
			ScreenManager.m_Instance.m_Screens[j].m_InputLocked = false;
			ScreenManager.m_Instance.m_Screens[j].m_MovementLock.RemoveLock(this);
		}
	}
}
