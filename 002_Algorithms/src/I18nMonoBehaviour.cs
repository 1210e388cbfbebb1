using UnityEngine;
using System.Xml; //for XmlDocument

/// <summary>
/// A persistent singleton that keeps the chosen language across scene loads.
/// </summary>
public class I18nMonoBehaviour : MonoBehaviour
{
    public static I18nMonoBehaviour m_Instance;
	
	//-----------------------SETTERS AND GETTERS---------------------
	public I18nLanguage[] m_LanguagesNonEditor;
    [HideInInspector]
	public I18nAssetSwapperNGUI m_AssetSwapper;
	[HideInInspector]
	public I18nLanguage m_Language = new I18nLanguage ("English", "en_US");
	//-----------------------END SETTERS AND GETTERS-----------------

	//----------------METHODS IMPLEMENTED BY MONOBEHAVIOUR-----------
    void Awake()
    {
        // First we check if there are any other instances conflicting
        if (m_Instance == null || m_Instance == this) {
            // Make it static (So that it persists over scenes) and set the language we want
            DontDestroyOnLoad(gameObject);

			// A saved choice overrides the language set in the Inspector. With no saved choice,
			// the Inspector value becomes the static language.
			if(!I18nManager.HasLanguageSavedToPlayerPrefs)
			{
				I18nManager.StaticLanguage = m_Language;
			}
			else
			{
				m_Language = I18nManager.StaticLanguage;
			}

            m_Instance = this;
        } else {
            // We destroy this object because a Loction Manager already exists!
            Debug.LogError("I18nManager Instance Already exists on [" + m_Instance + "]. Destroying myself!", m_Instance);
            // Duplicates destroy themselves and return early so they never load keys.
            Destroy(gameObject);

			return;
        }

		//Load the keys and tags that correspond to our current Language & Locale
		I18nManager.LoadKeysAndTagsForLanguage(m_Language, true, true);
    }


	/// <summary>
	/// Runs after Awake has loaded the keys, so fonts and strings update against the loaded
	/// language.
	/// </summary>
	void Start ()
	{
		m_AssetSwapper._UpdateFontsToLanguage (m_Language);    
		I18nManager.ReloadStringsEvent ();
	}
}
