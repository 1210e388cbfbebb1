/*
 * Gathers the string keys used for text lookups into one class, with one public constant per
 * message, grouped under comments by screen or feature: common words, popups, relative times,
 * loading screens, scores, the asynchronous turn summary, its phases and its actions. There is no
 * state and no method, so code reads each constant by name. A const value is copied by the
 * compiler into every place that uses it, so a changed value only reaches code that has been
 * rebuilt. Lookups receive the string, not the field name, and in several places the two differ.
 */
using UnityEngine;

/// <summary>
/// Only public const strings live here, so the class serves as a namespace, as in
/// I18nConstants.TAG_OK, and an instance would carry nothing.
/// </summary>
public class I18nConstants
{
	//These tags appear in several places in the game, hence the prefix to avoid duplication and make easier to find
    public const string TAG_ME = "Me";                                          // e.g. I won this game
    public const string TAG_MY_TURN = "MyTurn";                                 // e.g. My Tournaments
    public const string TAG_PLAYER = "Player";                                  // e.g. 1st player, 3rd player
    public const string TAG_ROUND = "Round";                                    // e.g. Round 2
    public const string TAG_TAP_TO_CONTINUE = "TapToContinue";                  // e.g. On victory, defeat, tournaments stats, ...
    public const string TAG_TAP_TO_START = "TapToStart";                        // On main screen and on tournaments screen

    //Popup title and messages
    public const string TAG_POPUP_MP_YOUR_TURN = "Popup.MultiplayerYourTurn";
    /// <summary>
    /// The popup values share the Popup segment before the dot, but the field names add words the
    /// values do not carry; for example, TAG_POPUP_ABANDONED_GAME_WARNING maps to
    /// Popup.AbandonedGameRecord.
    /// </summary>
    public const string TAG_POPUP_DELETE_GAME = "Popup.DeleteGame";
    public const string TAG_POPUP_DELETE_HOTSEAT_GAME = "Popup.DeleteHotseatGame";
    public const string TAG_POPUP_ABANDONED_GAME_WARNING = "Popup.AbandonedGameRecord";
    public const string TAG_POPUP_MP_FIRST_TIME_TUTORIAL = "Popup.FirstTimeTutorial";

    public const string TAG_POPUP_MP_REMOVE_FROM_GC = "Popup.RemoveGameFromGameCenter";
	public const string TAG_POPUP_NO_KNIGHTS_OR_CATAPULTS = "Popup.NoKnightsOrCatapults";
	public const string TAG_POPUP_TRAINING_TOO_MANY_KNIGHTS = "Popup.TrainingTooManyKnights";

    public const string TAG_POPUP_GRAPHICS_RESET = "Popup.GraphicsReset";
    public const string TAG_POPUP_GRAPHICS_CAN_BE_CHANGED = "Popup.GraphicsCanBeChanged";

    public const string TAG_POPUP_CONFIRM_RESET_PROGRESS = "Popup.ConfirmResetProgress";

    //TIme
    public const string TAG_TIME_A_MOMENT_AGO = "Time.AMomentAgo";
    /// <summary>
    /// Each SUFFIX key here has a PREFIX partner further down for the same unit (seconds, minutes,
    /// hours, day, days). The suffix values carry no Suffix word, as Time.SecondsAgo shows, while
    /// the prefix values end in Prefix, so a pair is told apart by that ending.
    /// </summary>
    public const string TAG_TIME_SUFFIX_SECONDS_AGO = "Time.SecondsAgo";
	public const string TAG_TIME_A_MINUTE_AGO = "Time.AMinuteAgo";
    public const string TAG_TIME_SUFFIX_MINUTES_AGO = "Time.MinutesAgo";
	public const string TAG_TIME_AN_HOUR_AGO = "Time.AnHourAgo";
    public const string TAG_TIME_SUFFIX_HOURS_AGO = "Time.HoursAgo";
	/// <summary>
	/// Day and Days are distinct keys, so singular and plural can be worded independently in each
	/// language, as with Point and Points below.
	/// </summary>
	public const string TAG_TIME_SUFFIX_DAY_AGO = "Time.DayAgo";
    public const string TAG_TIME_SUFFIX_DAYS_AGO = "Time.DaysAgo";
    public const string TAG_TIME_MORE_THAN_A_MONTH_AGO = "Time.MoreThanAMonthAgo";
	public const string TAG_TIME_PREFIX_SECONDS_AGO = "Time.SecondsAgoPrefix";
	public const string TAG_TIME_PREFIX_MINUTES_AGO = "Time.MinutesAgoPrefix";
	public const string TAG_TIME_PREFIX_HOURS_AGO = "Time.HoursAgoPrefix";
	public const string TAG_TIME_PREFIX_DAY_AGO = "Time.DayAgoPrefix";
	public const string TAG_TIME_PREFIX_DAYS_AGO = "Time.DaysAgoPrefix";

