// The servers' stand-in as a program: stands in for the game's routing, account and game servers (LocalGameServer) and
// its web host (LocalWebServer: the NetworkVersion file and the asset bundles), all on this machine.
using System;
using System.Threading;

/// <summary>
/// `dotnet run --project stubs/GameServer` listens on the game's routing, account and game-server ports and serves HTTP
/// on GAME_SERVER_HTTP_PORT (default 80, the port of the game's URLs) from GAME_SERVER_FILES (default: the folder of the
/// program, where the build puts its asset bundles under files/). Runs until stopped (Ctrl+C).
/// </summary>
public static class GameServerProgram
{
	const string HTTP_PORT_VARIABLE = "GAME_SERVER_HTTP_PORT";
	const string FILES_VARIABLE = "GAME_SERVER_FILES";

	/// <summary>Starts the servers and waits.</summary>
	public static void Main()
	{
		string l_Port = Environment.GetEnvironmentVariable(HTTP_PORT_VARIABLE);
		string l_Folder = Environment.GetEnvironmentVariable(FILES_VARIABLE);
		int l_HttpPort = string.IsNullOrEmpty(l_Port) ? 80 : int.Parse(l_Port);
		LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE);
		new LocalWebServer(l_HttpPort, string.IsNullOrEmpty(l_Folder) ? AppContext.BaseDirectory : l_Folder);
		Console.WriteLine("Routing server on port " + NetworkInstance.SERVER_PORT_TO_USE + ", account server on 11113, game server on " + l_Server.GamePort + " (handed to clients as " + LocalGameServer.HOST + "), HTTP on " + l_HttpPort + ". Ctrl+C stops.");
		Thread.Sleep(Timeout.Infinite);
	}
}
