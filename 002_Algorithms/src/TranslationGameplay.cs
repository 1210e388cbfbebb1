/*
 * Handles gameplay network messages. Each NetworkMessage_ handler reads its fields from the body
 * with decodeAttrib in a fixed order, then either acts on GameManager directly or builds a request
 * from GameplayRequests. For request-based handlers, a target tower already present in
 * m_TowerReferences gets ProcessRequest at once. Otherwise a live projectile whose shot ID equals
 * the target ID gets ProcessRequest subscribed to its OnProjectileCompleted, and failing both, the
 * request goes into a static pending list. These static lists, together with m_ShotActionList for
 * shot results that arrive before their projectile, are state shared across all messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class TranslationGameplay: TranslationBase
{
	/// <summary>
	/// Shot results received while no projectile with the matching ID was live.
	/// </summary>
	public static List<ShotActionUpdate> m_ShotActionList = new List<ShotActionUpdate>();
	/// <summary>
	/// Each pending list below receives requests whose target was neither a registered tower nor a
	/// live projectile when the message arrived.
	/// </summary>
	public static List<FireShotAtTargetRequest> m_PendingFireAtTarget = new List<FireShotAtTargetRequest>();
	public static List<FireShotRequest> m_PendingFireShot = new List<FireShotRequest>();
	public static List<DamageRequest> m_PendingDamage = new List<DamageRequest>();
	public static List<DestroyTowerRequest> m_DestroyPendingRequest = new List<DestroyTowerRequest>();
	public static List<AntiAirShotRequest> m_PendingAntiAirRequest = new List<AntiAirShotRequest>();
	public static List<SpawnRequest> m_PenidngSpawnRequest = new List<SpawnRequest>();

	/// <summary>
	/// Reads nine fields in order and builds a FireShotRequest from them. If no controller matches
	/// the first field, the message is dropped and nothing is queued.
	/// </summary>
	public static void NetworkMessage_FireShotRequest(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		string a_TargetID = decodeAttrib<string> (ref a_MessageBody);
		string a_ShotID = decodeAttrib<string> (ref a_MessageBody);
		int a_ShotPoints = decodeAttrib<int> (ref a_MessageBody);
		float a_DmgPoints = decodeAttrib<float>(ref a_MessageBody);
		float a_DmgEnergy = decodeAttrib<float> (ref a_MessageBody);
		int a_DmgType = decodeAttrib<int>(ref a_MessageBody);
		string a_AdditionalMessage = decodeAttrib<string>(ref a_MessageBody);
		int a_Trigger = decodeAttrib<int>(ref a_MessageBody);
		int a_Frame = decodeAttrib<int> (ref a_MessageBody);

		PlayerController a_Player = GameManager.Instance.GetPlayerControllerByID (a_TargetID);

		FireShotRequest request = new FireShotRequest (a_TargetID, a_ShotID, a_ShotPoints, a_DmgPoints, a_DmgEnergy, a_DmgType, a_AdditionalMessage, a_Trigger, a_Frame);
		if (a_Player != null) {
			// The tower map is indexed by the target player's slot, and a tower with the shot ID
			// there means the request can be scheduled now.
			if (GameManager.Instance.m_TowerReferences [a_Player.PlayerSlot].ContainsKey (a_ShotID) ) {
				request.ProcessRequest ();
			} else {
				bool a_Queued = false;
				// Subscribes to the first projectile whose m_ShotID matches and then stops, so the
				// shot waits for that projectile to complete.
				for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++) {
					if (GameManager.Instance.m_Projectiles [i].m_ShotID == a_ShotID) {
						GameManager.Instance.m_Projectiles [i].OnProjectileCompleted += request.ProcessRequest;
						a_Queued = true;
						break;
					}
				}
				if (!a_Queued) {
					m_PendingFireShot.Add (request);
				}
			}
		}

	}



	/// <summary>
	/// Follows the same dispatch as NetworkMessage_FireShotRequest, but reads a Vector3 target
	/// position instead of direction and force.
	/// </summary>
	public static void NetworkMessage_FireShotAtTarget(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		string a_TargetID = decodeAttrib<string> (ref a_MessageBody);
		string a_ExplosionID = decodeAttrib<string> (ref a_MessageBody);
		int a_ShotPoints = decodeAttrib<int>(ref a_MessageBody);
		Vector3 a_Target = decodeAttrib<Vector3> (ref a_MessageBody);
		int a_DamageType = decodeAttrib<int>(ref a_MessageBody);
		string a_AdditionalMessage = decodeAttrib<string>(ref a_MessageBody);
		int a_Frame = decodeAttrib<int>(ref a_MessageBody);

		PlayerController a_Player = GameManager.Instance.GetPlayerControllerByID (a_TargetID);

		FireShotAtTargetRequest request = new FireShotAtTargetRequest (a_TargetID, a_ExplosionID, a_ShotPoints, a_Target, a_DamageType, a_AdditionalMessage, a_Frame);
		if (a_Player != null) {
			
			if (GameManager.Instance.m_TowerReferences [a_Player.PlayerSlot].ContainsKey (a_ExplosionID)) {
				request.ProcessRequest ();
			} else {
				bool a_Queued = false;

				for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++) {
					if (GameManager.Instance.m_Projectiles [i].m_ShotID == a_ExplosionID) {
						GameManager.Instance.m_Projectiles [i].OnProjectileCompleted += request.ProcessRequest;
						a_Queued = true;
						break;
					}
				}
				if(!a_Queued) {
					m_PendingFireAtTarget.Add(request);
				}


			}
		}
	}

	/// <summary>
	/// Not gated on a known player. Unlike the fire handlers, it subscribes to every projectile
	/// with a matching shot ID, so one completion per matching projectile triggers ProcessRequest.
	/// </summary>
	public static void NetworkMessage_DamageEntity(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		int a_DealingPlayer = decodeAttrib<int> (ref a_MessageBody);
		int a_RecievingPlayer = decodeAttrib<int> (ref a_MessageBody);
		string a_RecierveID = decodeAttrib<string> (ref a_MessageBody);
		float a_Damage = decodeAttrib<float> (ref a_MessageBody);
		int a_Frame = decodeAttrib<int> (ref a_MessageBody);
		DamageRequest request = new DamageRequest (a_DealingPlayer, a_RecievingPlayer, a_RecierveID, a_Damage, a_Frame);
		if (GameManager.Instance.m_TowerReferences.ContainsKey (a_RecievingPlayer) && GameManager.Instance.m_TowerReferences [a_RecievingPlayer].ContainsKey (a_RecierveID)) {
			request.ProcessRequest ();
		} else {
			bool a_Queued = false;
			for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++) {
				if (GameManager.Instance.m_Projectiles [i].m_ShotID == a_RecierveID) {
					GameManager.Instance.m_Projectiles [i].OnProjectileCompleted += request.ProcessRequest;
					a_Queued = true;
				}
			}
			if (!a_Queued) {
				m_PendingDamage.Add (request);
			}
		}
	}

	/// <summary>
	/// Applies the heal immediately, with no frame scheduling or queuing. An unknown player or
	/// tower ignores the message.
	/// </summary>
	public static void NetworkMessage_HealEntity(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		int a_RecievingPlayer = decodeAttrib<int> (ref a_MessageBody);	
		string a_RecierveID = decodeAttrib<string> (ref a_MessageBody);
		float a_Damage = decodeAttrib<float> (ref a_MessageBody);
		if (GameManager.Instance.m_TowerReferences.ContainsKey (a_RecievingPlayer) 
			&& GameManager.Instance.m_TowerReferences [a_RecievingPlayer].ContainsKey (a_RecierveID)) {
			GameManager.Instance.m_TowerReferences [a_RecievingPlayer] [a_RecierveID].m_HitPoints.ApplyHeal (a_Damage);
		}
	}



	public static void NetworkMessage_TogglePlayerSlot(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		Debug.LogError("Network Message - Not Implemented");
	}

	public static void NetworkMessage_MatchmakeGame(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		Debug.LogError("Network Message - Not Implemented");
	}

	/// <summary>
	/// A NewTurn reads two more integers, the turn and the round, logs them and advances the game
	/// turn. TurnEnded only logs. Other states read nothing further.
	/// </summary>
	public static void NetworkMessage_ChangeTurn(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		TurnChangeStates changeState = decodeAttrib<TurnChangeStates> (ref a_MessageBody);
		switch (changeState) {
			case TurnChangeStates.NewTurn:
				int nextTurn = decodeAttrib<int>(ref a_MessageBody);
				int currentRound = decodeAttrib<int> (ref a_MessageBody);
				Debug.Log ("Current Turn " + nextTurn + " Round: " + currentRound);
				GameManager.Instance.NextTurn ();
				break;
			case TurnChangeStates.TurnEnded:
				Debug.Log ("Turn Ended");
				break;
		}
	}

	public static void NetworkMessage_ForceCreateTower(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		TowerType a_TowerType = decodeAttrib<TowerType> (ref a_MessageBody);
		string a_TowerID = decodeAttrib<string> (ref a_MessageBody);
		string a_LinkedID = decodeAttrib<string> (ref a_MessageBody);
		Vector3 a_Position = decodeAttrib<Vector3>(ref a_MessageBody);
		float a_Rotation = decodeAttrib<float> (ref a_MessageBody);
		bool a_IsGlobal = decodeAttrib<bool> (ref a_MessageBody);

		string additaionalInfo = string.Empty;

		// The additional-info field is optional. It is decoded only when text remains, otherwise
		// an empty string is passed on.
		if(a_MessageBody.Length > 0) {
			additaionalInfo = decodeAttrib<string> (ref a_MessageBody);
		}

		GameManager.Instance.ForceCreateTower (a_TowerType, a_TowerID, a_LinkedID, a_Position, a_Rotation, a_IsGlobal, additaionalInfo);
	}
	/// <summary>
	/// Reads a show-screen flag, a winner number and a username, then the optional
	/// COMMANDER_STATISTICS block. The statistics reach the end screen only when that block is
	/// present.
	/// </summary>
	public static void NetworkMessage_EndGame(string a_MessageBody, NetworkManager a_NetworkManager) {
		bool showScreen = decodeAttrib<bool> (ref a_MessageBody);
		int winner = decodeAttrib<int> (ref a_MessageBody);
		string winernUsername = decodeAttrib<string>(ref a_MessageBody);

		Player lostPlayer = GameManager.Instance.GetPlayerControllerByID(winernUsername).Player;



		Debug.LogError ("SHOW SCREEN " + showScreen);

		//Commander Stats
		string m_CommanderMessage = string.Empty;

		// Field order inside the block is experience, losses, wins, towers built, towers
		// destroyed, units killed, towers lost, time played (a long), accuracy (a float) and cows
		// killed.
		if((m_CommanderMessage = NetworkManager.extractMsg(ref a_MessageBody, NetworkCodes.COMMANDER_STATISTICS)).Length > 0) {
			int exp = decodeAttrib<int>(ref m_CommanderMessage);
			int losses = decodeAttrib<int>(ref m_CommanderMessage);
			int wins = decodeAttrib<int>(ref m_CommanderMessage);
			int towersBuilt = decodeAttrib<int>(ref m_CommanderMessage);
			int towersDestroyed = decodeAttrib<int>(ref m_CommanderMessage);
			int unitsKilled = decodeAttrib<int>(ref m_CommanderMessage);
			int towersLost = decodeAttrib<int>(ref m_CommanderMessage);
			long m_TimePlayed = decodeAttrib<long>(ref m_CommanderMessage);
			float accuracy = decodeAttrib<float>(ref m_CommanderMessage);
			int cowsKilled = decodeAttrib<int>(ref m_CommanderMessage);

			// Gained experience is the new total minus the commander's current experience, so 1500
			// against a stored 1200 gives 300.
			int expGained = exp - lostPlayer.m_Commander.Experience;

			CommanderProgressStats m_Stats = new CommanderProgressStats ();
			m_Stats.m_Winner = winner == lostPlayer.m_PlayerID;
			m_Stats.m_Exp = exp;
			m_Stats.m_Wins = wins;
			m_Stats.m_Losses = losses;
			m_Stats.m_TowersBuilt = towersBuilt;
			m_Stats.m_TowersDestroyed = towersDestroyed;
			m_Stats.m_TowersLost = towersLost;
			m_Stats.m_UnitsKilled = unitsKilled;
			m_Stats.m_CowsKilled = cowsKilled;
			m_Stats.m_ExpGained = expGained;
			m_Stats.m_TimePlayed = m_TimePlayed;
			m_Stats.m_Accuracy = accuracy;

			(EndScreenGUI_MatchStats.Instance as EndScreenGUI_MatchStats).SetCommanderStats (m_Stats, winner, showScreen);

		}
	}

	public static void NetworkMessage_ShotAction(string a_MessageBody, NetworkManager a_NetworkManager) {
		string a_ShotID = decodeAttrib<string>(ref a_MessageBody);
		bool a_DirectHit = decodeAttrib<bool> (ref a_MessageBody);
		bool a_IgnorePosition = decodeAttrib<bool> (ref a_MessageBody);
		long a_DeathTime = decodeAttrib<int>(ref a_MessageBody);
		bool a_Found = false;
		// Ends only the first projectile with the matching shot ID.
		for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++) {
			if (GameManager.Instance.m_Projectiles [i].m_ShotID == a_ShotID) {
				GameManager.Instance.m_Projectiles [i].EndProjectile (a_DirectHit, a_IgnorePosition);
				a_Found = true;
				break;
			}
		}

		// When no projectile is live, the result is kept in m_ShotActionList so
		// ShotActionUpdate.ProcessRequest can apply it later.
		if (!a_Found) {
			m_ShotActionList.Add (new ShotActionUpdate (a_ShotID, a_DirectHit, a_DeathTime, a_IgnorePosition));
		}
	}

	public static void NetworkMessage_DamageRock(string a_MessageBody, NetworkManager a_NetworkManager)	{
		Vector3 m_Position = decodeAttrib<Vector3> (ref a_MessageBody);
		float a_DamagePoints = decodeAttrib<float> (ref a_MessageBody);
	

		// Every non-null rock whose HeightlessDistance to the received position is at most 1 takes
		// the hit, so two rocks within that range both get damaged. The attacker is passed as -1.
		for (int i = 0; i < GameManager.Instance.m_RockList.Count; i++) {
			if (GameManager.Instance.m_RockList [i] != null &&
				GameManager.Instance.m_RockList [i].gameObject != null &&
				GameManager.Instance.m_RockList [i].transform.position.HeightlessDistance (m_Position) <= 1) {

				GameManager.Instance.m_RockList [i].GetComponent<TowerNode_Building> ().TakeHit (-1, a_DamagePoints, DamageType.EXPLOSIVE);
			}
		}

	}

	/// <summary>
	/// The third field becomes the unit ID of the SpawnRequest. The request is subscribed to every
	/// projectile whose shot ID matches the tower ID.
	/// </summary>
	public static void NetworkMessage_SpawnUnit(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		Debug.LogError ("Spawn Request");
		int a_PlayerID = decodeAttrib<int>(ref a_MessageBody);
		string a_TowerID = decodeAttrib<string> (ref a_MessageBody);
		string a_ProjectileID = decodeAttrib<string>(ref a_MessageBody);
		int a_Frame = decodeAttrib<int> (ref a_MessageBody);

		SpawnRequest request = new SpawnRequest (a_PlayerID, a_TowerID, a_ProjectileID, a_Frame);

		if (GameManager.Instance.m_TowerReferences.ContainsKey(a_PlayerID) && GameManager.Instance.m_TowerReferences[a_PlayerID].ContainsKey(a_TowerID)) {
			request.ProcessRequest ();
		} else {
			bool a_Queued = false;
			for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++) {
				if (GameManager.Instance.m_Projectiles [i].m_ShotID == a_TowerID) {
					GameManager.Instance.m_Projectiles [i].OnProjectileCompleted += request.ProcessRequest;
					a_Queued = true;
				}
			}
			if (!a_Queued) {
				m_PenidngSpawnRequest.Add (request);
			}
		}

	}


	public static void NetworkMessage_RemoteLightningStrike(string a_MessageBody, NetworkManager a_NetworkManager) {
		int a_PlayerID = decodeAttrib<int>(ref a_MessageBody);
		string a_TowerID = decodeAttrib<string>(ref a_MessageBody);

		Vector3 a_LightningStrike = decodeAttrib<Vector3>(ref a_MessageBody);

		string a_CMFireShotMessage = decodeAttrib<string>(ref a_MessageBody);

		// Any failure, such as a missing player or tower key, or a buff node that is not a
		// LightningBuffNode, is caught and ignored, leaving no effect.
		try {
			(GameManager.Instance.m_TowerReferences[a_PlayerID][a_TowerID].m_TowerNodeFlinger.AttachedBuffNode as LightningBuffNode).RemoteLightningStrike(a_LightningStrike, a_CMFireShotMessage);
		} catch(System.Exception) {

		}
	}


	/// <summary>
	/// Both log calls use Debug.LogError. When deferred, the request is subscribed to every
	/// projectile whose shot ID matches the tower ID.
	/// </summary>
	public static void NetworkMessage_DestroyTower(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		string a_ShootTowerID = decodeAttrib<string> (ref a_MessageBody);
		int a_OwnerID = decodeAttrib<int> (ref a_MessageBody);
		int a_Frame = decodeAttrib<int> (ref a_MessageBody);
		Debug.LogError ("Destroy Message Recieved");
		Debug.LogError ("Object with Owner ID of [" + a_OwnerID + "] and Tower ID of [" + a_ShootTowerID + "]");
		DestroyTowerRequest request = new DestroyTowerRequest (a_ShootTowerID, a_OwnerID, a_Frame);
		if (GameManager.Instance.m_TowerReferences.ContainsKey(a_OwnerID) && GameManager.Instance.m_TowerReferences[a_OwnerID].ContainsKey(a_ShootTowerID)) {
			request.ProcessRequest ();
		} else {
			bool a_Queued = false;
			for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++) {
				if (GameManager.Instance.m_Projectiles [i].m_ShotID == a_ShootTowerID) {
					GameManager.Instance.m_Projectiles [i].OnProjectileCompleted += request.ProcessRequest;
					a_Queued = true;
				}
			}
			if (!a_Queued) {
				m_DestroyPendingRequest.Add (request);
			}
		}
	}

	/// <summary>
	/// When deferred, the request subscribes only to the first projectile whose shot ID matches the
	/// target tower ID.
	/// </summary>
	public static void NetworkMessage_AntiAirShot(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		int a_PlayerID = decodeAttrib<int>(ref a_MessageBody);
		string a_TargetID = decodeAttrib<string> (ref a_MessageBody);
		string a_ProjectileID = decodeAttrib<string>(ref a_MessageBody);
		int a_Frame = decodeAttrib<int> (ref a_MessageBody);

		AntiAirShotRequest request = new AntiAirShotRequest (a_PlayerID, a_TargetID, a_ProjectileID, a_Frame);
		if (GameManager.Instance.m_TowerReferences.ContainsKey(a_PlayerID) && GameManager.Instance.m_TowerReferences[a_PlayerID].ContainsKey(a_TargetID)) {
			request.ProcessRequest ();
		} else {
			bool a_Queued = false;
			for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++) {
				if (GameManager.Instance.m_Projectiles [i].m_ShotID == a_TargetID) {
					GameManager.Instance.m_Projectiles [i].OnProjectileCompleted += request.ProcessRequest;
					a_Queued = true;
					break;
				}
			}
			if (!a_Queued) {
				m_PendingAntiAirRequest.Add (request);
			}
		}
	}

	public static void ProcessShotAction(string a_TrackedID) {

	}

	/// <summary>
	/// Builds and processes a UnitSyncRequest at once, with no tower lookup and no queuing.
	/// </summary>
	public static void NetworkMessage_UnitSync(string a_MessageBody, NetworkManager a_NetworkManager)	{
		string a_TowerID = decodeAttrib<string> (ref a_MessageBody);
		int a_PlayerID = decodeAttrib<int>(ref a_MessageBody);
		string a_PathString = decodeAttrib<string> (ref a_MessageBody);
		Vector3 a_Position = decodeAttrib<Vector3>(ref a_MessageBody);
		int a_Frame = decodeAttrib<int> (ref a_MessageBody);
		UnitSyncRequest requets = new UnitSyncRequest (a_TowerID, a_PlayerID, a_PathString, a_Position, a_Frame);
		requets.ProcessRequest ();
	}

	/// <summary>
	/// A null or empty seed string leaves the cows untouched.
	/// </summary>
	public static void NetworkMessage_SyncCows(string a_MessageBody, NetworkManager a_NetworkManager)	{
		string a_NewRand = decodeAttrib<string> (ref a_MessageBody);
	
		if(!string.IsNullOrEmpty(a_NewRand))	{
			GameManager.Instance.SyncCows(a_NewRand);
		}
	}

}
