// Stand-in for Unity's UnityEngine.NetworkReachability (engine host).
namespace UnityEngine
{
	/// <summary>How the network can be reached, as Unity's NetworkReachability.</summary>
	public enum NetworkReachability
	{
		/// <summary>No network.</summary>
		NotReachable = 0,
		/// <summary>Mobile data.</summary>
		ReachableViaCarrierDataNetwork = 1,
		/// <summary>Wi-Fi or cable.</summary>
		ReachableViaLocalAreaNetwork = 2
	}
}
