using System.Reflection;
using UnityEngine;

/// <summary>Sets inspector fields (private [SerializeField] ones too) as a scene would hold them.</summary>
internal static class GameDKit
{
	/// <summary>Writes a field by name, searching the base classes too.</summary>
	internal static void Set(object a_Target, string a_Field, object a_Value)
	{
		for (System.Type l_Type = a_Target.GetType(); l_Type != null; l_Type = l_Type.BaseType)
		{
			FieldInfo l_Field = l_Type.GetField(a_Field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (l_Field != null)
			{
				l_Field.SetValue(a_Target, a_Value);
				return;
			}
		}
		throw new System.MissingFieldException(a_Target.GetType().Name, a_Field);
	}

	/// <summary>Reads a field by name, searching the base classes too.</summary>
	internal static T Get<T>(object a_Target, string a_Field)
	{
		for (System.Type l_Type = a_Target.GetType(); l_Type != null; l_Type = l_Type.BaseType)
		{
			FieldInfo l_Field = l_Type.GetField(a_Field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (l_Field != null)
			{
				return (T)l_Field.GetValue(a_Target);
			}
		}
		throw new System.MissingFieldException(a_Target.GetType().Name, a_Field);
	}

	/// <summary>A new GameObject holding one component of type T.</summary>
	internal static T Make<T>(string a_Name) where T : Component
	{
		return new GameObject(a_Name).AddComponent<T>();
	}
}
