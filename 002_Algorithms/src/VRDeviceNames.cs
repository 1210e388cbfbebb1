/// <summary>
/// String constants naming VR device kinds, including None and Unknown.
/// </summary>
public class VRDeviceNames {
	public const string None = "None";
	public const string Unknown = "Unknown";
	public const string Oculus = "Oculus";
	public const string PlayStationVR = "PlayStationVR";
}
