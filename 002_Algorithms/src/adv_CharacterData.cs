using UnityEngine;

/// <summary>
/// Serializable so Unity can store it in inspector fields and assets.
/// </summary>
[System.Serializable]
public class adv_CharacterData 
{
	/// <summary>
	/// Matches the key used in the dialogue manager's speak counts.
	/// </summary>
	public string m_CharacterID;
	public string m_CharacterNameTag;
	/// <summary>
	/// Passed to the character manager to look up a portrait.
	/// </summary>
	public string m_CharacterTexture;
	public bool m_IsGoodGuy;
	
	/// <summary>
	/// Initialises a new instance of the <see cref="adv_CharacterData"/> class.
	/// </summary>
	/// <param name='a_ID'>The character ID</param>
	/// <param name='a_CharNameTag'>The character name tag</param>
	/// <param name='a_MaterialName'>The name of the material to use for the background</param>
	public adv_CharacterData(string a_ID, string a_CharNameTag, string a_MaterialName, bool a_IsGoodGuy)
	{
		m_CharacterID = a_ID;
		m_CharacterNameTag = a_CharNameTag;
		m_CharacterTexture = a_MaterialName;
		m_IsGoodGuy = a_IsGoodGuy;
	}
	
	public string
	CharacterNameTranslated
	{
		get
		{
			// Looked up on every read, so the name follows the current language.
			I18nTag l_Tag = I18nManager.GetI18nTag(m_CharacterNameTag);
			return I18nManager.GetTranslatedString(l_Tag);
		}
	}
	
	public Texture
	GetPortrait()
	{
		return adv_CharacterManager.m_CharManager.GetPortrait(m_CharacterTexture);	
	}
	////////////////////////////////////////////////////
	///				SERIALIZATION FUNCTIONS			 ///
	////////////////////////////////////////////////////
	
	public string ToXML()
	{
		string l_XML = string.Empty;
		
		// Values are escaped so markup characters in them keep the XML well formed.
		l_XML += "\t<CharData>\n";
		
		l_XML += "\t\t<id>" + System.Security.SecurityElement.Escape(m_CharacterID) + "</id>\n";
		l_XML += "\t\t<nametag>" + System.Security.SecurityElement.Escape(m_CharacterNameTag) + "</nametag>\n";
		l_XML += "\t\t<material>" + System.Security.SecurityElement.Escape(m_CharacterTexture) + "</material>\n";
		// bool.ToString writes "True" or "False".
		l_XML += "\t\t<goodGuy>" + m_IsGoodGuy.ToString() + "</goodGuy>\n";
		
		l_XML += "\t</CharData>\n";
		
		return l_XML;
	}
}
