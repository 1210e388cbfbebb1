/// <summary>
/// A player's platform as flag bits; HelperFunctions.ConsoleGrouping values are sums of these.
/// </summary>
[System.Flags]
public enum ConsoleType
{
	UNKNOWN = 0,
	MAC = 1,
	WINDOWS = 2,
	IPHONE = 4,
	ANDROID = 8,
	XBOX = 16,
	PLAYSTATION = 32,
	PLAYSTATION_VR = 64,
	SERVER = 128,
	LINUX = 256,
	WII = 512,
	WINDOWS_10 = 1024,
	STEAM_VR = 2048,
	ALL = -1,
}
