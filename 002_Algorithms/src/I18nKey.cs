/*
 * Holds the display settings for one localized entry: key and tag names, character size and
 * spacing, line spacing, x and y offsets, letter case, prefix-centre-suffix order and the owning
 * language. An entry is built either from names and a language pair with neutral defaults, or from
 * a dictionary that uses the same key strings ToJSON writes, so an entry written out and read back
 * keeps its values. PopulateFromKey copies one entry's settings onto another.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class I18nKey 
{ 
	//-----------------------------SETTERS AND GETTERS-------------------------
	public string m_KeyName;								//<KeyName> 
	public string m_TagName; 								//<TextOrTTFName>
	public float m_CharacterSize;
	public float m_CharacterSpacing;
	public float m_LineSpacing;
	public float m_XOffset;
	public float m_YOffset;
	public TextCase m_TextCase;
	public PrefixSuffixOrder m_PrefixSuffixOrdering = PrefixSuffixOrder.PrefixCentreSuffix;
	public I18nLanguage m_Language;
	//-------------------------------END SETTERS AND GETTERS-------------------
	
	//-------------------------------INITIALIZER-------------------------------
	//Initializer
	public I18nKey(string keyName, string tagName, string language, string locale)
	{
		m_KeyName = keyName;
		m_TagName = tagName;
		m_CharacterSize = 1.0f;
		m_CharacterSpacing = 1.0f;
		m_LineSpacing = 1.0f;
		m_XOffset = 0.0f;
		m_YOffset = 0.0f;
		m_TextCase = TextCase.None;
		m_PrefixSuffixOrdering = PrefixSuffixOrder.PrefixCentreSuffix;
		m_Language = new I18nLanguage (language, locale);
	}

	public I18nKey (Dictionary <string, object> jsonDict, I18nLanguage language)
	{
		// The language object is stored by reference, not copied, so every key given the same
		// object shares it.
		m_Language = language;

		// A null dictionary, a missing entry or an unparseable value leaves the field at its C#
		// default: null names, 0 for size, spacing and offsets rather than the 1.0 the other
		// constructor sets, the zero value of TextCase, and PrefixCentreSuffix from the field
		// initializer.
		if(jsonDict != null)
		{
			float floatVar = 0f;

			if(jsonDict.ContainsKey("keyName"))
			{
				m_KeyName = jsonDict["keyName"].ToString ();
			}

			if(jsonDict.ContainsKey("tagName"))
			{
				m_TagName = jsonDict["tagName"].ToString ();
			}

			// Parsing goes through ToString, so both a boxed float, as ToJSON writes, and a
			// numeric string are accepted; for example, 1.5f becomes "1.5" and parses back to 1.5.
			if(jsonDict.ContainsKey("characterSize") && float.TryParse(jsonDict["characterSize"].ToString (), out floatVar))
			{
				m_CharacterSize = floatVar;
			}

			if(jsonDict.ContainsKey("characterSpacing") && float.TryParse(jsonDict["characterSpacing"].ToString (), out floatVar))
			{
				m_CharacterSpacing = floatVar;
			}

			if(jsonDict.ContainsKey("lineSpacing") && float.TryParse(jsonDict["lineSpacing"].ToString (), out floatVar))
			{
				m_LineSpacing = floatVar;
			}

			if(jsonDict.ContainsKey("xOffset") && float.TryParse(jsonDict["xOffset"].ToString (), out floatVar))
			{
				m_XOffset = floatVar;
			}

			if(jsonDict.ContainsKey("yOffset") && float.TryParse(jsonDict["yOffset"].ToString (), out floatVar))
			{
				m_YOffset = floatVar;
			}

			//Case
			if(jsonDict.ContainsKey("textCaseInt"))
			{
				int an_Int = 0;
				// Any integer that parses is cast to TextCase as it stands, whether or not the
				// enum names that value.
				if(int.TryParse(jsonDict["textCaseInt"].ToString (), out an_Int))
				{
					m_TextCase = (TextCase)an_Int;
				}
			}

			if(jsonDict.ContainsKey("prefixSuffixOrderInt"))
			{
				int an_Int = 0;
				if(int.TryParse(jsonDict["prefixSuffixOrderInt"].ToString (), out an_Int))
				{
					m_PrefixSuffixOrdering = (PrefixSuffixOrder)an_Int;
				}
			}
		}
	}
	//-------------------------------END INITIALIZER---------------------------
	
	//-------------------------------ALL OTHER METHODS-------------------------
	public void PopulateFromKey (I18nKey a_Other)
	{
		// Every field except m_KeyName is copied, so the receiving entry keeps its own key name
		// while taking the other's look and language, and the language object becomes shared
		// between the two.
		m_TagName = a_Other.m_TagName;
		m_CharacterSize = a_Other.m_CharacterSize;
		m_CharacterSpacing = a_Other.m_CharacterSpacing;
		m_LineSpacing = a_Other.m_LineSpacing;
		m_XOffset = a_Other.m_XOffset;
		m_YOffset = a_Other.m_YOffset;
		m_TextCase = a_Other.m_TextCase;
		m_PrefixSuffixOrdering = a_Other.m_PrefixSuffixOrdering;
		m_Language = a_Other.m_Language;
	}

	public override string ToString ()
	{
		return "[" + m_KeyName + " = {" + m_TagName + ", " + m_CharacterSize + ", " + m_CharacterSpacing + ", " + m_LineSpacing + ", " + m_XOffset + ", " + m_YOffset + ", " + m_TextCase + "}]";
	}

	public Dictionary <string, object> ToJSON ()
	{
		Dictionary <string, object> jsonDict = new Dictionary <string,object>();
		jsonDict ["keyName"] = m_KeyName;
		jsonDict ["tagName"] = m_TagName;
		jsonDict ["characterSize"] = m_CharacterSize;
		jsonDict ["characterSpacing"] = m_CharacterSpacing;
		jsonDict ["lineSpacing"] = m_LineSpacing;
		jsonDict ["xOffset"] = m_XOffset;
		jsonDict ["yOffset"] = m_YOffset;
		jsonDict ["textCaseInt"] = (int) m_TextCase;
		jsonDict ["prefixSuffixOrderInt"] = (int) m_PrefixSuffixOrdering;

		return jsonDict;
	}
	//-------------------------------END ALL OTHER METHODS---------------------
}
