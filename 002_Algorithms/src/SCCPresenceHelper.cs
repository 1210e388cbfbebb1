/*
 * Registers five presence options with GamePresenceManager from a static constructor, each pairing
 * an SCCPresenceOption value, cast to an int ID, with a key and display text. The static
 * constructor runs before the class is first used, so UpdatePresence always sends IDs that have
 * already been registered.
 */
using UnityEngine;

public static class SCCPresenceHelper
{
    public enum SCCPresenceOption
    {
        MainMenu,
        InLobby,
        PlayingCampaign,
        PlayingLocal,
        PlayingOnline
    }

    static SCCPresenceHelper()
    {
        GamePresenceManager.PresenceOption[] presenceOptions = new GamePresenceManager.PresenceOption[]
        {
            new GamePresenceManager.PresenceOption( (int) SCCPresenceOption.MainMenu, "MainMenu", "At the Main Menu" ),
            new GamePresenceManager.PresenceOption( (int) SCCPresenceOption.InLobby, "InLobby", "In a game lobby" ),
            new GamePresenceManager.PresenceOption( (int) SCCPresenceOption.PlayingCampaign, "PlayingCampaign", "Playing single-player" ),
            new GamePresenceManager.PresenceOption( (int) SCCPresenceOption.PlayingLocal, "PlayingLocal", "Playing a local game" ),
            new GamePresenceManager.PresenceOption( (int) SCCPresenceOption.PlayingOnline, "PlayingOnline", "Playing an online game" )
        };

        MonoBehaviourSingletonPersistent<GamePresenceManager>.Instance.SetPresenceOptions( presenceOptions );
    }

    public static void UpdatePresence( SCCPresenceOption a_PresenceOption )
    {
        // The enum is cast to the same int IDs that were used at registration.
        MonoBehaviourSingletonPersistent<GamePresenceManager>.Instance.UpdatePresence( (int) a_PresenceOption );
    }
}
