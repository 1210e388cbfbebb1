/*
 * Serializable description of one session attribute: its name, its type and its maximum size.
 */
using System;

[Serializable]
public class PS4SessionAttribute
{
	public string m_AttributeName;

	public PS4SessionAttributeType m_AttributeType;

	public PS4SessionAttributeMaxSize m_MaxSizeBytes;
}
