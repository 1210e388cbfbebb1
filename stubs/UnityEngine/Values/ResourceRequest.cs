// Stand-in for Unity's UnityEngine.ResourceRequest (engine host): a Resources load that is already finished.
namespace UnityEngine
{
	/// <summary>An asynchronous Resources load, as Unity's ResourceRequest.</summary>
	public class ResourceRequest : AsyncOperation
	{
		Object m_Asset;

		internal ResourceRequest(Object a_asset) { m_Asset = a_asset; Finish(); }

		/// <summary>The loaded asset, or null.</summary>
		public Object asset { get { return m_Asset; } }
	}
}