	//Loading screens messages
	public const string TAG_LOADING = "LoadingScreen.Loading";
	public const string TAG_SETTING_UP = "LoadingScreen.SettingUp";

	//Scores
	public const string TAG_POINT = "Scores.Point";
	public const string TAG_POINTS = "Scores.Points";  

	//Misc
	public const string TAG_MAX = "Max";

	//Async :
	//- Last turn popup
	public const string TAG_NO_GOLD_MINE = "Async.Stats.NoGoldMine";
	/// <summary>
	/// This block mixes grouped values such as Async.Stats.NoBarracks with bare words such as
	/// Knight or Gold that sit under no group, so the heading above does not tell which segment a
	/// value starts with.
	/// </summary>
	public const string TAG_NO_BARRACKS = "Async.Stats.NoBarracks";
	/// <summary>
	/// The field name ends in CONTROLLER while the value ends in Controlled; lookups go by the
	/// value.
	/// </summary>
	public const string TAG_LIZARD_CONTROLLER = "Async.Stats.LizardControlled";
	public const string TAG_NO_ACTION_SELECTED = "Async.Stats.NoActionSelected";
	public const string TAG_ATTACKING = "Async.Attacking";
	public const string TAG_ATTACKED = "Async.Stats.Attacked";
	public const string TAG_CONQUERED = "Async.Action.Conquered";
	/// <summary>
	/// Singular and plural keys come in pairs for knight, catapult, turn and lizard, while sheep
	/// has a single key.
	/// </summary>
	public const string TAG_KNIGHT = "Knight";
	public const string TAG_KNIGHTS = "Knights";
	public const string TAG_CATAPULT = "Catapult";
	public const string TAG_CATAPULTS = "Catapults";
	public const string TAG_TRAINING = "Training";
	public const string TAG_MINING = "Mining";
	public const string TAG_GOLD = "Gold";
	public const string TAG_TURN = "Turn";
	public const string TAG_TURNS = "Turns";
	public const string TAG_COMPLETE = "Complete";
	public const string TAG_STRENGTH_SHORT = "StrengthShort";
	public const string TAG_CAPACITY_SHORT = "CapacityShort";
	public const string TAG_LEVEL = "Level";
	public const string TAG_NO_SHEEP_FARM = "Async.Stats.NoSheepFarm";
	public const string TAG_SHEEP = "Sheep";
	public const string TAG_LIZARD = "Lizard";
	public const string TAG_LIZARDS = "Lizards";

	// - Action name
	public const string TAG_CENTER_BONUS = "Async.Action.CenterBonus";
    /// <summary>
    /// Train and Training are distinct keys, as are Build and Multiplayer.Building further down, so
    /// each form is looked up on its own.
    /// </summary>
    public const string TAG_TRAIN = "Train";
    public const string TAG_BUILD_COMPLETE = "Async.Action.BuildComplete";
    public const string TAG_BUILD = "Build";
	public const string TAG_MINE = "Mine";
	public const string TAG_ATTACK = "Attack";
	public const string TAG_DEFENDED = "Defended";

	//Misc
	public const string TAG_CONFIRM_CANCEL = "ConfirmCancel";

	//INCOMPLETE DEFS == MISSING
	public const string TAG_NEED_ONE_TOWER = "NeedOneTower";
	public const string TAG_NEED_TO_SEND_KNIGHTS = "NeedToSendKnights";
	public const string TAG_NO_INTERNET = "NoInternet";
	public const string TAG_YES = "Yes";
	public const string TAG_NO = "No";

	// OK
	public const string TAG_OK = "ZZZZNewTag13-05-27.OK";
	/// <summary>
	/// Each of these values is one whole string, with the segment before the dot included; only the
	/// part after the dot reads as a word, and the full string is what gets passed to a lookup.
	/// </summary>
	public const string TAG_BLOCKING_PATH_POPUP = "ZZZZNewTag13-05-28.CantBuildBlocking";


