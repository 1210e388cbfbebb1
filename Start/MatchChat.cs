// The match screens' chat, as the map's scene holds it: each player screen's quick chat menu and the chat feed that shows the room's messages.
using UnityEngine;

/// <summary>
/// Builds the quick chat menu (QuickChat_SCC) that each PlayerUIManager links and opens in online matches, and the
/// GameMessagingManager feed with its message prefab.
/// </summary>
public static class MatchChat
{
	/// <summary>The screen's quick chat menu, linked to its PlayerUIManager.</summary>
	public static void QuickChat(PlayerUIManager a_Screen)
	{
		Scenes.Set(a_Screen, "m_QuickChat", Scenes.Child(a_Screen.gameObject, "QuickChat").AddComponent<QuickChat_SCC>());
	}

	/// <summary>The chat feed under a_Parent: its root widget and fader, the message table and the message prefab.</summary>
	public static void Feed(GameObject a_Parent)
	{
		UIElement_ChatMessage l_Element = Scenes.Prefab("ChatMessage", () => Scenes.Fill(EngineHost.CreatePrefab("ChatMessage").AddComponent<UIElement_ChatMessage>()));
		GameObject l_Feed = Scenes.Child(a_Parent, "ChatFeed");
		GameMessagingManager l_Manager = l_Feed.AddComponent<GameMessagingManager>();
		Scenes.Set(l_Manager, "m_RootWidget", l_Feed.AddComponent<UIWidget>());
		Scenes.Set(l_Manager, "m_TweenAlpha", l_Feed.AddComponent<TweenAlpha>());
		Scenes.Set(l_Manager, "m_MessageContainer", Scenes.Child(l_Feed, "Messages").AddComponent<UITable>());
		Scenes.Set(l_Manager, "m_MessagePrefab", l_Element);
	}
}
