/*
 * Static handlers that decode server message bodies and drive login and matchmaking. Each handler
 * reads fields from the body in a fixed order with decodeAttrib, passing it by ref so every call
 * takes the next field. A matchmaking result or a join-room message connects to a game server with
 * OnceOffConnectedCallback, which logs in as Game_Server. NetworkMessage_GSLogin then uses the
 * shared m_RoomID and m_UserID to join the stored room, or creates a random game when no room is
 * stored.
 */
using UnityEngine;

public class TranslationRouting : TranslationBase
{
	private static string m_RoomID = string.Empty;
	private static string m_UserID = string.Empty;
	public static event System.Action<JoinRequestResponses> OnNetworkMessage_FailedJoin;


	public static void NetworkMessage_Login(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		// Fields must be decoded in the order the sender wrote them; a missed read shifts every
		// later field.
		LoginStates login = decodeAttrib<LoginStates> (ref a_MessageBody);
		if (login == LoginStates.SUCCESSFUL) {
			string a_Username = decodeAttrib<string> (ref a_MessageBody);
			string a_UsernameFull = decodeAttrib<string> (ref a_MessageBody);
			NetworkManager.m_UserNameFull = a_UsernameFull;
			NetworkManager.m_Instance.m_LoggedIn = true;
		} 
		// The menu is updated whether or not the login succeeded.
		if(MultiplayerMenuManager.Instance != null) {
			MultiplayerMenuManager.Instance.SetUsername(NetworkManager.UserDisplayName);
			MultiplayerMenuManager.Instance.OnLoggedIn();
		}
	}

	public static void NetworkMessage_GSLogin(string a_MessageBody, NetworkManager a_NetworkManager)
	{
		LoginStates login = decodeAttrib<LoginStates> (ref a_MessageBody);
		if (login == LoginStates.SUCCESSFUL) {
			// A room ID is set by a FOUND_ROOM result or NetworkMessage_JoinRoomNow; an empty one
			// (a NO_ROOMS result) leads to a new random game instead.
			if(m_RoomID != string.Empty)  {
				NetworkManager.JoinGame(m_RoomID, m_UserID);
			} else {
				NetworkManager.CreateRandomGame(NetworkManager.m_StartTurnBasedGame);
			}
		} 
	}


	public static void NetworkMessage_MatchMakeGame(string a_MessageBody, NetworkManager a_NetworkManager) {
		// Results that arrive while not looking for games are ignored and leave the stored room
		// untouched.
		if(a_NetworkManager.m_LookingForGames) {
			// Cleared first so that a room from an earlier result cannot be joined after a
			// NO_ROOMS or REGION_UNAVAILABLE result.
			m_RoomID = string.Empty;
			m_UserID = string.Empty;

			MatchMakeStates state = decodeAttrib<MatchMakeStates>(ref a_MessageBody);
			Debug.LogError(state);
			switch(state) {
			case MatchMakeStates.FOUND_ROOM:
				// The server ID is read even though it goes unused, because the room ID comes
				// after it in the body.
				string serverID = decodeAttrib<string>(ref a_MessageBody);
				m_RoomID = decodeAttrib<string>(ref a_MessageBody);
				string ipAddress = decodeAttrib<string>(ref a_MessageBody);
				int a_Port = decodeAttrib<int>(ref a_MessageBody);
				ServerProtocolType a_ProtoType = decodeAttrib<ServerProtocolType>(ref a_MessageBody);

				NetworkInstance.Instance.ConnectToOnlineServer(a_ProtoType, a_Port, ipAddress, OnceOffConnectedCallback);
				break;
			case MatchMakeStates.NO_ROOMS:
				// A NO_ROOMS body carries only the address, port and protocol, so m_RoomID stays
				// empty.
				ipAddress = decodeAttrib<string>(ref a_MessageBody);
				a_Port = decodeAttrib<int>(ref a_MessageBody);
				a_ProtoType = decodeAttrib<ServerProtocolType>(ref a_MessageBody);
				Debug.LogError(ipAddress + " " + a_Port + " " + a_ProtoType);
				NetworkInstance.Instance.ConnectToOnlineServer(a_ProtoType, a_Port, ipAddress, OnceOffConnectedCallback);
				break;
			case MatchMakeStates.REGION_UNAVAILABLE:
				string a_FailedRegion = decodeAttrib<string>(ref a_MessageBody);
				NotificationWindow.m_Instance.SetupMessage("Matchmaking Failed", "No " + a_FailedRegion + " servers available, please try again later",
					NotificationWindow.MessageOptions.Single_Choice);
				if(MultiplayerMenuManager.Instance != null) {
					MultiplayerMenuManager.Instance.OnRegionUnavailable();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Runs once the connection to the game server is made and logs in with the Game_Server role.
	/// </summary>
	static void OnceOffConnectedCallback() {
		NetworkManager.Login(ServerRole.Game_Server);
		Debug.Log("Once Off Connection Callback Triggered");
	}

	public static void NetworkMessage_JoinRoomNow(string a_MessageBody, NetworkManager a_NetworkManager) {
		string userID = decodeAttrib<string>(ref a_MessageBody);
		string roomID= decodeAttrib<string>(ref a_MessageBody);
		string ipAddress = decodeAttrib<string>(ref a_MessageBody);
		int a_Port = decodeAttrib<int>(ref a_MessageBody);
		ServerProtocolType a_ProtocolType = decodeAttrib<ServerProtocolType>(ref a_MessageBody);

		string a_RegionCode = decodeAttrib<string>(ref a_MessageBody);
		string a_ServerID = decodeAttrib<string>(ref a_MessageBody);
		// Kept until NetworkMessage_GSLogin runs after the connection and login, which passes both
		// to JoinGame.
		m_RoomID = roomID;
		m_UserID = userID;

		LobbyManager.m_ActiveRegionCode = a_RegionCode;
		LobbyManager.m_ActiveServerID = a_ServerID;
		LobbyManager.m_ActiveRoomID = roomID;
		Debug.LogError(string.Format("ServerID + Room ID = [{0}],[{1}]", a_ServerID, roomID));


		NetworkInstance.Instance.ConnectToOnlineServer(a_ProtocolType, a_Port, ipAddress, OnceOffConnectedCallback);
	}

	public static void NetworkMessage_FailedJoin(string a_MessageBody, NetworkManager a_NetworkManager) {
		JoinRequestResponses response = decodeAttrib<JoinRequestResponses> (ref a_MessageBody);
		Debug.LogError("Failed Flags " + response);
		// The null check avoids invoking an event that has no subscribers.
		if(OnNetworkMessage_FailedJoin != null) {
			OnNetworkMessage_FailedJoin(response);
		}
	}
}
