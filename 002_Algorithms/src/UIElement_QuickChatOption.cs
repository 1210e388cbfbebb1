/*
 * One directional entry of the quick chat menu. Initialise hides it and turns the inspector key
 * bind into an integer code, which UIElement_QuickChatMenu uses to look up its option. ShowOption
 * sets the label text according to the option's type, and a click fires the inspector UnityEvent
 * only when the code is valid.
 */
using UnityEngine;

public class UIElement_QuickChatOption : MonoBehaviour 
{
    public enum QuickChatKeyBindType
    {
        Invalid = 0,
        Up      = 1,
        Down    = 2,
        Left    = 3,
        Right   = 4
    }

    #region Inspector Variables

    [Header( "UIElement_QuickChatOption" )]
    [SerializeField] private GameObject         m_OptionRoot    = null;
    [SerializeField] private UILabel            m_OptionText    = null;
    [SerializeField] private QuickChatKeyBindType m_KeyBind     = QuickChatKeyBindType.Invalid;
    [SerializeField] private UnityEngine.Events.UnityEvent m_OnSelectedEvent = null;

    #endregion // Inspector Variables

    #region Properties

    /// <summary>
    /// Set to -1 for an Invalid bind; it stays 0 until Initialise runs.
    /// </summary>
    public int KeyBindCode { get; private set; }

    #endregion // Properties

    #region Private Functions

    private void FireOnSelectedEvents()
    {
        if( m_OnSelectedEvent != null )
        {
            m_OnSelectedEvent.Invoke();
        }
    }

    #endregion // Private Functions

    #region Public Functions

    public void Initialise()
    {
        Hide();
        SetKeyBindingCode();
    }

    /// <summary>
    /// Up, Down, Left and Right map to 29, 30, 27 and 28; Invalid or any other value leaves the
    /// code at -1.
    /// </summary>
    private void SetKeyBindingCode()
    {
        int keyBindCode = -1;

        switch( m_KeyBind )
        {
            case QuickChatKeyBindType.Up: { keyBindCode = 29; break; }
            case QuickChatKeyBindType.Down: { keyBindCode = 30; break; }
            case QuickChatKeyBindType.Left: { keyBindCode = 27; break; }
            case QuickChatKeyBindType.Right: { keyBindCode = 28; break; }

            default:

                // Leave as -1;
                break;
        }

        this.KeyBindCode = keyBindCode;
    }

    public void OnItemClicked()
    {
        SelectQuickChatOption();
    }

    private void SelectQuickChatOption()
    {
        Debug.Log( "[" + this.name + "] TODO: Simulate QuickChat keypress [" + m_KeyBind.ToString() + "]", base.gameObject );

        // Elements with an Invalid bind never fire the selected event.
        if( this.KeyBindCode < 0 )
        {
            return;
        }

        FireOnSelectedEvents();
    }

    /// <summary>
    /// Only the option root is deactivated; the key-bind code is unchanged.
    /// </summary>
    public void Hide()
    {
        m_OptionRoot.SetActive( false );
    }

    public void ShowOption( QuickChatOption a_Option )
    {
        // A null option hides the element, so no stale text is shown.
        if( a_Option == null )
        { 
            Hide();
            return;
        }

        m_OptionRoot.SetActive( true );

        // Each option type supplies the label from a different field: MessageName for messages,
        // MenuName for menu selectors, and the screen name or a fallback for subject players.
        if( a_Option is QuickChatOption_Message )
        {
            QuickChatOption_Message option = ( a_Option as QuickChatOption_Message );
            m_OptionText.text = option.MessageName;
        }
        else if( a_Option is QuickChatOption_MenuSelector )
        {
            QuickChatOption_MenuSelector option = ( a_Option as QuickChatOption_MenuSelector );
            m_OptionText.text = option.MenuName;
        }
        else if( a_Option is QuickChatOption_SelectSubjectPlayer )
        {
            QuickChatOption_SelectSubjectPlayer option = ( a_Option as QuickChatOption_SelectSubjectPlayer );

            Debug.LogError( "[" + this.name + "] Add colour display to QuickChatOption_SelectSubjectPlayer", base.gameObject );

            string textToDisplay = null;

            // For example, an empty PlayerScreenName with SubjectPlayerID 3 shows "Player 3".
            if( string.IsNullOrEmpty( option.PlayerScreenName ) == false )
            {
                textToDisplay = option.PlayerScreenName;
            }
            else
            {
                textToDisplay = "Player " + option.SubjectPlayerID.ToString();
            }

            m_OptionText.text = textToDisplay;
        }
        else
        {
            // For an unhandled type the root stays active, and the label keeps whatever text it
            // already had.
            Debug.LogError( "[" + this.name + "] Unhandled QuickChatOption type: [" + a_Option.GetType().ToString() + "]", base.gameObject );
        }

        
    }

    #endregion // Public Functions
 
}
