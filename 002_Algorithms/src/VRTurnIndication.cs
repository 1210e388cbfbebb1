/// <summary>
/// How a VR player is told that the turn changed.
/// </summary>
public enum VRTurnIndication
{
	All
}
