// Stands in for Unity's UnityEngine.ResourceRequest: a finished load holding its asset.
namespace UnityEngine
{
	/// <summary>A Resources.LoadAsync request.</summary>
	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Object asset)
		{
			this.asset = asset;
			Complete();
		}

		/// <summary>The loaded asset.</summary>
		public Object asset { get; private set; }
	}
}
