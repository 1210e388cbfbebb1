/*
 * Builds the quick-chat menu tree for the phase held in m_MenuType (pre-game, in-game, post-game)
 * and feeds controller input to the inherited QuickChat logic. Initialise subscribes to turn
 * events and hands a delegate to the environment manager that finds the local player, builds the
 * per-player target options and resets the menu. Each frame InputUpdate polls controllers through
 * GetQuickChatCommand and passes any detected binding code to OnInputReceived. Messages naming a
 * player get their targets from GetSelectPlayerQuickChatOptionsDict, which filters a cached
 * dictionary of per-player options, and DoMessageAction stamps outgoing messages with the local
 * player's ID and name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuickChat_SCC : QuickChat
{
	/// <summary>
	/// Copied into the base class's static flag by the static constructor below.
	/// </summary>
	public const bool BACK_BUTTON_CLOSES_QUICKCHAT_TREE = false;

	/// <summary>
	/// Runs once before the type is first used and overwrites QuickChat's shared static bindings;
	/// 26, 31 and 32 are the same codes GetQuickChatCommand checks for opening, selecting and
	/// cancelling.
	/// </summary>
	static QuickChat_SCC()
	{
		QuickChat.BackButtonClosesQuickChatTree = BACK_BUTTON_CLOSES_QUICKCHAT_TREE;
		QuickChat.KeyBinding_OpenMenu = 26;
		QuickChat.KeyBinding_Select = 31;
		QuickChat.KeyBinding_Cancel = 32;
	}

	/// <summary>
	/// Chooses which tree CreateQuickChatMenu builds; Unknown produces no menu.
	/// </summary>
	[SerializeField]
	[Header("QuickChat_SCC")]
	private MenuType m_MenuType;

	/// <summary>
	/// Per-player target options keyed by binding codes 27 to 30; null means not yet generated or
	/// no usable players.
	/// </summary>
	private Dictionary<int, QuickChatOption> m_SelectPlayerQuickChatOptionsDict;
	/// <summary>
	/// Filled by SetLocalPlayerObject and left null offline or when no player is flagged local.
	/// </summary>
	private Player m_LocalPlayerObject;

	public enum MenuType
	{
		Unknown,
		PreGame,
		CompetitiveMultiplayer,
		PostGame
	}

	/// <summary>
	/// Needs an existing GameManager and an online game; otherwise the menu is hidden and both
	/// input methods return false at once.
	/// </summary>
	public override bool ShowQuickChatMenu
	{
		get
		{
			if(GameManager.GetInstance() == null)
				return false;

			if(GameManager.Instance.IsOnlineGame == false)
				return false;

			return true;
		}
	}
	
	/// <summary>
	/// Returns false only when the base initialisation fails; the deferred setup is not awaited.
	/// </summary>
	public override bool Initialise()
	{
		// Stops here if the base fails, before any event subscription or deferred setup.
		if(base.Initialise() == false)
			return false;

		m_LocalPlayerObject = null;

		GameManager.GetInstance().OnTurnStartedE += OnTurnStarted;
		GameManager.GetInstance().OnTurnFinishedE += OnTurnFinished;

		// Bundles the local-player lookup, target-option generation and menu reset so
		// FireOnInitialisedOrNow runs them as one step in this order.
		Action _InitialiseAction = delegate()
		{
			Debug.LogError("[" + base.name + "] Firing initialisation delegate", base.gameObject);

			SetLocalPlayerObject();
			GenerateSelectPlayerOptionsDict();
			ResetQuickChatMenu();
		};
		Debug.LogError("[" + base.name + "] adding initialisation delegate", base.gameObject);
		EnvironmentManager.Instance.FireOnInitialisedOrNow(_InitialiseAction);

		return true;
	}

	/// <summary>
	/// Picks the first non-null player flagged local, and only in online games; a null or empty
	/// list, or an offline game, leaves the field null.
	/// </summary>
	private void SetLocalPlayerObject()
	{
		List<Player> m_AllActivePlayers = GameManager.GetInstance().m_PlayerList;
		m_LocalPlayerObject = null;

		if(m_AllActivePlayers == null)
			return;
		if(m_AllActivePlayers.Count < 1)
			return;
		
		if(GameManager.GetInstance().IsOnlineGame)
		{
			for(int i = 0; i < m_AllActivePlayers.Count; ++i)
			{
				if(m_AllActivePlayers[i] == null)
					continue;
				if(m_AllActivePlayers[i].m_IsLocalPlayer == false)
					continue;

				m_LocalPlayerObject = m_AllActivePlayers[i];
				break;
			}
		}
	}
	
	/// <summary>
	/// Each new turn resets the menu, and the finish handler below closes it.
	/// </summary>
	private void OnTurnStarted(int a_Round, int a_Turn, Player a_CurrentPlayer)
	{
		Debug.LogError("[" + base.name + "] On turn started event", base.gameObject);
		ResetQuickChatMenu();
	}
	
	private void OnTurnFinished(int a_Round, int a_Turn, Player a_CurrentPlayer)
	{
		Debug.LogError("[" + base.name + "] On turn finished event", base.gameObject);
		CloseQuickChatMenu();
	}

	public void SetMenuType(MenuType a_MenuType)
	{
		m_MenuType = a_MenuType;
	}

	/// <summary>
	/// Builds the cache only when none exists, so an existing one keeps the players it was made
	/// from until CreateQuickChatMenu clears it. Non-null players get codes 27, 28, 29, 30 by list
	/// order; e.g. [A, null, B] gives A→27, B→28. Returns true only when the cache ends non-empty.
	/// </summary>
	private bool GenerateSelectPlayerOptionsDict()
	{
		List<Player> m_AllActivePlayers = GameManager.GetInstance().m_PlayerList;
		if(m_AllActivePlayers == null)
			return false;
		if(m_AllActivePlayers.Count < 1)
			return false;

		// Null entries are dropped first, so codes follow positions among non-null players, not
		// raw list indexes.
		List<Player> m_AllPlayers = m_AllActivePlayers.FindAll((Player _Player) => _Player != null);
		if(m_AllPlayers.Count < 1)
		{
			// A list with only null entries clears any cache.
			m_SelectPlayerQuickChatOptionsDict = null;
		}
		else if(m_SelectPlayerQuickChatOptionsDict == null)
		{
			Dictionary<int, QuickChatOption> _QuickChatDict = new Dictionary<int, QuickChatOption>();
			for(int i = 0; i < m_AllPlayers.Count; ++i)
			{
				int _KeyBinding = -1;
				if(i == 0)
					_KeyBinding = 27;
				else if(i == 1)
					_KeyBinding = 28;
				else if(i == 2)
					_KeyBinding = 29;
				else if(i == 3)
					_KeyBinding = 30;
				// Only four codes exist, so the loop stops at a fifth player and players past the
				// fourth get no option.
				if(_KeyBinding < 0)
					break;
				
				if(_QuickChatDict.ContainsKey(_KeyBinding))
					continue;
				
				// The player's ID, name and Player object are passed to the option; the filter
				// later reads Context back as a Player.
				QuickChatOption _NewQuickChatOption = new QuickChatOption_SelectSubjectPlayer(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), _KeyBinding, m_AllPlayers[i].m_PlayerID, m_AllPlayers[i].m_PlayerName, m_AllPlayers[i]);
				_QuickChatDict.Add(_KeyBinding, _NewQuickChatOption);
			}
			if(_QuickChatDict.Count > 0)
				m_SelectPlayerQuickChatOptionsDict = _QuickChatDict;
		}

		// Empty is normalised to null so callers test a single condition.
		if(m_SelectPlayerQuickChatOptionsDict != null && m_SelectPlayerQuickChatOptionsDict.Count < 1)
			m_SelectPlayerQuickChatOptionsDict = null;

		return m_SelectPlayerQuickChatOptionsDict != null && m_SelectPlayerQuickChatOptionsDict.Count > 0;
	}
	
	/// <summary>
	/// Returns a new dictionary holding the same option objects, minus AI players, defeated players
	/// and, online, the local player; null when none remain. E.g. cache {27: A local, 28: B AI, 29:
	/// C} online gives {29: C}.
	/// </summary>
	private Dictionary<int, QuickChatOption> GetFilteredSelectPlayerOptionsDict()
	{
		// Generates the cache lazily on first use.
		if(m_SelectPlayerQuickChatOptionsDict == null && GenerateSelectPlayerOptionsDict() == false)
			return null;
		if(m_SelectPlayerQuickChatOptionsDict == null)
			return null;
		if(m_SelectPlayerQuickChatOptionsDict.Count < 1)
			return null;

		Dictionary<int, QuickChatOption> _FilteredSelectPlayerQuickChatOptionsDict = null;
		List<Player> _DefeatedPlayerList = GameManager.GetInstance().m_DefeatedPlayers;

		// Entries that aren't player-target options or whose Context isn't a Player are skipped.
		foreach(KeyValuePair<int, QuickChatOption> _KeyValuePair in m_SelectPlayerQuickChatOptionsDict)
		{
			QuickChatOption_SelectSubjectPlayer _SelectSubjectPlayerOption = _KeyValuePair.Value as QuickChatOption_SelectSubjectPlayer;
			if(_SelectSubjectPlayerOption == null)
				continue;

			if(_SelectSubjectPlayerOption.Context == null)
				continue;
			Player _Player = _SelectSubjectPlayerOption.Context as Player;
			if(_Player == null)
				continue;

			if(_Player.m_isAIController == true)
				continue;
			if(_DefeatedPlayerList != null && _DefeatedPlayerList.Contains(_Player))
				continue;
			
			if(_Player.m_IsLocalPlayer && GameManager.GetInstance().IsOnlineGame)
				continue;

			// Created lazily, so nobody qualifying yields null rather than an empty dictionary.
			if(_FilteredSelectPlayerQuickChatOptionsDict == null)
				_FilteredSelectPlayerQuickChatOptionsDict = new Dictionary<int, QuickChatOption>();
			_FilteredSelectPlayerQuickChatOptionsDict.Add(_KeyValuePair.Key, _KeyValuePair.Value);
		}

		if(_FilteredSelectPlayerQuickChatOptionsDict == null)
			return null;
		if(_FilteredSelectPlayerQuickChatOptionsDict.Count < 1)
			return null;

		return _FilteredSelectPlayerQuickChatOptionsDict;
	}

	protected override QuickChatOption CreateQuickChatMenu()
	{
		// Dropping the cache makes target options regenerate after the tree is rebuilt. Every root
		// uses 26, the open-menu code.
		m_SelectPlayerQuickChatOptionsDict = null;

		if(m_MenuType == MenuType.PreGame)
		{
			return CreatePreGameQuickChatMenu(26);
		}
		else if(m_MenuType == MenuType.CompetitiveMultiplayer)
		{
			return CreateInGameQuickChatMenu(26);
		}
		else if(m_MenuType == MenuType.PostGame)
		{
			return CreatePostGameQuickChatMenu(26);
		}

		return null;
	}

	private QuickChatOption CreateInGameQuickChatMenu(int a_KeyBindingCode)
	{

		// Child codes 27 to 30 repeat at every level of the tree, matching the four extra codes
		// GetQuickChatCommand polls while the menu is open.
		QuickChatOption _RootMenu = new QuickChatOption_MenuSelector(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), a_KeyBindingCode, "Quick Chat Menu");
		// The root ties Warnings to 29, Strategy to 30, Bluster to 27 and Reactions to 28.
		_RootMenu.AddOption(CreateInGameWarningsMenu(29));
		_RootMenu.AddOption(CreateInGameStrategyMenu(30));
		_RootMenu.AddOption(CreateInGameBlusterMenu(27));
		_RootMenu.AddOption(CreateInGameReactionsMenu(28));
		return _RootMenu;
	}

	private QuickChatOption CreateInGameWarningsMenu(int a_KeyBindingCode)
	{
		QuickChatOption _WarningsMenu = new QuickChatOption_MenuSelector(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 29, "Warnings");

		// Options whose text holds __PLAYER_NAME__ are built with true and given
		// GetSelectPlayerQuickChatOptionsDict for listing targets; plain messages use false.
		QuickChatOption _WatchOut = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 29, "Watch out", "Watch out for __PLAYER_NAME__!", true);
		QuickChatOption _IgotYourBack = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 30, "I got your back", "I got your back __PLAYER_NAME__!", true);
		QuickChatOption _Incoming = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 28, "Incoming", "Incoming!", false);

		_WatchOut.SetSelectPlayerQuickChatOptionsDictDelegate(GetSelectPlayerQuickChatOptionsDict);
		_IgotYourBack.SetSelectPlayerQuickChatOptionsDictDelegate(GetSelectPlayerQuickChatOptionsDict);

		_WarningsMenu.AddOption(_WatchOut);
		_WarningsMenu.AddOption(_IgotYourBack);
		_WarningsMenu.AddOption(_Incoming);
		return _WarningsMenu;
	}
	
	private QuickChatOption CreateInGameStrategyMenu(int a_KeyBindingCode)
	{
		QuickChatOption _StrategyMenu = new QuickChatOption_MenuSelector(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), a_KeyBindingCode, "Strategy");
		
		QuickChatOption _LetsMakeATruce = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 29, "Truce", "Let's make a truce, __PLAYER_NAME__!", true);
		QuickChatOption _TakeDown = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 30, "Take down", "Take down __PLAYER_NAME__!", true);
		QuickChatOption _HelpMe = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 27, "Help me", "Help me out, __PLAYER_NAME__!", true);

		_LetsMakeATruce.SetSelectPlayerQuickChatOptionsDictDelegate(GetSelectPlayerQuickChatOptionsDict);
		_TakeDown.SetSelectPlayerQuickChatOptionsDictDelegate(GetSelectPlayerQuickChatOptionsDict);
		_HelpMe.SetSelectPlayerQuickChatOptionsDictDelegate(GetSelectPlayerQuickChatOptionsDict);

		_StrategyMenu.AddOption(_LetsMakeATruce);
		_StrategyMenu.AddOption(_TakeDown);
		_StrategyMenu.AddOption(_HelpMe);
		return _StrategyMenu;
	}
	
	private QuickChatOption CreateInGameBlusterMenu(int a_KeyBindingCode)
	{
		QuickChatOption _BlusterMenu = new QuickChatOption_MenuSelector(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), a_KeyBindingCode, "Bluster");
		
		// Only the first option here takes a target player; the other three are plain.
		QuickChatOption _HaveACow = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 29, "Have a cow", "Have a cow, __PLAYER_NAME__!", true);
		QuickChatOption _StillAlive = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 30, "I ain't dead yet", "I ain't dead yet!", false);
		QuickChatOption _GimmeTheGold = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 27, "Gimme the gold", "Gimme the gold!", false);
		QuickChatOption _PreciousGems = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 28, "Precious gems", "Precious gems!", false);

		_HaveACow.SetSelectPlayerQuickChatOptionsDictDelegate(GetSelectPlayerQuickChatOptionsDict);

		_BlusterMenu.AddOption(_HaveACow);
		_BlusterMenu.AddOption(_StillAlive);
		_BlusterMenu.AddOption(_GimmeTheGold);
		_BlusterMenu.AddOption(_PreciousGems);
		return _BlusterMenu;
	}
	
	private QuickChatOption CreateInGameReactionsMenu(int a_KeyBindingCode)
	{
		QuickChatOption _ReactionsMenu = new QuickChatOption_MenuSelector(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), a_KeyBindingCode, "Reactions");
		
		QuickChatOption _NiceShot = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 29, "Nice shot", "Nice shot, __PLAYER_NAME__!", true);
		QuickChatOption _HolyCow = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 30, "Holy cow", "Holy cow!", false);
		QuickChatOption _OhDamn = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 27, "Oh $#%@", "Oh $#%@!", false);
		QuickChatOption _Whoops = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 28, "Whoops", "Whoops!", false);

		_NiceShot.SetSelectPlayerQuickChatOptionsDictDelegate(GetSelectPlayerQuickChatOptionsDict);

		_ReactionsMenu.AddOption(_NiceShot);
		_ReactionsMenu.AddOption(_HolyCow);
		_ReactionsMenu.AddOption(_OhDamn);
		_ReactionsMenu.AddOption(_Whoops);
		return _ReactionsMenu;
	}

	private QuickChatOption CreatePreGameQuickChatMenu(int a_KeyBindingCode)
	{
		// Pre-game and post-game roots hold four plain messages directly, with no submenus or
		// player targets.
		QuickChatOption _RootMenu = new QuickChatOption_MenuSelector(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), a_KeyBindingCode, "Quick Chat Menu");
		QuickChatOption _Hello = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 29, "Hello", "Hello!", false);
		QuickChatOption _GoEasyOnMe = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 30, "Go easy on me", "Go easy on me!", false);
		QuickChatOption _LetsDoThis = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 27, "Let's do it", "Let's do it!", false);
		QuickChatOption _YoureGoingDown = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 28, "You're going down", "You're going down!", false);
		_RootMenu.AddOption(_Hello);
		_RootMenu.AddOption(_GoEasyOnMe);
		_RootMenu.AddOption(_LetsDoThis);
		_RootMenu.AddOption(_YoureGoingDown);
		return _RootMenu;
	}

	private QuickChatOption CreatePostGameQuickChatMenu(int a_KeyBindingCode)
	{
		QuickChatOption _RootMenu = new QuickChatOption_MenuSelector(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), a_KeyBindingCode, "Quick Chat Menu");
		QuickChatOption _GoodGame = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 29, "Good game", "Good game!", false);
		QuickChatOption _ImOut = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 30, "I'm out", "I'm out!", false);
		QuickChatOption _Rematch = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 27, "Rematch", "Rematch!", false);
		QuickChatOption _OneMoreGame = new QuickChatOption_Message(new Action<QuickChatOption, bool>(OnQuickChatOptionSelected), 28, "One more game", "One more game!", false);
		_RootMenu.AddOption(_GoodGame);
		_RootMenu.AddOption(_ImOut);
		_RootMenu.AddOption(_Rematch);
		_RootMenu.AddOption(_OneMoreGame);
		return _RootMenu;
	}
	
	public bool InputUpdate(List<Controller> a_ControllerList)
	{
		// Checked before the controller list so a hidden menu takes no input.
		if(ShowQuickChatMenu == false)
			return false;

		int _CommandID = -1;
		
		if(a_ControllerList == null)
			return false;
		if(a_ControllerList.Count < 1)
			return false;
		
		// The first controller whose command OnInputReceived accepts ends the scan with true;
		// later controllers are not read that frame.
		for(int i = 0; i < a_ControllerList.Count; ++i)
		{
			Controller _Controller = a_ControllerList[i];
			if(_Controller == null)
				continue;
			
			if(GetQuickChatCommand(_Controller, out _CommandID) == false)
				continue;

			if(OnInputReceived(_CommandID))
			{
				return true;
			}
		}

		return false;
	}

	public bool GetQuickChatCommand(Controller a_Controller, out int a_DetectedButton)
	{
		// Preset to -1 so every early return reports no command.
		a_DetectedButton = -1;

		if(ShowQuickChatMenu == false)
			return false;
		
		if(a_Controller == null)
			return false;

		// Closed, only code 26 is read; open, codes are tested in the order 31, 32, 29, 30, 27, 28
		// and the first pressed wins, so pressing 31 and 29 together reports 31.
		if(MenuIsOpen == false)
		{
			if(a_Controller.GetButtonDown(26))
			{
				a_DetectedButton = 26;
			}
		}
		else
		{
			if(a_Controller.GetButtonDown(31))
			{
				a_DetectedButton = 31;
			}
			else if(a_Controller.GetButtonDown(32))
			{
				a_DetectedButton = 32;
			}
			else if(a_Controller.GetButtonDown(29))
			{
				a_DetectedButton = 29;
			}
			else if(a_Controller.GetButtonDown(30))
			{
				a_DetectedButton = 30;
			}
			else if(a_Controller.GetButtonDown(27))
			{
				a_DetectedButton = 27;
			}
			else if(a_Controller.GetButtonDown(28))
			{
				a_DetectedButton = 28;
			}
		}

		// -1 signals nothing detected and yields false.
		return a_DetectedButton != -1;
	}

	public Dictionary<int, QuickChatOption> GetSelectPlayerQuickChatOptionsDict()
	{
		// Outside the Running, Unit_Movement and Changing_Turns states no targets are offered.
		if(	GameManager.GetInstance().m_CurrentState != GameManager.GameState.Running && 
			GameManager.GetInstance().m_CurrentState != GameManager.GameState.Unit_Movement && 
			GameManager.GetInstance().m_CurrentState != GameManager.GameState.Changing_Turns)
			return null;

		Dictionary<int, QuickChatOption> _QuickChatOptionsDict = GetFilteredSelectPlayerOptionsDict();
		if(_QuickChatOptionsDict == null)
			return null;
		if(_QuickChatOptionsDict.Count < 1)
			return null;

		return _QuickChatOptionsDict;
	}

	protected override void DoMessageAction(GameMessage a_Message)
	{
		if(a_Message == null)
			return;

		// Sender details come from the local player found by SetLocalPlayerObject.
		a_Message.SetSenderPlayerID(m_LocalPlayerObject.m_PlayerID);
		a_Message.SetSenderPlayerScreenName(m_LocalPlayerObject.m_PlayerName);
	}
}
