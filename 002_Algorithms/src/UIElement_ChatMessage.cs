/*
 * A chat message element: Initialise rejects null or empty text and returns false; otherwise it
 * sets the label and plays the alpha tween. The Text setter turns null into an empty string.
 */
using UnityEngine;

public class UIElement_ChatMessage : MonoBehaviour
{
    #region Inspector Variables

    [Header( "ChatMessage" )]
    [SerializeField] private UILabel    m_TextLabel = null;
    [SerializeField] private TweenAlpha m_TweenAlpha = null;

    #endregion // Inspector Variables

    public string Text
    {
        get
        {
            return m_TextLabel.text;
        }
        private set
        {
            m_TextLabel.text = value ?? string.Empty;
        }
    }
    
    public bool Initialise( string a_MessageText)
    {
        if( string.IsNullOrEmpty( a_MessageText ) == true )
        {
            return false;
        }

        this.Text = a_MessageText;
        // Resetting first makes a reused element replay the fade from the beginning instead of
        // resuming it.
        m_TweenAlpha.ResetToBeginning();
        m_TweenAlpha.PlayForward();
        
        return true;
    }
}
