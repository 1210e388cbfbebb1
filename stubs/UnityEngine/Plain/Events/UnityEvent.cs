// Stand-in for Unity's UnityEngine.Events.UnityEvent (engine host): listeners added in code, called in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>An event without arguments; listeners set in the editor do not exist here, only those added in code.</summary>
	[System.Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		/// <summary>Adds a listener.</summary>
		public void AddListener(UnityAction a_Call) { m_Listeners.Add(a_Call); }

		/// <summary>Calls every listener in the order they were added.</summary>
		public void Invoke()
		{
			foreach (UnityAction call in m_Listeners.ToArray())
				call();
		}
	}
}
