// Stand-in for Unity's UnityEngine.SerializeField (engine host): marks a private field as saved; kept only.
using System;

namespace UnityEngine
{
	/// <summary>Marks a field as saved with the object.</summary>
	public sealed class SerializeField : Attribute
	{
	}
}
