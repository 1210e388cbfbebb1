/*
 * Answers every permission check with true one frame later, running the delay as a coroutine on
 * the PermissionsManager found on the same GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DefaultPermissionsModule : IModularModuleBase, IPermissionsModule
{
    private PermissionsManager m_PermissionsManager;

    #region --- INITIALISATION ---

    public void Initialise(MonoBehaviour a_PermissionsManagerMB)
    {
        // Must run before CheckForPermission, which starts its coroutine on this component.
        m_PermissionsManager = a_PermissionsManagerMB.GetComponent<PermissionsManager>();
    }

    public void Shutdown()
    {
    }

    #endregion


    #region --- PERMISSIONS ---

    public bool CheckForPermission(PermissionsManager.PermissionCheckData a_PermissionCheckData)
    {
        m_PermissionsManager.StartCoroutine(FireCallbackDelayed(a_PermissionCheckData));
        // True tells PermissionsManager this module handled the request, which ends its module
        // loop.
        return true;
    }

    private IEnumerator FireCallbackDelayed(PermissionsManager.PermissionCheckData a_PermissionCheckData)
    {
        // OMG HACK -->> Needed to fix a race condition were the permission is checked before its updated by the xbox callback on Awake()'s.
        yield return null;

        bool _PermissionResult = true;
        Debug.Log("Checking for permission type [ " + a_PermissionCheckData.m_PermissionType.ToString() + " ] with value of [ " + _PermissionResult.ToString() + " ]");
        // False keeps the grant out of the manager's static cache, so every later check of this
        // type reaches this module again.
        a_PermissionCheckData.FireCallback(_PermissionResult, false);
    }

    #endregion
}
