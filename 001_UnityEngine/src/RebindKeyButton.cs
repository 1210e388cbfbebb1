/*
 * Drives one button in a rebind menu that shows and changes a single binding in the control scheme
 * selected in a RebindKeyGUIManager, as a keyboard key or axis or as a joystick button or axis,
 * depending on the manager's m_KeyBoardSelected. BeginRebind opens the dialog and sets the waiting
 * flags. Update then waits a short delay and polls the keyboard, the mouse or every joystick each
 * frame, collecting input into m_KeyCode, m_FakeAxisKeyCodes, m_AxisString or m_JoystickButtons.
 * Once enough input is gathered, EndRebind writes it into the scheme, and CompleteRebind hides the
 * dialog, redraws through LoadKeyValueText and empties the joystick list. Alt buttons read their
 * primary button's m_AssignedKey so each binding is written as a primary/alt pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class RebindKeyButton : MonoBehaviour 
{
	//assigned at runtime:
	public UILabel m_ControlNameLabel;
	
	//in editor, assigned GUI stuff
	//--------------------------------------------------------------------------------
	public UILabel m_ControlKeyLabel;
	public UISprite m_JoystickButtonSprite;
	public UISprite m_JoystickButtonAxisSprite;
	//--------------------------------------------------------------------------------
	
	public bool m_CantBeBound;	
	/// <summary>
	/// When true this button edits slot 1 of a binding pair instead of slot 0.
	/// </summary>
	public bool m_AltKey; // This QWS_Button uses alternative button?
	/// <summary>
	/// EndRebind reads m_PrimaryKey.m_AssignedKey for KeyButton bindings whether or not m_AltKey is
	/// set, so it must be assigned for those buttons.
	/// </summary>
	public RebindKeyButton m_PrimaryKey;  // main button for QWS_Button
	
	/// <summary>
	/// Holds the int value of a KeyCode or JoystickButton, set by LoadKeyValueText and compared
	/// against by an alt button's EndRebind.
	/// </summary>
	public int m_AssignedKey;	// Key or Joystick Button to assign on keyboard and joystick, respectively
	/// <summary>
	/// Index into the scheme's binding tables for the control this button edits.
	/// </summary>
	public int m_InputConstant;
	
	public enum ControlMethod { KeyButton, Axis};
	public ControlMethod m_ControlMethod;
	
	/// <summary>
	/// Name of a captured mouse axis ("Mouse X" or "Mouse Y"). When it is non-empty, EndRebind uses
	/// it ahead of m_FakeAxisKeyCodes.
	/// </summary>
	public string m_AxisString;
	float m_CancelTimerValue = 1.5f;
	/// <summary>
	/// Seconds of unscaled time after BeginRebind during which Update ignores input.
	/// </summary>
	float m_DelayTimerValue = 0.2f;
	
	KeyCode m_KeyCode;
	List<JoystickButton> m_JoystickButtons;
	/// <summary>
	/// Keys for a keyboard-emulated axis. Update grows it from 0 to 1 to 2 entries as keys are
	/// released, and 2 entries end the rebind.
	/// </summary>
	KeyCode[] m_FakeAxisKeyCodes;
	
	public int m_ControllerIndex; //for maintaining different controllers/controls per-controller
	public RebindKeyGUIManager m_RebindManager;
	
    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start()
	{
		if(m_CantBeBound)
		{
			// Unbindable controls stay visible but cannot be clicked.
			GetComponent<UIButton>().isEnabled = false;
		}
		
		if(m_ControlKeyLabel != null)
		{
			if(m_RebindManager != null)
			{
				m_RebindManager.m_RebindButtons.Add(this); //add this GUI rebind button to master list (FOR MOUSE OUTPUT AND OTHER PURPOSES)
				// Update's keyboard branch does nothing unless this index is 0.
				m_ControllerIndex = m_RebindManager.m_ChosenControllerIndex;
			}
			LoadKeyValueText();
		}
		
		// Also recreated in CompleteRebind, so each rebind starts with an empty list.
		m_JoystickButtons = new List<JoystickButton>();
	}
	
    /// <summary>
    /// Loads the key value text.
    /// </summary>
	public void LoadKeyValueText()
	{
		// Keyboard mode shows the text label and hides the joystick sprite; joystick mode hides
		// the label and shows sprites. Slot 0 or 1 of each table is read according to m_AltKey,
		// and m_RebindManager must not be null.
		if(m_RebindManager.m_KeyBoardSelected)
		{
			m_ControlKeyLabel.gameObject.SetActive(true);
			m_JoystickButtonSprite.gameObject.SetActive(false);
			
			switch(m_ControlMethod)
			{
				case ControlMethod.KeyButton:

					if(!m_AltKey)
					{
						m_ControlKeyLabel.text = m_RebindManager.GetKeyboardString(m_RebindManager.m_CurrentlySelectedScheme.m_InputBindings[m_InputConstant][0].ToString());
						m_AssignedKey = (int) m_RebindManager.m_CurrentlySelectedScheme.m_InputBindings[m_InputConstant][0];
					}
					else
					{
						m_ControlKeyLabel.text = m_RebindManager.GetKeyboardString(m_RebindManager.m_CurrentlySelectedScheme.m_InputBindings[m_InputConstant][1].ToString());
						m_AssignedKey = (int) m_RebindManager.m_CurrentlySelectedScheme.m_InputBindings[m_InputConstant][1];
					}
				break;
				
				case ControlMethod.Axis:
					
					m_JoystickButtonAxisSprite.gameObject.SetActive(false);
					
					if(!m_AltKey)
					{
						// For the primary axis, a real axis name wins; otherwise the two fake-axis
						// keys are joined by a space, so keys A and D display as "A D".
						if(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindings.ContainsKey(m_InputConstant))
						{
							m_ControlKeyLabel.text = m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindings[m_InputConstant];
						}
						else
						{
							m_ControlKeyLabel.text = m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindings[m_InputConstant][0].ToString() + " " + m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindings[m_InputConstant][1].ToString();
						}
					}
					else
					{
						if(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindingsAlt.ContainsKey(m_InputConstant))
						{
							m_ControlKeyLabel.text = m_RebindManager.GetKeyboardString(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindingsAlt[m_InputConstant]);
						}
						else if(m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindingsAlt.ContainsKey(m_InputConstant))
						{
							// An alt entry whose two keys are both None counts as cleared.
							if(m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindingsAlt[m_InputConstant][0] == KeyCode.None && m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindingsAlt[m_InputConstant][1] == KeyCode.None)
							{
								m_ControlKeyLabel.text = "Unassigned";
							}
							else
							{
								m_ControlKeyLabel.text = m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindingsAlt[m_InputConstant][0].ToString() + " " + m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindingsAlt[m_InputConstant][1].ToString();
							}
						}
						else
						{
							// No alt entry exists in either table.
							m_ControlKeyLabel.text = m_RebindManager.GetKeyboardString("None");
						}
					}
				break;
			}
		}
		else
		{
			m_ControlKeyLabel.gameObject.SetActive(false);
			
			switch(m_ControlMethod)
			{
				case ControlMethod.KeyButton:
					
					if(!m_AltKey)
					{
						m_JoystickButtonSprite.gameObject.SetActive(true);
						// The primary joystick button always shows its sprite; the alt button
						// hides it and stores None when its slot is empty.
						m_AssignedKey = (int) m_RebindManager.m_CurrentlySelectedScheme.m_InputBindingsJoystick[m_InputConstant][0];
						m_RebindManager.GetJoyStickSprite(m_RebindManager.m_CurrentlySelectedScheme.m_InputBindingsJoystick[m_InputConstant][0], m_JoystickButtonSprite);
					}
					else
					{
						if(m_RebindManager.m_CurrentlySelectedScheme.m_InputBindingsJoystick[m_InputConstant][1] != JoystickButton.None)
						{
							m_JoystickButtonSprite.gameObject.SetActive(true);
							m_AssignedKey = (int) m_RebindManager.m_CurrentlySelectedScheme.m_InputBindingsJoystick[m_InputConstant][1];
							m_RebindManager.GetJoyStickSprite(m_RebindManager.m_CurrentlySelectedScheme.m_InputBindingsJoystick[m_InputConstant][1], m_JoystickButtonSprite);
						}
						else
						{
							m_AssignedKey = (int) JoystickButton.None;
							m_JoystickButtonSprite.gameObject.SetActive(false);
						}
					}
					
				break;

				case ControlMethod.Axis:
					
					if(!m_AltKey)
					{
						m_JoystickButtonAxisSprite.gameObject.SetActive(true);
						m_JoystickButtonSprite.gameObject.SetActive(true);
						// An axis uses both sprites: slot 0 goes in the main sprite and slot 1 in
						// the axis sprite.
						m_RebindManager.GetJoyStickSprite(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindingsJoystick[m_InputConstant][0], m_JoystickButtonSprite);
						m_RebindManager.GetJoyStickSprite(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindingsJoystick[m_InputConstant][1], m_JoystickButtonAxisSprite);
					}
					else
					{
						// With no alt entry, both sprites are left in whatever state they already
						// had.
						if(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindingsJoystickAlt.ContainsKey(m_InputConstant))
						{
							m_JoystickButtonAxisSprite.gameObject.SetActive(true);
							m_JoystickButtonSprite.gameObject.SetActive(true);
							m_RebindManager.GetJoyStickSprite(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindingsJoystickAlt[m_InputConstant][0], m_JoystickButtonSprite);
							m_RebindManager.GetJoyStickSprite(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindingsJoystickAlt[m_InputConstant][1], m_JoystickButtonAxisSprite);
						}
					}
				break;
			}
				
		}
	}
	
    /// <summary>
    /// Deletes the key binding.
    /// </summary>
	void DeleteKeyBinding()
	{
		// The Delete key deletes at once. Holding joystick X replaces that result with the
		// manager's progress check, so the X button deletes only when UpdateJoystickDeleteProgress
		// returns true.
		bool delete = false;
		
		if(Input.GetKey(KeyCode.Delete))
		{
			delete = true;
		}
		if(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyXboxButton(JoystickButton.X))
		{
			delete = m_RebindManager.UpdateJoystickDeleteProgress();
		}
		
		if(delete)
		{
			//delete
			
			if(m_RebindManager.m_KeyBoardSelected)
			{
				switch(m_ControlMethod)
				{
					case ControlMethod.KeyButton:
						m_KeyCode = KeyCode.None;
					break;
					
					case ControlMethod.Axis:
						
						// A new array of two KeyCode.None values and an empty axis string send
						// EndRebind down its fake-axis branch, which writes a None/None pair.
						m_FakeAxisKeyCodes = new KeyCode[2];
						m_AxisString = string.Empty;
						
					break;
				}
			}
			else
			{
				switch(m_ControlMethod)
				{
					case ControlMethod.KeyButton:
						// Adds None entries so EndRebind's reads of index 0 (and index 1 for an
						// axis) have something to read.
						m_JoystickButtons.Add(JoystickButton.None);
						break;
					
					case ControlMethod.Axis:
						m_JoystickButtons.Add(JoystickButton.None);
						m_JoystickButtons.Add(JoystickButton.None);
						break;
				}
			}
				
			delete = false;
			EndRebind();
		}
		
	}
	
    /// <summary>
    /// Begins the rebind.
    /// </summary>
	public void BeginRebind()
	{
		//cant rebind while in dev mode?
		if(m_RebindManager.m_CurrentlySelectedScheme.m_DevTheme)
			return;
		
		// m_Delaying stops Update from reading input until m_DelayTimerValue has passed.
		m_Delaying = true;
		m_WaitingForInput = true;
		m_RebindManager.ShowDialog(m_ControlNameLabel.text);
		
		switch(m_ControlMethod)
		{
			case ControlMethod.Axis:
				
				// An empty array makes the first released key start a new pair. The mouse baseline
				// lets Update detect a movement of more than 0.9 from the values at this moment.
				m_FakeAxisKeyCodes = new KeyCode[0];
				m_StartFrame_MouseX = Input.GetAxis("Mouse X");
				m_StartFrame_MouseY = Input.GetAxis("Mouse Y");

			break;
		}
	}
	
    /// <summary>
    /// Ends the rebind.
    /// </summary>
	void EndRebind()
	{
		// Writes the captured input into the scheme, always in the order primary then alt, and
		// then calls CompleteRebind.
		switch(m_ControlMethod)
		{
			case ControlMethod.KeyButton:
				
				if(!m_AltKey)
					if(m_RebindManager.m_KeyBoardSelected)
						m_RebindManager.m_CurrentlySelectedScheme.AddNewInputBind(m_InputConstant, m_KeyCode, (KeyCode) m_PrimaryKey.m_AssignedKey);
					else
						m_RebindManager.m_CurrentlySelectedScheme.AddNewJoystickInputBind(m_InputConstant, m_JoystickButtons[0], (JoystickButton) m_PrimaryKey.m_AssignedKey);
				else
					if(m_RebindManager.m_KeyBoardSelected)
				{
					// Binding the alt slot to the primary's own key stores None instead: with
					// primary Space, pressing Space for alt writes (Space, None).
					if(m_PrimaryKey.m_AssignedKey == (int)m_KeyCode)
						m_KeyCode = KeyCode.None;

					m_RebindManager.m_CurrentlySelectedScheme.AddNewInputBind(m_InputConstant, (KeyCode) m_PrimaryKey.m_AssignedKey, m_KeyCode);
				}
					else
				{
					if(m_PrimaryKey.m_AssignedKey == (int)m_JoystickButtons[0])
						m_JoystickButtons[0] = JoystickButton.None;

					m_RebindManager.m_CurrentlySelectedScheme.AddNewJoystickInputBind(m_InputConstant, (JoystickButton) m_PrimaryKey.m_AssignedKey, m_JoystickButtons[0]);
				}
					
			break;
		
			case ControlMethod.Axis:
				
				if(m_RebindManager.m_KeyBoardSelected)
				{
					if(!m_AltKey)
					{
						// Fewer than two fake keys and an empty axis string write nothing.
						if(m_AxisString.Length > 0)
						{
							m_RebindManager.m_CurrentlySelectedScheme.AddNewAxisBind(m_InputConstant, m_AxisString, false);	
						}
						else if(m_FakeAxisKeyCodes.Length > 1)
						{
							m_RebindManager.m_CurrentlySelectedScheme.AddNewAxisBind(m_InputConstant, m_FakeAxisKeyCodes[0], m_FakeAxisKeyCodes[1], false); 
						}

					}
					else
					{
						
						if(m_AxisString.Length > 0)
						{
							// Choosing the alt axis equal to the primary axis clears the alt
							// binding to None/None.
							if(m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindings.ContainsKey(m_InputConstant) && m_AxisString == m_RebindManager.m_CurrentlySelectedScheme.m_AxisBindings[m_InputConstant]) //double press? clear!
							{
								m_RebindManager.m_CurrentlySelectedScheme.AddNewAxisBind(m_InputConstant, KeyCode.None, KeyCode.None ,true); //reset all fake axis!
							}
							else
							{
								m_RebindManager.m_CurrentlySelectedScheme.AddNewAxisBind(m_InputConstant, m_AxisString, true);
							}									
						}
						else if(m_FakeAxisKeyCodes.Length > 1)
						{
							
							// The same double-press rule applies to a fake-axis pair, but only
							// when both keys match in the same order.
							if(m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindings.ContainsKey(m_InputConstant) && m_FakeAxisKeyCodes[0] == m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindings[m_InputConstant][0] && m_FakeAxisKeyCodes[1] == m_RebindManager.m_CurrentlySelectedScheme.m_FakeAxisBindings[m_InputConstant][1])
							{
								m_RebindManager.m_CurrentlySelectedScheme.AddNewAxisBind(m_InputConstant, KeyCode.None, KeyCode.None, true);
							}
							else
							{
								m_RebindManager.m_CurrentlySelectedScheme.AddNewAxisBind(m_InputConstant, m_FakeAxisKeyCodes[0], m_FakeAxisKeyCodes[1], true); 							
							}
						}
					}
				}
				else
				{
					if(!m_AltKey)
					{
						// Needs two entries in m_JoystickButtons; Update calls this only once the
						// list holds two, and DeleteKeyBinding adds two None entries.
						m_RebindManager.m_CurrentlySelectedScheme.AddNewJoystickAxisBind(m_InputConstant, m_JoystickButtons[0], m_JoystickButtons[1], false);
					}
					else
					{
						m_RebindManager.m_CurrentlySelectedScheme.AddNewJoystickAxisBind(m_InputConstant, m_JoystickButtons[0], m_JoystickButtons[1], true);
					}
				}			
				break;
		}
		
		CompleteRebind();
	}
	
    /// <summary>
    /// Completes the rebind.
    /// </summary>
	void CompleteRebind()
	{
		// Reloading the text from the scheme shows what EndRebind actually stored, or the old
		// value after a cancel.
		m_WaitingForInput = false;
		m_RebindManager.HideDialog(m_ControlNameLabel.text);
		LoadKeyValueText();
		
		m_JoystickButtons = new List<JoystickButton>();
		
		this.GetComponent<UIWidgetKeyboardControls>().SelectWidgetKeyboardControls(KeyCode.None, false);
	}
	
	float m_CancelTimer;
	float m_DelayTimer;
	bool m_Delaying;
	
    /// <summary>
    /// Updates key rebind.
    /// </summary>
	void Update()
	{
		if(m_Delaying)
		{
			// unscaledDeltaTime keeps the delay running even when Time.timeScale is 0.
			m_DelayTimer += Time.unscaledDeltaTime;
			if(m_DelayTimer > m_DelayTimerValue)
			{
				m_Delaying = false;
				m_DelayTimer = 0.0f;
			}
		}
		
		if(m_WaitingForInput && !m_Delaying)
		{
			//cancel the rebind...
			if(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyXboxButton(JoystickButton.B))
			{
				bool doubleBack = false;
				
				// Joystick B cancels only when the manager's cancel progress reports completion,
				// while Escape cancels at once.
				doubleBack = m_RebindManager.UpdateJoystickCancelProgress();
				if(doubleBack)
				{
					m_CancelTimer = 0.0f;
					CompleteRebind();
				}
	    		
			}
				
			//keyboard
			if(Input.GetKey(KeyCode.Escape))
			{
				CompleteRebind();
			}

			// Runs every waiting frame, so Delete or X can end the rebind from here.
			DeleteKeyBinding();
			
			if(!m_RebindManager.m_KeyBoardSelected)
			{
	    		// Checks every mapped button on every joystick and reacts only to release events.
	    		JoystickController[] joystickControllers = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers();

		    	for(int i = 0; i < JoystickButtonMapping.AllJoystickButtons.Length ; ++i)
		    	{
		    		JoystickButton btn = JoystickButtonMapping.AllJoystickButtons[i];
			    	
	       			for(int j = 0; j < joystickControllers.Length ; ++j)
					{
	       				
		       			AxisOrButton controllerButton = joystickControllers[j].GetAxisOrButton(btn);
						
	       				//if touch devices are enabled, we could be passed a TouchDevice instance (not this wont happen in end user builds)
						if(controllerButton != null && controllerButton is InputAxisOrKeyCode)
	       				{
							InputAxisOrKeyCode button = (InputAxisOrKeyCode)controllerButton;
							if( button.GetButtonUp()) //filter out by UP input so that we dont capture the initial button press to invoke the menu!
							{
								if(button.ButtonKeyCode != KeyCode.None)
								{
									// Plain buttons are added with no duplicate check.
									m_JoystickButtons.Add(btn);									
								}
								else if(button.AxisName.Length > 0) //is axis.
								{
									// Axis inputs are added unless they match the first entry.
									if(m_JoystickButtons.Count < 1)
									{
										m_JoystickButtons.Add(btn);
									}
									else if(m_JoystickButtons[0] != btn) //don't allow for the same button (e.g. LT + LT)
									{
										m_JoystickButtons.Add(btn);
									}							
								}
								
								
								// A KeyButton ends on the first release, while an Axis waits until
								// two entries are collected.
								switch(m_ControlMethod)
								{
									case ControlMethod.Axis:
										if(m_JoystickButtons.Count == 2)
											EndRebind();
									break;
									
									case ControlMethod.KeyButton:
										EndRebind();
									break;
								}
								
							}
	       				}
	       				else
	       				{
							// Entries that are null or of another type are logged and skipped.
							Debug.LogError("Axis or button is null, or its NOT of type InputAxisOrKeyCode (e.g. its for Wii-U). It is [" + controllerButton + "].");
							continue;
	       				}
		       			
					}
				} 
			}
			else 
			{
				// Only the controller at index 0 takes keyboard rebinds.
				if(m_ControllerIndex != 0)
					return;
				
				
				switch(m_ControlMethod)
				{
					case ControlMethod.Axis:
						
						List<KeyCode> pressedKeyCodes = JALVIBEXInputHelper.GetAllKeyboardKeysPressed(InputKeyPressType.Up);
						if(pressedKeyCodes.Count > 0)
						{
								// Only the first released key in the list is used. Delete and
								// Escape are left to DeleteKeyBinding and the cancel check.
								if(pressedKeyCodes[0] == KeyCode.Delete || pressedKeyCodes[0] == KeyCode.Escape)
									break; //pressing escape and DELETE are seperate procedures
							
								// A null array, the empty array from BeginRebind or a finished
								// pair all start a new pair; a single stored key is joined by the
								// next one. For example, releasing A gives [A], and then releasing
								// D gives [A, D] and ends the rebind.
								if(m_FakeAxisKeyCodes == null || m_FakeAxisKeyCodes.Length != 1)
								{
									m_FakeAxisKeyCodes = new KeyCode[] { pressedKeyCodes[0] }; 
								}
								else if (m_FakeAxisKeyCodes.Length == 1)
								{
									m_FakeAxisKeyCodes = new KeyCode[] { m_FakeAxisKeyCodes[0], pressedKeyCodes[0] };
									m_WaitingForInput = false;
									EndRebind();
								}

								m_KeyCode = pressedKeyCodes[0];
								m_AxisString = string.Empty;
								m_ControlMethod = ControlMethod.Axis;
								
						}
						else
						{
							//nothing pressed? do a special mouse-based test for X:
								if(Mathf.Abs(Input.GetAxis("Mouse X") - m_StartFrame_MouseX) > 0.9f)
								{
									m_AxisString = "Mouse X";
									m_FakeAxisKeyCodes = new KeyCode[0];
									m_WaitingForInput = false;
									m_ControlMethod = ControlMethod.Axis;
									EndRebind();
									
									break; //out of loop
								}
								if(Mathf.Abs(Input.GetAxis("Mouse Y") - m_StartFrame_MouseY) > 0.9f)
								{
									m_AxisString = "Mouse Y";
									m_FakeAxisKeyCodes = new KeyCode[0];
									m_WaitingForInput = false;
									m_ControlMethod = ControlMethod.Axis;
									EndRebind();
									
									break; //out of loop
								}
						}
						
					break;
					
					case ControlMethod.KeyButton:
						
						List<KeyCode> keyCodes = JALVIBEXInputHelper.GetAllKeyboardKeysPressed(InputKeyPressType.Up);
						if(keyCodes.Count > 0)
						{
							// The first released key other than Delete or Escape becomes the new
							// binding.
							if(keyCodes[0] != KeyCode.Delete && keyCodes[0] != KeyCode.Escape)
							{
								m_KeyCode = keyCodes[0];
								m_ControlMethod = ControlMethod.KeyButton;
								EndRebind();
							}
								
						}
						
						break;
				}
				
			}
		}
	}
	
	public void NavigateUp()
	{
		// The manager moves selection from this widget; true means up and false means down.
		m_RebindManager.Navigate(GetComponent<UIWidget>(), true);
	}
	
	public void NavigateDown()
	{
		m_RebindManager.Navigate(GetComponent<UIWidget>(), false);
	}
	


	public void ResetKeyboardMouseControlDefaults()
	{
		// Restores the default bindings of this controller's input group from the keyboard/mouse
		// controller, then has the manager refresh its buttons.
		JALVIBEXInput.GetInputGroup(m_ControllerIndex).SetDefaults(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());
		m_RebindManager.Refresh();
	}
	
	/// <summary>
	/// Mouse axis values recorded by BeginRebind for the axis-movement test.
	/// </summary>
	float m_StartFrame_MouseX;
	float m_StartFrame_MouseY;
	/// <summary>
	/// Set by BeginRebind and cleared by CompleteRebind; Update polls for input only while it is
	/// true and the delay has passed.
	/// </summary>
	bool m_WaitingForInput;
}
