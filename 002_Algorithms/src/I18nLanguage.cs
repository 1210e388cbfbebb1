/*
 * Identifies a language by its language and locale strings and compares by value: Equals, == and
 * GetHashCode all use both strings, so two separately built objects for the same pair are equal
 * and hash alike. It converts to and from a dictionary with language and locale entries, reading
 * them through I18nManager.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class I18nLanguage
{
	public string m_Language;			//Language Name
	public string m_Locale;				//Country Name
	
	public I18nLanguage (string a_Language, string a_Locale)
	{
		m_Language = a_Language;
		m_Locale = a_Locale;
	}

	public I18nLanguage (Dictionary <string, object> a_JSONDict)
	{
		m_Language = I18nManager.GetValueFromDict<string> (a_JSONDict, "language", null, true);
		m_Locale = I18nManager.GetValueFromDict<string> (a_JSONDict, "locale", null, true);
	}
	
	public override int GetHashCode ()
	{
		//Make it unique....
		int hash = 17;
		// Both strings must be non-null, since GetHashCode is called on each; the multiply-and-add
		// mixes them in order, and int overflow wraps in the default unchecked context.
		hash = hash*23 + m_Language.GetHashCode ();
		hash = hash*23 + m_Locale.GetHashCode ();
		return hash;
	}
	
	public override bool Equals (object o)
	{
		if (o == null)
		{
			return false; //they are not the same
		}
		//try to cast it....
		I18nLanguage other = o as I18nLanguage;
		if(other == null)
		{
			return false;
		}
		
		//....otherwise, we assume they are the same if the two member variables are the same....
		return ((m_Language == other.m_Language) && (m_Locale == other.m_Locale));
	}
	
	public override string ToString ()
	{
		return m_Language + " (" + m_Locale + ")";
	}

	public bool IsEmptyLanguage
	{
		get
		{
			return (string.IsNullOrEmpty (m_Language) && string.IsNullOrEmpty (m_Locale));
		}
	}

	public Dictionary<string,object> ToJSON ()
	{
		Dictionary <string, object> jsonDict = new Dictionary<string,object> ();
		jsonDict ["language"] = m_Language;
		jsonDict ["locale"] = m_Locale;
		return jsonDict;
	}

	public static bool operator == (I18nLanguage a, I18nLanguage b)
	{
		if (object.ReferenceEquals (a, b)) {
			return true;
		}
		// Casting to object makes these null checks plain reference tests instead of calling this
		// operator again.
		if (((object)a == null) || ((object)b == null)) {
			return false;
		}
		return (a.m_Language == b.m_Language) && (a.m_Locale == b.m_Locale);
	}

	public static bool operator != (I18nLanguage a, I18nLanguage b)
	{
		return !(a == b);
	}
}
