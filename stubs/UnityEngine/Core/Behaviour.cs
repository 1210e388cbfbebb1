// Stand-in for Unity's UnityEngine.Behaviour (engine host): a component that can be switched on and off.
namespace UnityEngine
{
	/// <summary>A component with an enabled switch.</summary>
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>Enabled behaviours get updates; switching calls OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled != value) { m_Enabled = value; EngineLoop.OnEnabledChanged(this); } }
		}

		/// <summary>Enabled and its GameObject active in the hierarchy.</summary>
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}
}
