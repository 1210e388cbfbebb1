/// <summary>
/// Account-permission backend of the permissions manager.
/// </summary>
public interface IPermissionsModule : IModularModuleBase
{
	/// <summary>
	/// True when the module takes the request; it then answers later through the request's
	/// FireCallback.
	/// </summary>
	bool CheckForPermission(PermissionsManager.PermissionCheckData a_PermissionCheckData);
}
