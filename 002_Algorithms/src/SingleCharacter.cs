/*
 * Plain data record for one character row read from the CSV.
 */
using JsonFx.Json;

public class SingleCharacter
{
	public string m_CharacterID;

	public string m_Name;

	public string m_SpriteName;
}
