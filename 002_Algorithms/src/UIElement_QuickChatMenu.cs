/*
 * Shows the quick chat wheel for one player. Four directional option elements are filled from the
 * options the QuickChat_SCC manager reports, keyed by each element's key-bind code. Initialise
 * binds the menu to one manager and player and subscribes to option changes; each change then
 * switches between the open and closed roots and shows or hides each element.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIElement_QuickChatMenu : MonoBehaviour 
{
    #region Inspector Variables

    [Header( "UIElement_QuickChatMenu" )]
    [SerializeField] private GameObject m_MenuRoot       = null;
    [SerializeField] private UIElement_QuickChatOption m_QuickChatOption_Up    = null;
    [SerializeField] private UIElement_QuickChatOption m_QuickChatOption_Down  = null;
    [SerializeField] private UIElement_QuickChatOption m_QuickChatOption_Left  = null;
    [SerializeField] private UIElement_QuickChatOption m_QuickChatOption_Right = null;
    [SerializeField] private GameObject m_MenuClosedRoot = null;

    #endregion // Inspector Variables

    #region Member Variables

    private QuickChat_SCC m_QuickChatManager = null;
    private Player m_Player = null;

    #endregion // Member Variables

    #region Public Functions

    public bool Initialise( QuickChat_SCC a_QuickChatManager, Player a_Player )
    {
        // Initialisation is refused if the menu is already bound, if either argument is null, or
        // if the manager's ShowQuickChatMenu is false; both roots are then hidden.
        bool shouldBeHidden = false;
        shouldBeHidden = shouldBeHidden || ( m_QuickChatManager != null );
        shouldBeHidden = shouldBeHidden || ( a_QuickChatManager == null );
        // Because || short-circuits, this read is skipped once a null manager has already set the
        // flag.
        shouldBeHidden = shouldBeHidden || ( a_QuickChatManager.ShowQuickChatMenu == false );
        shouldBeHidden = shouldBeHidden || ( m_Player != null );
        shouldBeHidden = shouldBeHidden || ( a_Player == null );

        if( shouldBeHidden == true )
        {
            Debug.Log( "[" + this.name + "] Hiding QuickChat menu because initialisation failed", base.gameObject );
            m_MenuRoot.SetActive( false );
            m_MenuClosedRoot.SetActive( false );
            return false;
        }

        Debug.Log( "[" + this.name + "] Setting up QuickChat menu", base.gameObject );

        m_QuickChatManager = a_QuickChatManager;
        m_Player = a_Player;

        // Removing the handler before adding it keeps a single subscription.
        m_QuickChatManager.OnQuickChatOptionsChangedCallback -= UpdateQuickChatOptions;
        m_QuickChatManager.OnQuickChatOptionsChangedCallback += UpdateQuickChatOptions;

        // Each option element hides itself and works out its key-bind code; elements that are not
        // assigned are skipped.
        if( m_QuickChatOption_Up != null ) { m_QuickChatOption_Up.Initialise(); }
        if( m_QuickChatOption_Down != null ) { m_QuickChatOption_Down.Initialise(); }
        if( m_QuickChatOption_Left != null ) { m_QuickChatOption_Left.Initialise(); }
        if( m_QuickChatOption_Right != null ) { m_QuickChatOption_Right.Initialise(); }

        return true;
    }

    #endregion // Public Functions

    #region Private Functions

    private void OnDestroy()
    {
        // Only a bound menu holds a subscription that needs removing.
        if( m_QuickChatManager != null ) 
        { 
            m_QuickChatManager.OnQuickChatOptionsChangedCallback -= UpdateQuickChatOptions;
        }
    }

    private void UpdateQuickChatOptions( Dictionary<int, QuickChatOption> a_OptionsDict )
    {
        // Changes are ignored before the menu is bound and while the manager hides the menu.
        if( m_QuickChatManager == null || 
            m_QuickChatManager.ShowQuickChatMenu == false )
        {
            return;
        }

        // A null or empty dictionary shows the closed root and hides the menu; any entry opens the
        // menu.
        bool showMenu = ( a_OptionsDict != null && 
                          a_OptionsDict.Count > 0 );

        if( m_MenuClosedRoot != null )
        {
            m_MenuClosedRoot.SetActive( !showMenu );
        }

        m_MenuRoot.SetActive( showMenu );

        if( showMenu == false )
        {
            return;
        }

        UpdateOptionElement( m_QuickChatOption_Up, a_OptionsDict );
        UpdateOptionElement( m_QuickChatOption_Down, a_OptionsDict );
        UpdateOptionElement( m_QuickChatOption_Left, a_OptionsDict );
        UpdateOptionElement( m_QuickChatOption_Right, a_OptionsDict );
    }

    private void UpdateOptionElement( UIElement_QuickChatOption a_OptionElement, Dictionary<int, QuickChatOption> a_OptionsDict )
    {
        if( a_OptionElement == null )
        {
            return;
        }

        // An element with the invalid code -1, or with no matching entry, is hidden. For example,
        // if the dictionary holds only keys 29 and 30, the Left and Right elements are hidden.
        if( a_OptionElement.KeyBindCode < 0 || a_OptionsDict.ContainsKey( a_OptionElement.KeyBindCode ) == false )
        {
            a_OptionElement.Hide();
            return;
        }

        a_OptionElement.ShowOption( a_OptionsDict[ a_OptionElement.KeyBindCode ]);
    }

    #endregion // Private Functions

}
