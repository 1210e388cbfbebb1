/// <summary>
/// How VR menu items are selected.
/// </summary>
public enum VRGUISelectionMethod
{
	Eyes
}
