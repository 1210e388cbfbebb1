/*
 * Shows incoming room chat as a stack of chat-message UI elements. Start subscribes the singleton
 * instance to TranslationSystem.OnRoomChatMessageReceived. Each message's text is parsed as
 * GameMessage JSON, rendered to a display string and placed in a new prefab instance under the
 * table, and the oldest entries are destroyed beyond MAX_MESSAGES_DISPLAYED. One alpha tween fades
 * the whole panel, and it starts only when the newest element reports that its own fade-out has
 * finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMessagingManager : MonoBehaviourSingleton<GameMessagingManager>
{
    private const int       MAX_MESSAGES_DISPLAYED      = 20;

    [Header("GameMessagingManager")]

    [SerializeField]        UIWidget                    m_RootWidget;
    [SerializeField]        TweenAlpha                  m_TweenAlpha;
    [SerializeField]        UITable                     m_MessageContainer;
    [SerializeField]        UIElement_ChatMessage       m_MessagePrefab;

    private                 UIElement_ChatMessage       m_LastInstantiatedChatMessage = null;

    private                 List<UIElement_ChatMessage> m_ChatMessagesList = new List<UIElement_ChatMessage>();

    // -----------------------------------------------------

    private void Start()
    {
        Initialise();
    }

    // -----------------------------------------------------

    private bool Initialise()
    {
        // Only the registered singleton subscribes, so a second manager in the scene stays inert.
        if (this != MonoBehaviourSingleton<GameMessagingManager>.Instance) return false;

        // Removing the handler before adding it keeps it from being attached twice if Initialise
        // runs again.
        TranslationSystem.OnRoomChatMessageReceived -= OnRoomChatMessageReceivedE;
        TranslationSystem.OnRoomChatMessageReceived += OnRoomChatMessageReceivedE;

        m_TweenAlpha.enabled = false;
        // The panel starts hidden, with the fade tween stopped.
        m_RootWidget.alpha = 0.0f;

        return true;
    }

    // -----------------------------------------------------

    protected virtual void OnDestroy()
    {
        TranslationSystem.OnRoomChatMessageReceived -= OnRoomChatMessageReceivedE;
    }

    // -----------------------------------------------------

    public bool StackMessage(string a_User, string a_MessageJsonString)
    {
        // Safety check(s)
        if (string.IsNullOrEmpty(a_MessageJsonString)) return false;

        // Create new game object and parent it to our container
        UIElement_ChatMessage newUIElement = Instantiate(m_MessagePrefab) as UIElement_ChatMessage;
        if (newUIElement == null) return false;



        GameMessage gameMessage = GameMessage.FromJson(a_MessageJsonString);
        // The element is created before parsing, so every failure path from here on must destroy
        // it.
        if (gameMessage == null) { Destroy(newUIElement.gameObject); return false; }




        // Initialise the new game object with the game message's actual displayable string
        if (!newUIElement.Initialise(gameMessage.MessageString))
        {
            Destroy(newUIElement.gameObject);
            return false;
        }

        // Remove and destroy older UI elements
        if (m_ChatMessagesList.Count >= MAX_MESSAGES_DISPLAYED)
        {
            // Removing from the highest index down keeps the lower indices valid. With 20 stored,
            // i covers only 0, leaving 19, and the add below brings the count back to 20.
            for (int i = m_ChatMessagesList.Count - MAX_MESSAGES_DISPLAYED; i >= 0; --i)
            {
                if (m_ChatMessagesList[i] != null)
                {
                    Destroy(m_ChatMessagesList[i].gameObject);
                }
                m_ChatMessagesList.RemoveAt(i);
            }
        }

        m_ChatMessagesList.Add(newUIElement);
        m_LastInstantiatedChatMessage = newUIElement;
        // Passing false keeps the prefab's local layout under the table. Reposition lays the table
        // out now, and repositionNow sets the table's flag for another layout pass.
        newUIElement.transform.SetParent(m_MessageContainer.transform, false);
        m_MessageContainer.Reposition();
        m_MessageContainer.repositionNow = true;

        // Quick (and dirty?) tween animation (can be improved(?) using per-element fade-out?)
        m_TweenAlpha.ResetToBeginning();
        // Rewinding and stopping the panel fade means a new message cancels any fade already in
        // progress.
        m_TweenAlpha.enabled = false;

        return true;
    }

    // -----------------------------------------------------

    public void OnChatMessageTweenOutCompleted(UIElement_ChatMessage a_UIElement)
    {
        // Quick (and dirty?) tween animation (can be improved(?) using per-element fade-out?)
        if (a_UIElement == m_LastInstantiatedChatMessage)
        {
            // Only the newest element's finished fade starts the panel fade, and older elements
            // finishing earlier are ignored. Clearing the reference makes this fire once.
            m_LastInstantiatedChatMessage = null;
            m_TweenAlpha.enabled = true;
            m_TweenAlpha.ResetToBeginning();
            m_TweenAlpha.PlayForward();
        }
    }

    // -----------------------------------------------------

    private void OnRoomChatMessageReceivedE(string a_UserCode, string a_Message)
    {
        // The text is handed on as GameMessage JSON; StackMessage drops anything FromJson cannot
        // read.
        StackMessage("UNK", a_Message);
    }
}