	//INCOMPLETE DEFS
	public const string TAG_WON = "ZZZZNewTag13-05-30.Won";
	public const string TAG_LOST = "ZZZZNewTag13-05-30.Lost";
	public const string TAG_ABANDON_GAME = "ZZZZNewTag13-05-30.AbandonGame";
	public const string TAG_REMOVE_GAME = "ZZZZNewTag13-05-30.RemoveGame";
	public const string TAG_PLAY_GAME = "ZZZZNewTag13-05-30.PlayGame";
	public const string TAG_VIEW_GAME = "ZZZZNewTag13-05-30.ViewGame";
	public const string TAG_MULTIPLAYER_GAME = "ZZZZNewTag13-05-30.MultiplayerGame";
	public const string TAG_HOTSEAT_GAME = "ZZZZNewTag13-05-30.HotseatGame";
	public const string TAG_STARTED_ON = "ZZZZNewTag13-05-30.StartedOn";
	public const string TAG_LAST_TURN = "ZZZZNewTag13-05-30.LastTurn";
	public const string TAG_INSUFFICIENT_RESOURCES = "ZZZZNewTag13-05-30.InsufficientResources";
	public const string TAG_SELECT_A_TOWER_TYPE_FIRST = "ZZZZNewTag13-05-30.SelectATowerTypeFirst";
	public const string TAG_INVALID_BUILD_POINT = "ZZZZNewTag13-05-30.InvalidBuildPoint";
	public const string TAG_SELECT_A_BUILD_POINT_FIRST = "ZZZZNewTag13-05-30.SelectABuildPointFirst";
	public const string TAG_MAIN_MENU = "ZZZZNewTag13-05-30.MainMenu";
	public const string TAG_REALM_OVERVIEW = "ZZZZNewTag13-05-30.RealmOverview";
	public const string TAG_HAS_JUST_FINISHED = "ZZZZNewTag13-05-30.HasJustFinished";
	public const string TAG_VIEW_ACTIONS_NOW = "ZZZZNewTag13-05-30.ViewActionsNow";
	/// <summary>
	/// These three values carry a different segment before the dot from the surrounding lines, so a
	/// key copied from a neighbour needs its segment checked.
	/// </summary>
	public const string TAG_THIS_SCORE = "ZZZZNewTag13-05-31.ThisScore";
	public const string TAG_MY_HIGHSCORE = "ZZZZNewTag13-05-31.MyHighscore";
	public const string TAG_OLD_HIGHSCORE = "ZZZZNewTag13-05-31.OldHighscore";
	public const string TAG_MULTIPLAYER_GAME_JUST_ENDED = "ZZZZNewTag13-05-30.MultiplayerGameEnded";
	/// <summary>
	/// Ranked and Friendly on their own are separate keys from RankedGame and FriendlyGame below,
	/// which use yet another segment.
	/// </summary>
	public const string TAG_RANKED = "ZZZZNewTag13-05-30.Ranked";
	public const string TAG_FRIENDLY = "ZZZZNewTag13-05-30.Friendly";
	public const string TAG_RANKED_GAME = "ZZZZNewTag13-06-03.RankedGame";
	public const string TAG_FRIENDLY_GAME = "ZZZZNewTag13-06-03.FriendlyGame";

	// New --- significantly changed for Async Defense sequence
	public const string TAG_CATAPULTS_BEING_ATTACKED = "ZZZZNewTag13-05-30.CatapultsBeingAttackedPrefix";
	/// <summary>
	/// Several field names here differ from their values: FIGHT_TO_DEATH maps to
	/// CatapultsFightTillBreaks, ALL_GONE to CatapultsSafeForNow and LOST_ALL_TOWERS to
	/// CatapultsAllTowersLost.
	/// </summary>
	public const string TAG_CATAPULTS_FIGHT_TO_DEATH = "ZZZZNewTag13-05-30.CatapultsFightTillBreaks";
	public const string TAG_CATAPULTS_LUCKY_NO_TOWERS = "ZZZZNewTag13-05-30.CatapultsLuckyNoTowers";
	public const string TAG_CATAPULTS_ALL_GONE = "ZZZZNewTag13-05-30.CatapultsSafeForNow";
	public const string TAG_CATAPULTS_ANOTHER_HIT = "ZZZZNewTag13-05-30.CatapultsAnotherHit";
	public const string TAG_CATAPULTS_LOST_ALL_TOWERS = "ZZZZNewTag13-05-30.CatapultsAllTowersLost";
	/// <summary>
	/// The broken-catapult message is split into three keys, and the CENTER value ends in Middle;
	/// each piece is a separate entry, so its wording is set per language.
	/// </summary>
	public const string TAG_CATAPULTS_BROKEN_PREFIX = "ZZZZNewTag13-05-30.CatapultsBrokenPrefix";
	public const string TAG_CATAPULTS_BROKEN_CENTER = "ZZZZNewTag13-05-30.CatapultsBrokenMiddle";
	public const string TAG_CATAPULTS_BROKEN_SUFFIX = "ZZZZNewTag13-05-30.CatapultsBrokenSuffix";

