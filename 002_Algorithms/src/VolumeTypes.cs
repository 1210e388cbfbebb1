/// <summary>
/// Which volume setting a slider drives.
/// </summary>
public enum VolumeTypes
{
	MASTER,
	MUSIC,
	SOUND
}
