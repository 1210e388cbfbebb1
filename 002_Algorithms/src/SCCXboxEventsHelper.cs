/*
 * Static helpers for tower and round events; each one only writes its count or win flag to the log
 * at error level.
 */
using UnityEngine;

public class SCCXboxEventsHelper : MonoBehaviour
{
    /// <summary>
    /// a_Count defaults to 1 for a single tower.
    /// </summary>
    public static void SendTowersDestroyed( IConsoleUser a_ConsoleUser, int a_TowerID, int a_Count = 1 )
    {
        Debug.LogError( "SENDING TOWERS DESTROYED COUNT OF [" + a_Count + "]." );
    }

    public static void SendTowersBuilt( IConsoleUser a_ConsoleUser, int a_TowerID, int a_Count = 1 )
    {
        Debug.LogError( "SENDING TOWERS BUILT COUNT OF [" + a_Count + "]." );
    }

    public static void SendRoundFinished( IConsoleUser a_ConsoleUser, bool a_DidWin )
    {
        Debug.LogError( "SENDING ROUND FINISHED WITH DIDWIN [" + a_DidWin + "]." );
    }
}