	//Async Phases
	public const string TAG_ASYNC_PHASE_CHOOSE_ACTIONS = "Async.Phase.ChoosingActions";
	/// <summary>
	/// The phase keys are listed alphabetically by value, from ChoosingActions to
	/// WaitingForOtherPlayers, not in the order a game passes through them, so this list gives no
	/// sequence.
	/// </summary>
	public const string TAG_ASYNC_PHASE_DEFENDING_ZONES = "Async.Phase.DefendingZones";
	public const string TAG_ASYNC_PHASE_GAME_OVER = "Async.Phase.GameOver";
	public const string TAG_ASYNC_PHASE_READY_TO_DEFEND = "Async.Phase.ReadyToDefendKingdom";
	public const string TAG_ASYNC_PHASE_READY_TO_VIEW_ACTIONS = "Async.Phase.ReadyToViewActions";
	public const string TAG_ASYNC_PHASE_REPLAYING = "Async.Phase.Replaying";
	public const string TAG_ASYNC_PHASE_SHOWING_ACTIONS = "Async.Phase.ShowingActions";
	public const string TAG_ASYNC_PHASE_SHOWING_DEFENSE = "Async.Phase.ShowingDefense";
	public const string TAG_ASYNC_PHASE_WAITING_FOR_OTHER_PLAYERS = "Async.Phase.WaitingForOtherPlayers";

	//Async Descriptions:
	public const string TAG_BUILDING = "Multiplayer.Building";
	public const string TAG_UPGRADING = "Multiplayer.Upgrading";
	public const string TAG_BARRACKS = "Multiplayer.Barracks";
	public const string TAG_GOLD_MINE = "Multiplayer.GoldMine";
	public const string TAG_DIRIGIBLE = "Multiplayer.Dirigible";
	public const string TAG_SHEEP_FARM = "Multiplayer.SheepFarm";
	public const string TAG_BARRACKS_STRENGTH = "Multiplayer.BarracksStrength";
	public const string TAG_BARRACKS_CAPACITY = "Multiplayer.BarracksCapacity";

	//Async Summary:
	public const string TAG_SUMMARY_BUILT_A = "ZZZZNewTag13-06-13.MPSummary.BuiltA";
	/// <summary>
	/// The summary keys pair a leading piece with a Suffix piece for BuiltA, IsBuildingA, Mined and
	/// Trained, while WasJustConquered has no suffix partner.
	/// </summary>
	public const string TAG_SUMMARY_IS_BUILDING_A = "ZZZZNewTag13-06-13.MPSummary.IsBuildingA";
	public const string TAG_SUMMARY_MINED = "ZZZZNewTag13-06-13.MPSummary.Mined";
	public const string TAG_SUMMARY_TRAINED = "ZZZZNewTag13-06-13.MPSummary.Trained";
	public const string TAG_SUMMARY_WAS_JUST_CONQUERED = "ZZZZNewTag13-06-13.MPSummary.WasJustConquered";
	public const string TAG_SUMMARY_BUILT_A_SUFFIX = "ZZZZNewTag13-06-13.MPSummary.BuiltASuffix";
	public const string TAG_SUMMARY_IS_BUILDING_A_SUFFIX = "ZZZZNewTag13-06-13.MPSummary.IsBuildingASuffix";
	public const string TAG_SUMMARY_MINED_SUFFIX = "ZZZZNewTag13-06-13.MPSummary.MinedSuffix";
	public const string TAG_SUMMARY_TRAINED_SUFFIX = "ZZZZNewTag13-06-13.MPSummary.TrainedSuffix";
}
