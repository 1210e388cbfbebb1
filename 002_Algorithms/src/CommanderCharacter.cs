/// <summary>
/// Commander identity. The first four are 0..3 (cast from saved and received ints, cycled by index);
/// INVALID follows them.
/// </summary>
public enum CommanderCharacter
{
	HUMAN_KNIGHT = 0,
	HUMAN_PEON = 1,
	LIZARD_KNIGHT = 2,
	LIZARD_SHAMAN = 3,
	INVALID
}
