#if UNITY_ANDROID && DEVICE_BUILD
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class GooglePlayUser : IConsoleUser
{
    #region --- USERS ---

    public string UserUniqueID
    {
        get
        {
            return Social.localUser.id;
        }
    }

    public string UserDisplayName
    {
        get
        {
            return Social.localUser.userName;
        }
    }

    public void GetUserIconAsync(ConsoleUserManager.UserIconSize a_IconSize, System.Action<bool, Texture2D> a_Callback)
    {
        MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(GetUserIconAsync_Coroutine(a_IconSize, a_Callback));
    }

    IEnumerator GetUserIconAsync_Coroutine(ConsoleUserManager.UserIconSize a_IconSize, System.Action<bool, Texture2D> a_Callback)
    {
        if (a_Callback != null)
        {
            int _TotalAttempts = 10;
            for (int i = 0; i < _TotalAttempts; ++i)
            {
                if (Social.localUser.image == null)
                {
                    yield return new WaitForSeconds(1);
                }
                else
                {
                    a_Callback(true, Social.localUser.image);
                    yield break;
                }
            }

            a_Callback(false, null);
        }
    }

    #endregion
}
#endif
