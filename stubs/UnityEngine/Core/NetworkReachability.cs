// Stands in for Unity's UnityEngine.NetworkReachability.
namespace UnityEngine
{
	/// <summary>How the network can be reached.</summary>
	public enum NetworkReachability
	{
		/// <summary>No network.</summary>
		NotReachable = 0,
		/// <summary>Through a mobile carrier.</summary>
		ReachableViaCarrierDataNetwork = 1,
		/// <summary>Through a local network.</summary>
		ReachableViaLocalAreaNetwork = 2,
	}
}
