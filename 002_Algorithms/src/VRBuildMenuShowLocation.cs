/// <summary>
/// Where the VR build menu is shown. The code names no member; set in the inspector.
/// </summary>
public enum VRBuildMenuShowLocation
{
}
