// Stands in for Unity's UnityEngine.WebCamDevice.
namespace UnityEngine
{
	/// <summary>A camera of the device.</summary>
	public struct WebCamDevice
	{
		/// <summary>Device name.</summary>
		public string name { get; internal set; }

		/// <summary>Whether it faces the user.</summary>
		public bool isFrontFacing { get; internal set; }
	}
}
