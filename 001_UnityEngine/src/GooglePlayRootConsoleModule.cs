#if UNITY_ANDROID && DEVICE_BUILD
using UnityEngine;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class GooglePlayRootConsoleModule : IModularModuleBase, IRootConsoleModule
{
    #region --- UPDATE LOOP ---

    public void UpdateLoop()
    {
    }

    #endregion


    #region --- INITIALISATION ---

    public void Initialise(MonoBehaviour a_ModularManagerMB)
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    public void Shutdown()
    {
    }

    #endregion
}
#endif
