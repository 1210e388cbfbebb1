// 	I18n Base Text
// 	
// 	Description:
//		Base class for every i18n text that will be used
//
using UnityEngine;

/// <summary>
/// Subclasses hook in through the virtual methods; the getters return null or -1 when not
/// overridden.
/// </summary>
public class I18nBaseText : MonoBehaviour
{
	// Private member used for animation and text movement
	protected Vector3 m_OriginalPosition = new Vector3(0, 0, 0);

	// Used by external sources to get the currently selected language.
	protected I18nLanguage SelectedLanguage
	{
		get { return I18nManager.StaticLanguage; }
	}

	#region PUBLIC_FUNCTIONS
	// Resets the position to the current position.
	public void ResetOriginalPosition()
	{
		m_OriginalPosition = transform.localPosition;
	}
	#endregion

	#region UNITY_CALLBACKS

	// Called exactly once and is used as instatiation.
	void Awake()
	{
		// Only path for runtime applications where we need to initialize the instance and load the 
		// keys and tags for the language, and initialize and start animations.
		if (Application.isPlaying)
		{
			// Subscribe to the languge change callback. Any 
			// class deriving from I18nText MUST REIMPLEMENT 
			// the ReloadStringNewLanguage function.
			I18nManager.ReloadStrings += ReloadStringNewLanguage;

			// Stores the current position to move the item back
			ResetOriginalPosition();
		}
	}

	// Called exactly once when I18nItem object is destroyed.
	void OnDestroy()
	{
		// Unsubscribes even when Awake skipped the subscription outside play mode, which is
		// harmless for a delegate.
		I18nManager.ReloadStrings -= ReloadStringNewLanguage;
	}

	// Called right after returning back to the object if was disabled.
	void OnEnable()
	{
		// Keys are loaded before InitialiseI18nText so the subclass can read them, each time the
		// object is re-enabled.
		I18nManager.LoadKeysAndTagsForLanguage(SelectedLanguage, false, false);
		InitialiseI18nText();
	}

	// Called exactly once and is used to set things that need to be called after
	// awake and enable. This is mainly due to the load for keys and tags needed to
	// happen and this allows for the methods called within to guaranteed to run
	// after the keys have been loaded.
	void Start()
	{
		UpdateText();
	}
	#endregion

	#region VIRTUAL_BEHAVIOURS
	// Class initialisation code, meant to be called after Awake/OnEnable and before Start.
	protected virtual void InitialiseI18nText()
	{

	}

	// Virtual method so that children classes can implement 
	// their own re - asset loading when language is changed.
	protected virtual void ReloadStringNewLanguage()
	{
	}

	// General function to update a text, implemented by children classes
	// for each type of object.
	public virtual void UpdateText()
	{
	}

	// Used for changing the default position of a text.
	public virtual void UpdateTextPosition()
	{
	}

	public virtual void SetText(string text)
	{
	}

	public virtual void SetCharacterSize(float characterSize)
	{
	}

	public virtual void SetCharacterSpacing(float characterSpacing)
	{
	}

	public virtual void SetLineSpacing(float lineSpacing)
	{
	}

	public virtual string GetText()
	{
		return null;
	}

	public virtual float GetCharacterSize()
	{
		return -1.0f;
	}

	public virtual float GetCharacterSpacing()
	{
		return -1.0f;
	}

	public virtual float GetLineSpacing()
	{
		return -1.0f;
	}
	
	public virtual void UpdateTextMesh()
	{
	}

	#endregion
}
