using UnityEngine;

/// <summary>
/// Static access point to the scene's chat text list; only the last one to wake is reachable.
/// </summary>
public class MessageBox : MonoBehaviour
{
	#region Variables
    public UITextList m_TextList;
    /// <summary>
    /// This is a temporary instance variable for GUI scripts to use
    /// to send messages to our rudimentary message box. Eventually
    /// this'll use our front-end message box, but for testing this
    /// gets the job done. Make sure there's only ONE messagebox
    /// instance in your scene, or all of your messages will show up
    /// everywhere.
    /// </summary>
    public static MessageBox m_Instance;
    public UISprite m_ChatInput;

	#endregion

    /// <summary>
    /// This adds the current object to the static message box reference.
    /// If your scene contains two or more message boxes then your messages
    /// will just show up in the most recent one (Which'll most likely be the last one activated in the scene).
    /// </summary>
    void Awake()
    {
        // Overwrites any earlier instance, so messages go to the most recently awoken box.
        m_Instance = this;
    }

    public void SetupForChat()
    {
        //textbox is being removed for now its been replaced by the text list below
    }

    public void AddMessage(string a_Message)
    {
	}
}
