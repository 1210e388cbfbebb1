// Stand-in for the Google Play Games plug-in's multiplayer namespace: the game names the namespace (a using) and no type
// in it; this listener interface, with no members, is what makes the namespace exist.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>Receives real-time multiplayer events (none are sent here).</summary>
	public interface RealTimeMultiplayerListener
	{
	}
}
