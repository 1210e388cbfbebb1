/*
 * Static helper class for a Unity game that groups several unrelated services. Delayed calls and
 * texture downloads run as coroutines on the shared StaticMonoBehaviourEvents instance, so they
 * keep running independently of the object that asked for them. Two string formats are encoded and
 * decoded here: logins joined around the "]XBL[" separator, and lists packed into one string with
 * '_' as separator and "%u&" standing in for underscores inside values. Campaign progress comes
 * from parallel switch tables keyed by scene name, and a forward raycast from a transform feeds
 * tower lookup and highlighting. The rest forwards to input, compression, UI and localization
 * helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

public class HelperFunctions
{
	/// <summary>
	/// Fixed at type initialization and never reassigned in this class, so any code branching on
	/// these flags sees Android as the only active platform.
	/// </summary>
	public static readonly bool IsRunningOnAndroid = true;

	public static readonly bool IsRunningOnXboxOne = false;
	public static readonly bool IsRunningOnPS4 = false;
	public static readonly bool IsRunningOnWiiU = false;

	private const char SPLIT_CHARACTER = '_';
	private const string REPLACE_STRING = "%u&";

	/// <summary>
	/// Null entries in the array are skipped; a null array itself throws when its Length is read.
	/// </summary>
	public static void SetAllGameObjectsActive(GameObject[] a_GameObjects, bool a_Active)
	{
		for(int i=0; i < a_GameObjects.Length; ++i)
		{
			if(a_GameObjects[i] != null)
			{
				a_GameObjects[i].SetActive(a_Active);
			}
		}
	}

	/// <summary>
	/// Measures time with Time.realtimeSinceStartup, so the wait ignores Time.timeScale and still
	/// finishes while the game is paused. It polls once per frame, so the real delay rounds up to
	/// the next frame, and a zero or negative duration ends the coroutine on its first step.
	/// </summary>
	public static IEnumerator WaitForSecondsRealtime(float a_Seconds)
	{
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < a_Seconds)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Unlike the realtime version, WaitForSeconds follows scaled game time, so a time scale of
	/// zero stalls it.
	/// </summary>
	public static IEnumerator WaitForSecondsGameTime(float a_Seconds)
	{
		yield return new WaitForSeconds(a_Seconds);
	}

	/// <summary>
	/// With a frame count of zero or less, Unity runs the coroutine to completion inside
	/// StartCoroutine, so the function is called before this method returns.
	/// </summary>
	public static void CallFunctionAfterFrameDelay(System.Action a_FunctionToCall, int a_NumFrames = 1)
	{
		StaticMonoBehaviourEvents.Instance.StartCoroutine(CallFunctionAfterFrameDelayCoroutine(a_FunctionToCall, a_NumFrames));
	}

	private static IEnumerator CallFunctionAfterFrameDelayCoroutine(System.Action a_FunctionToCall, int a_NumFrames)
	{
		int framesPassed=0;
		while(framesPassed < a_NumFrames)
		{
			yield return null;
			framesPassed++;
		}

		// A null function is tolerated here, after the frames have passed, rather than being
		// rejected before the coroutine starts.
		if(a_FunctionToCall != null)
			a_FunctionToCall();
	}

	/// <summary>
	/// Returns a signed angle in degrees between the world X axis and the direction from A to B,
	/// not the angle between the two vectors themselves. Vector2.Angle only yields 0 to 180, so the
	/// sign comes from whether B lies below A: A=(0,0), B=(0,-1) gives difference (0,-1), angle 90,
	/// sign -1, result -90. Equal y values count as positive.
	/// </summary>
	public static float AngleBetweenVectors(Vector2 a_VectorA, Vector2 a_VectorB)
	{
		Vector2 difference = (a_VectorB - a_VectorA);
		float sign = (a_VectorB.y < a_VectorA.y) ? -1.0f : 1.0f;
		return (Vector2.Angle(Vector2.right, difference) * sign);
	}

	/// <summary>
	/// Constant false; no runtime check is made.
	/// </summary>
	public static bool IsRunningPSVR
	{
		get { return false; }
	}

	//Controller Navigation
	public static float PlatformSpecificZoomFactor()
	{
		return 6.0f;
	}

	/// <summary>
	/// Like the zoom factor above, these tuning factors are constants with no per-platform
	/// branching.
	/// </summary>
	public static float PlatformSpecificRotateFactor()
	{
		return 1.2f;
	}

	public static float PlatformSpecificPanFactor()
	{
		return 2.2f;
	}

	/// <summary>
	/// A null or empty URL gets an immediate, synchronous callback with a null texture; otherwise
	/// the callback arrives later from a coroutine on the StaticMonoBehaviourEvents host.
	/// </summary>
	public static void DownloadTexture(string a_URL, Action<string, Texture2D> a_Callback)
	{
		if(string.IsNullOrEmpty(a_URL))
		{
			if(a_Callback != null)
				a_Callback(a_URL, null);
			return;
		}

		StaticMonoBehaviourEvents.Instance.StartCoroutine(DownloadTextureRoutine(a_URL, a_Callback));
	}

	private static IEnumerator DownloadTextureRoutine(string a_URL, Action<string, Texture2D> a_Callback)
	{
		WWW www = new WWW(a_URL);

		yield return www;

		// Reads the texture only when the download succeeded (null otherwise), and passes it to the
		// callback along with the URL so callers can match replies to requests.
		Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
		// Disposal happens before the callback, so callers receive only the URL and the texture
		// read above, never the request object.
		www.Dispose();

		if(a_Callback != null)
			a_Callback(a_URL, texture);
	}

	/// <summary>
	/// Builds a login such as "Name]XBL[123", which the two getters below split back into its
	/// parts.
	/// </summary>
	public static string CreateLoginFromXBLGamertagUserID(string a_GamerTag, string a_UserID)
	{
		return a_GamerTag + "]XBL[" + a_UserID;
	}

	/// <summary>
	/// Throws on a null login, since Contains is called on it directly.
	/// </summary>
	public static bool IsXBLLogin(string a_Login)
	{
		return a_Login.Contains("]XBL[");
	}

	/// <summary>
	/// A login without the separator logs an error and gives an empty string rather than null.
	/// </summary>
	public static string GetXBLGamerTagFromLogin(string a_Login)
	{

		if(IsXBLLogin(a_Login))
		{
			// The split count of 2 keeps any later "]XBL[" inside the second part:
			// "Name]XBL[12]XBL[3" yields "Name" and "12]XBL[3".
			string[] loginInfo = a_Login.Split(new string[]{"]XBL["}, 2, StringSplitOptions.None);
			if(loginInfo != null && loginInfo.Length > 0)
			{
				return loginInfo[0];
			}
		}
		else
		{
			Debug.LogError("Login [" + a_Login + "] is not a valid XBL login.");
		}
		return String.Empty;
	}

	/// <summary>
	/// Returns the text after the first separator, e.g. "123" from "Name]XBL[123"; a login without
	/// the separator logs an error and gives an empty string.
	/// </summary>
	public static string GetXBLUserIDFromLogin(string a_Login)
	{
		if(IsXBLLogin(a_Login))
		{
			string[] loginInfo = a_Login.Split(new string[]{"]XBL["}, 2, StringSplitOptions.None);
			if(loginInfo != null && loginInfo.Length > 1)
			{
				return loginInfo[1];
			}
		}
		else
		{
			Debug.LogError("Login [" + a_Login + "] is not a valid XBL login.");
		}
		return String.Empty;
	}

	/// <summary>
	/// Never returns null: a null object gives the text "NULL", and a throwing ToString is turned
	/// into a message string.
	/// </summary>
	public static string DebugObject(object a_Object)
	{
		if(a_Object != null)
		{
			try {
				return a_Object.ToString();
			} catch (Exception e) {
				return "Exception getting string for [" + a_Object + "]. Exception is:\n" + e.ToString();
			}
		}
		else
		{
			return "NULL";
		}
	}

	//Compresses the contents of the passed in byte array and returns the results.
	public static byte[] Compress(byte[] a_InputBytes)
	{
		return CompressionHelper.Compress(a_InputBytes);
	}

	//Decompresses the contents of the passed in byte array and returns the results.
	public static byte[] Decompress(byte[] a_CompressedBytes)
	{
		return CompressionHelper.Decompress(a_CompressedBytes);
	}

	private static void DebugObject(object a_Object, StringBuilder a_StringBuilder, int a_NumTabs = 1)
	{
	}

	private static void AppendTabs(int a_NumTabs, StringBuilder a_SB)
	{
		for(int i = 0; i < a_NumTabs; ++i)
		{
			a_SB.Append("    ");
		}
	}

	/// <summary>
	/// These input members only forward to JALVIBEXInputHelper, which defines their behaviour,
	/// including what the int.MinValue exclude-range defaults mean.
	/// </summary>
	public static int GetUnityJoystickIDFromKeyCode(KeyCode a_KeyCodePressed)
	{
		return JALVIBEXInputHelper.GetUnityJoystickIDFromKeyCode(a_KeyCodePressed);
	}

	public static List<KeyCode> GetAllKeyboardKeysPressed(InputKeyPressType a_InputKeyPressType = InputKeyPressType.Held)
	{
		return JALVIBEXInputHelper.GetAllKeyboardKeysPressed(a_InputKeyPressType);
	}


	public static KeyCode[] AllJoystickKeyCodes
	{
		get
		{
			return JALVIBEXInputHelper.AllJoystickKeyCodes;
		}
	}

	public static List<KeyCode> GetAllJoystickKeysPressed(InputKeyPressType a_InputKeyPressType = InputKeyPressType.Held)
	{
		return JALVIBEXInputHelper.GetAllJoystickKeysPressed(a_InputKeyPressType);
	}

	public static List<KeyCode> GetAllKeyCodesPressed(KeyCode[] a_KeyCodesToCheck, InputKeyPressType a_InputKeyPressType,
		int a_MinExcludeRange = int.MinValue, int a_MaxExcludeRange = int.MinValue)
	{
		return JALVIBEXInputHelper.GetAllKeyCodesPressed(a_KeyCodesToCheck, a_InputKeyPressType, a_MinExcludeRange, a_MaxExcludeRange);
	}

	public static List<KeyCode> GetAllKeysPressed()
	{
		return JALVIBEXInputHelper.GetAllKeysPressed();
	}

	/// <summary>
	/// Marked as flags so a group value can be cast to ConsoleType and tested as a bit mask in
	/// IsConsoleTypeSamePlatform; the numbers only matter relative to ConsoleType's own values.
	/// </summary>
	[Flags]
	public enum ConsoleGrouping
	{
		SONY_GROUP = 96,
		MSLIVE_GROUP = 1040,
		STEAM_GROUP = 2307,
		MOBILE_GROUP = 12,
		NINTENDO_GROUP = 512,
		UNGROUPED = -3456,
		UNRESTRICTED = -129,
	}

	/// <summary>
	/// Nothing is scheduled for a null function, and the delay uses WaitForSeconds, so it follows
	/// scaled game time.
	/// </summary>
	public static void CallFunctionDelayedTime(Action a_FunctionToCall, float a_NumSecondsDelay)
	{
		if(a_FunctionToCall != null)
		{
			//This MonoBehaviourSingletonPersistent will persist between scenes, as opposed to a_FunctionToCall.Invoke();
			StaticMonoBehaviourEvents.Instance.StartCoroutine(CallFunctionDelayedTimeCoroutine(a_FunctionToCall, a_NumSecondsDelay));
		}
	}

	private static IEnumerator CallFunctionDelayedTimeCoroutine(Action a_FunctionCall, float a_NumSecondsDelay)
	{
		yield return new WaitForSeconds(a_NumSecondsDelay);

		if(a_FunctionCall != null)
		{
			a_FunctionCall();
		}
	}

	//	Allows you to set a function to be called after a certain number of frames has passed.
	public static void CallFunctionDelayed(Action a_FunctionToCall, int a_NumFramesDelay)
	{
		// Same frame counting as CallFunctionAfterFrameDelay, but a null function is rejected
		// before any coroutine starts; zero frames or fewer call the function inside
		// StartCoroutine, before this method returns.
		if(a_FunctionToCall != null)
		{
			//This MonoBehaviourSingletonPersistent will persist between scenes, as opposed to a_FunctionToCall.Invoke();
			StaticMonoBehaviourEvents.Instance.StartCoroutine(CallFunctionDelayedCoroutine(a_FunctionToCall, a_NumFramesDelay));
		}
	}

	private static IEnumerator CallFunctionDelayedCoroutine(Action a_FunctionCall, int a_NumFramesDelay)
	{
		for(int i = 0; i < a_NumFramesDelay; ++i)
		{
			yield return null;
		}

		if(a_FunctionCall != null)
		{
			a_FunctionCall();
		}
	}

	/// <summary>
	/// Writes the string with StreamWriter's default UTF-8 encoding into a new MemoryStream.
	/// </summary>
	public static System.IO.Stream ToStream(string str)
	{
		MemoryStream stream = new MemoryStream();
		StreamWriter writer = new StreamWriter(stream);
		writer.Write(str);
		writer.Flush();
		// Rewinding lets the caller read from the start; disposing the writer would also close the
		// returned stream.
		stream.Position = 0;
		return stream;
	}

	/// <summary>
	/// Maps each campaign scene to the next one of the same faction, e.g. "SP_Lizard_1_3" to
	/// "SP_Lizard_1_4"; the eighth level and any unlisted scene give null. This table and the save
	/// key, mission tag, index and display name tables below share the same scene names, so a new
	/// level must be added to each of them.
	/// </summary>
	public static string GetNextCampaignSceneName(string a_CurrentScene)
	{
		string result = null;
		switch(a_CurrentScene)
		{
			//Human Levels
			case "SP_Knight_1_1": result = "SP_Knight_1_2"; break;
			case "SP_Knight_1_2": result = "SP_Knight_1_3"; break;
			case "SP_Knight_1_3": result = "SP_Knight_1_4"; break;
			case "SP_Knight_1_4": result = "SP_Knight_1_5"; break;
			case "SP_Knight_1_5": result = "SP_Knight_1_6"; break;
			case "SP_Knight_1_6": result = "SP_Knight_1_7"; break;
			case "SP_Knight_1_7": result = "SP_Knight_1_8"; break;
			
			//Lizard Levels
			case "SP_Lizard_1_1": result = "SP_Lizard_1_2"; break;
			case "SP_Lizard_1_2": result = "SP_Lizard_1_3"; break;
			case "SP_Lizard_1_3": result = "SP_Lizard_1_4"; break;
			case "SP_Lizard_1_4": result = "SP_Lizard_1_5"; break;
			case "SP_Lizard_1_5": result = "SP_Lizard_1_6"; break;
			case "SP_Lizard_1_6": result = "SP_Lizard_1_7"; break;
			case "SP_Lizard_1_7": result = "SP_Lizard_1_8"; break;
		}
		return result;
	}

	/// <summary>
	/// All levels of one faction share one save key; unlisted scenes, including multiplayer maps,
	/// give an empty string.
	/// </summary>
	public static string GetSaveKey(string a_CurrentScene)
	{
		switch(a_CurrentScene)
		{
			//Human Levels
			case "SP_Knight_1_1":
			case "SP_Knight_1_2":
			case "SP_Knight_1_3":
			case "SP_Knight_1_4":
			case "SP_Knight_1_5":
			case "SP_Knight_1_6":
			case "SP_Knight_1_7":
			case "SP_Knight_1_8":
				return "CURRENT_HUMAN_LEVEL";


			//Lizard Levels
			case "SP_Lizard_1_1":
			case "SP_Lizard_1_2":
			case "SP_Lizard_1_3":
			case "SP_Lizard_1_4":
			case "SP_Lizard_1_5":
			case "SP_Lizard_1_6":
			case "SP_Lizard_1_7":
			case "SP_Lizard_1_8":
				return "SP_LIZARD_LEVEL";
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the tag of the level after the given one, e.g. "SP_Knight_1_1" gives "Campaign Human
	/// 02"; the last level and unknown scenes give null.
	/// </summary>
	public static string GetNextCampaignMissionTag(string a_CurrentScene)
	{
		string result = null;
		switch(a_CurrentScene)
		{
			//Human Levels
			case "SP_Knight_1_1": result = "Campaign Human 02"; break;
			case "SP_Knight_1_2": result = "Campaign Human 03"; break;
			case "SP_Knight_1_3": result = "Campaign Human 04"; break;
			case "SP_Knight_1_4": result = "Campaign Human 05"; break;
			case "SP_Knight_1_5": result = "Campaign Human 06"; break;
			case "SP_Knight_1_6": result = "Campaign Human 07"; break;
			case "SP_Knight_1_7": result = "Campaign Human 08"; break;

			//Lizard Levels
			case "SP_Lizard_1_1": result = "Lizard 02"; break;
			case "SP_Lizard_1_2": result = "Lizard 03"; break;
			case "SP_Lizard_1_3": result = "Lizard 04"; break;
			case "SP_Lizard_1_4": result = "Lizard 05"; break;
			case "SP_Lizard_1_5": result = "Lizard 06"; break;
			case "SP_Lizard_1_6": result = "Lizard 07"; break;
			case "SP_Lizard_1_7": result = "Lizard 08"; break;
		}
		return result;
	}

	/// <summary>
	/// Returns the 1-based number of the next level, shared by both factions: level n gives n + 1,
	/// so "SP_Knight_1_3" and "SP_Lizard_1_3" both give 4 and the eighth level gives 9. Any
	/// unlisted scene falls through to 1.
	/// </summary>
	public static int GetNextCampaignIndex(string a_CurrentScene)
	{
		switch(a_CurrentScene)
		{
			//Human index
			case "SP_Knight_1_1":
			//Lizard index
			case "SP_Lizard_1_1":
				return 2;
			
			//Human index
			case "SP_Knight_1_2":
			//Lizard index
			case "SP_Lizard_1_2":
				return 3;
			
			//Human index
			case "SP_Knight_1_3":
			//Lizard index
			case "SP_Lizard_1_3":
				return 4;
			
			//Human index
			case "SP_Knight_1_4":
			//Lizard index
			case "SP_Lizard_1_4":
				return 5;
			
			//Human index
			case "SP_Knight_1_5":
			//Lizard index
			case "SP_Lizard_1_5":
				return 6;
			
			//Human index
			case "SP_Knight_1_6":
			//Lizard index
			case "SP_Lizard_1_6":
				return 7;
			
			//Human index
			case "SP_Knight_1_7":
			//Lizard index
			case "SP_Lizard_1_7":
				return 8;
			
			//Human index
			case "SP_Knight_1_8":
			//Lizard index
			case "SP_Lizard_1_8":
				return 9;

		}

		return 1;
	}
	
	/// <summary>
	/// Covers campaign and multiplayer scenes; anything else, null included, gives an empty string.
	/// </summary>
	public static string GetLevelDisplayName(string a_CurrentScene)
	{
		switch(a_CurrentScene)
		{
			//Human Levels
			case "SP_Knight_1_1":
				return "Human Level 1: Forge a New World";
			case "SP_Knight_1_2":
				return "Human Level 2: Snake in the River";
			case "SP_Knight_1_3":
				return "Human Level 3: Black Magic";
			case "SP_Knight_1_4":
				return "Human Level 4: Two Forks Ahead";
			case "SP_Knight_1_5":
				return "Human Level 5: In Plain Sight";
			case "SP_Knight_1_6":
				return "Human Level 6: Taking Control";
			case "SP_Knight_1_7":
				return "Human Level 7: Breaching the Wall";
			case "SP_Knight_1_8":
				return "Human Level 8: Deep Inside";

			//Lizard Levels
			case "SP_Lizard_1_1":
				return "Lizard Level 1: An Alliance Broken";
			case "SP_Lizard_1_2":
				return "Lizard Level 2: Legacy of the Ancients";
			case "SP_Lizard_1_3":
				return "Lizard Level 3: Saving the Brood";
			case "SP_Lizard_1_4":
				return "Lizard Level 4: Martial Law";
			case "SP_Lizard_1_5":
				return "Lizard Level 5: The Sickness Creeps";
			case "SP_Lizard_1_6":
				return "Lizard Level 6: The Ancient Ones Watch";
			case "SP_Lizard_1_7":
				return "Lizard Level 7: The Gauntlet";
			case "SP_Lizard_1_8":
				return "Lizard Level 8: History Begins";

			//Multiplayer levels
			case "MP_1":
				return "Crater's Valley";
			case "MP_2":
				return "Monument";
			case "MP_3":
				return "Gold Rush";
			case "MP_4":
				return "Desert Storm";
			case "MP_5":
				return "Dragon Temple";
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the point reached by moving at most a_DistanceFrom from one end toward the other,
	/// with a_FromPointA choosing A or B as the start.
	/// </summary>
	public static Vector3 GetPointBetweenVectors(Vector3 a_PointA, Vector3 a_PointB, bool a_FromPointA, float a_DistanceFrom, bool a_IgnoreY)
	{
		Vector3 pointA = a_PointA, pointB = a_PointB;
		// With a_IgnoreY the distance is measured on the XZ plane only, and the result takes A's
		// height whichever end it started from.
		if(a_IgnoreY)
		{
			pointA.y = 0.0f;
			pointB.y = 0.0f;
		}
		Vector3 connectionVector = (a_FromPointA) ? (pointB - pointA) : (pointA - pointB);

		// Clamping stops the point passing the far end: with A=(0,0,0), B=(10,0,0) and A as start,
		// a distance of 4 gives (4,0,0), while 20 gives B itself.
		connectionVector = Vector3.ClampMagnitude(connectionVector, a_DistanceFrom);
		Vector3 pointBetween = (a_FromPointA) ? (pointA + connectionVector) : (pointB + connectionVector);

		//Special case where we don't want the Y value to be corrupted
		if(a_IgnoreY)
		{
			pointBetween.y = a_PointA.y;
		}
		return pointBetween;
	}

	/// <summary>
	/// The given display name is used as-is only when the current locale is en_US; otherwise the
	/// "Tower.Name." key is looked up.
	/// </summary>
	public static string TranslateTowerName(string a_TowerName, string a_DisplayName = "")
	{
		try 
		{
			if(!string.IsNullOrEmpty(a_DisplayName) && I18nManager.StaticLanguage.m_Locale == "en_US")
				return a_DisplayName;

			string t_GlobalizedName = I18nManager.GetTranslatedString("Tower.Name." + a_TowerName);
			// A result equal to "I18N_NULL_TAG" counts as no translation and falls through to the
			// raw tower name, as does any exception, which the empty catch swallows.
			if(t_GlobalizedName != "I18N_NULL_TAG")
				return t_GlobalizedName;
		} 
		catch 
		{
		}
		return a_TowerName;
	}

	public static string GetTranslatedTowerDescription(string a_TowerName, string a_BackupDescription)
	{
		//Find localized strings
		string t_GlobalizedBackupDesc = I18nManager.GetTranslatedString("Tower.Desc." + a_TowerName);
		// Same sentinel check as TranslateTowerName, but with no try block, so lookup exceptions
		// reach the caller.
		if (t_GlobalizedBackupDesc != "I18N_NULL_TAG")
		{
			return t_GlobalizedBackupDesc;
		}
		else
		{
			return a_BackupDescription;
		}
	}

	/// <summary>
	/// The offset is zero, so the ray starts at the transform and follows its forward axis.
	/// </summary>
	public static Ray GetTapRay(Transform a_Origin)
	{
		Vector3 Offset = new Vector3(0.0f, 0.0f, 0.0f);

		Ray rayToTap = new Ray(a_Origin.position, (a_Origin.forward + Offset).normalized);

		return rayToTap;
	}

	public static Vector3 FindFocusedPoint(Transform a_Origin)
	{
		Ray rayToTap = GetTapRay(a_Origin);
		RaycastHit hitInfo;

		// Hits are limited to 999 units; a miss returns Vector3.zero, which FindNearestTower
		// treats as nothing focused.
		if(Physics.Raycast(rayToTap, out hitInfo, 999.0f))
		{
			return hitInfo.point;
		}

		return Vector3.zero;
	}

	public static Transform FindFocusedObject(Transform a_Origin)
	{
		Ray rayToTap = GetTapRay(a_Origin);
		RaycastHit hitInfo;

		if(Physics.Raycast(rayToTap, out hitInfo, 999.0f))
		{
			// Returns the transform of the hit collider itself; null on a miss.
			return hitInfo.collider.transform;
		}

		return null;
	}

	/// <summary>
	/// Needs a focused point and a GameManager with at least one player; the search within
	/// a_NearDistance of the hit point is done by TowerNode_Flinger.FindNearestTower, and every
	/// other case gives null.
	/// </summary>
	public static Transform FindNearestTower(Transform a_Origin, float a_NearDistance = 20.0f, bool a_IgnoreIfNothingFound = false)
	{
		Vector3 focusedPoint = FindFocusedPoint(a_Origin);

		if(focusedPoint != Vector3.zero && GameManager.Instance != null && GameManager.Instance.m_PlayerList != null && GameManager.Instance.m_PlayerList.Count > 0)
		{
			Transform nearestTower = TowerNode_Flinger.FindNearestTower(focusedPoint, a_NearDistance, false);

			if(!a_IgnoreIfNothingFound || nearestTower != null)
			{
				return nearestTower;
			}
		}

		return null;
	}

	public static void HighlightTower(Transform a_TowerToHighlight)
	{
		if(a_TowerToHighlight != null)
		{
			if(GameManager.Instance != null && GameManager.Instance.m_PlayerList != null && GameManager.Instance.m_PlayerList.Count > 0)
			{
				// m_Turn is used as a 1-based index into the player list, so the current player's
				// screen camera gets the highlight.
				Player player = GameManager.Instance.m_PlayerList[GameManager.Instance.m_Turn - 1];
				ScreenManager.m_Instance.getCameraControl(player.m_ScreenID).DoHighlightTower(a_TowerToHighlight);
			}
		}
	}

	//Allows you to split up a string at the _ character and return n split value of it
	public static string GetSplitValue(string a_Input, int a_Index)
	{
		// Escaped underscores inside a value survive the split because they are stored as "%u&":
		// "a_b%u&c_d" at index 1 gives "b_c". A null input throws.
		string[] splitValues = a_Input.Split(SPLIT_CHARACTER);

		//User tried to get an out of range value, return an empty string
		if(a_Index < 0 || a_Index >= splitValues.Length)
		{
			return string.Empty;
		}

		string returnValue = splitValues[a_Index];

		//Strip out our replace string now
		return returnValue.Replace(REPLACE_STRING, SPLIT_CHARACTER + string.Empty);
	}

	//Allows you to set a split value
	public static string SetSplitValue(ref string a_Output, string a_Value, int a_Index)
	{
		//Replace our split chracters in the value to add
		a_Value = a_Value.Replace(SPLIT_CHARACTER + string.Empty, REPLACE_STRING);

		// Existing fields are kept as raw split text, so values already escaped in a_Output stay
		// escaped.
		string[] splitValues = a_Output.Split(SPLIT_CHARACTER);

		// The array grows when the index is past the end, and the null gaps are written as empty
		// fields: "a_b" with "x_y" at index 3 becomes "a_b__x%u&y". An empty output splits into
		// one empty field, so index 0 simply becomes the value; a negative index throws.
		int lengthOfValues = Mathf.Max(splitValues.Length, a_Index + 1);

		string[] newSplitValues = new string[lengthOfValues];
		for(int i=0; i < splitValues.Length; ++i)
		{
			newSplitValues[i] = splitValues[i];
		}
		newSplitValues[a_Index] = a_Value;

		//Rebuild our final output
		string sReturnVal = string.Empty;
		for(int i = 0; i < newSplitValues.Length; i++)
		{
			sReturnVal = sReturnVal + newSplitValues[i];
			if(i < newSplitValues.Length - 1)
			{
				sReturnVal = sReturnVal + SPLIT_CHARACTER;
			}
		}

		// The rebuilt string is both written back through the ref parameter and returned.
		a_Output = sReturnVal;

		return sReturnVal;
	}

	public static float GetDisplayAreaRatio()
	{
		return UIPanel.GetDisplayAreaRatio();
	}


	/// <summary>
	/// Only A is converted to a group mask; B is tested as a single ConsoleType against it through
	/// ClassExtensions.HasFlag, so swapping the arguments need not give the same answer.
	/// </summary>
	public static bool IsConsoleTypeSamePlatform(ConsoleType a_ConsoleTypeA, ConsoleType a_ConsoleTypeB)
	{
		ConsoleGrouping consoleGroupingA = ConvertConsoleGrouping(a_ConsoleTypeA);
		return ClassExtensions.HasFlag((ConsoleType)consoleGroupingA, a_ConsoleTypeB);
	}

	private static ConsoleGrouping ConvertConsoleGrouping(ConsoleType a_Console)
	{
		// Several consoles share a group, e.g. MAC, WINDOWS, STEAM_VR and LINUX all map to
		// STEAM_GROUP.
		switch(a_Console)
		{
			case ConsoleType.ALL: return ConsoleGrouping.UNRESTRICTED;
			// UNKNOWN and any unlisted console get an empty mask of 0.
			case ConsoleType.UNKNOWN: return 0;
			case ConsoleType.MAC: return ConsoleGrouping.STEAM_GROUP;
			case ConsoleType.WINDOWS: return ConsoleGrouping.STEAM_GROUP;
			case ConsoleType.IPHONE: return ConsoleGrouping.MOBILE_GROUP;
			case ConsoleType.ANDROID: return ConsoleGrouping.MOBILE_GROUP;
			case ConsoleType.XBOX: return ConsoleGrouping.MSLIVE_GROUP;
			case ConsoleType.PLAYSTATION: return ConsoleGrouping.SONY_GROUP;
			case ConsoleType.PLAYSTATION_VR: return ConsoleGrouping.SONY_GROUP;
			// SERVER gets the bitwise complement of UNRESTRICTED rather than a named group.
			case ConsoleType.SERVER: return ~ConsoleGrouping.UNRESTRICTED;
			case ConsoleType.WII: return ConsoleGrouping.NINTENDO_GROUP;
			case ConsoleType.WINDOWS_10: return ConsoleGrouping.MSLIVE_GROUP;
			case ConsoleType.STEAM_VR: return ConsoleGrouping.STEAM_GROUP;
			case ConsoleType.LINUX: return ConsoleGrouping.STEAM_GROUP;
			default: return 0;
		}
	}

	/// <summary>
	/// True only for the keep types of the three factions; null gives false.
	/// </summary>
	public static bool IsAKeep(TowerNode_Building a_Tower)
	{
		if(a_Tower != null)
		{
			if(a_Tower.m_eTechType == TowerType.eHuman_Building_Keep ||
				a_Tower.m_eTechType == TowerType.eLizardmen_Building_Keep ||
				a_Tower.m_eTechType == TowerType.eUndead_Building_Keep)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Determines if towers are the save, ONLY on keep outpost cases
	/// </summary>
	/// <returns><c>true</c>, if same build tower was ised, <c>false</c> otherwise.</returns>
	/// <param name="a_TowerA">A tower.</param>
	/// <param name="a_TowerB">B tower.</param>
	public static bool IsSameBuildTower(TowerType a_TowerA, TowerType a_TowerB)
	{
		bool bIsSame = false;
		if(a_TowerA == a_TowerB)
		{
			bIsSame = true;
		}
		else
		{
			// Outposts and keeps of one faction count as the same: a Human Outpost and a Human
			// Keep match, a Human Outpost and a Lizardmen Outpost do not. Each later faction check
			// runs only while no match has been found.
			if(a_TowerA == TowerType.eHuman_Building_Outpost || 
				a_TowerA == TowerType.eHuman_Building_Keep)
			{
				if(a_TowerB == TowerType.eHuman_Building_Outpost || 
					a_TowerB == TowerType.eHuman_Building_Keep)
				{
					bIsSame = true;
				}
			}
			if(!bIsSame)
			{
				if(a_TowerA == TowerType.eLizardmen_Building_Outpost || 
					a_TowerA == TowerType.eLizardmen_Building_Keep)
				{
					if(a_TowerB == TowerType.eLizardmen_Building_Outpost || 
						a_TowerB == TowerType.eLizardmen_Building_Keep)
					{
						bIsSame = true;
					}
				}
			}
			if(!bIsSame)
			{
				if(a_TowerA == TowerType.eUndead_Building_Outpost || 
					a_TowerA == TowerType.eUndead_Building_Keep)
				{
					if(a_TowerB == TowerType.eUndead_Building_Outpost || 
						a_TowerB == TowerType.eUndead_Building_Keep)
					{
						bIsSame = true;
					}
				}
			}
		}
		return bIsSame;
	}
}
