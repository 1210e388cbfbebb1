using System.Reflection;
using UnityEngine;

/// <summary>Field access by name for the GameA tests, and the player screen the pip tests read.</summary>
internal static class GameAScene
{
	private static FieldInfo Field(object a_Target, string a_Field)
	{
		FieldInfo l_Field = null;
		for (System.Type t = a_Target.GetType(); l_Field == null && t != null; t = t.BaseType)
		{
			l_Field = t.GetField(a_Field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		}
		return l_Field;
	}

	/// <summary>Sets a field (inspector-serialized, possibly private or inherited) by name.</summary>
	internal static void Set(object a_Target, string a_Field, object a_Value) { Field(a_Target, a_Field).SetValue(a_Target, a_Value); }

	/// <summary>Reads a field by name.</summary>
	internal static T Get<T>(object a_Target, string a_Field) { return (T)Field(a_Target, a_Field).GetValue(a_Target); }

	/// <summary>A screen manager (kept inactive) holding one player screen with its GUI manager.</summary>
	internal static GUIManager MakeScreen()
	{
		GameObject l_Screens = new GameObject("Screens");
		l_Screens.SetActive(false);
		ScreenManager.m_Instance = l_Screens.AddComponent<ScreenManager>();
		PlayerUIManager l_Screen = l_Screens.AddComponent<PlayerUIManager>();
		l_Screen.m_GUIScreen = l_Screens.AddComponent<GUIManager>();
		ScreenManager.m_Instance.m_Screens.Add(l_Screen);
		return l_Screen.m_GUIScreen;
	}
}
