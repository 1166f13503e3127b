// Stands in for Unity's UnityEngine.EventSystems.BaseEventData.
namespace UnityEngine.EventSystems
{
	/// <summary>Data of a UI event.</summary>
	public class BaseEventData
	{
		/// <summary>Makes event data for the given event system (may be null).</summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}
}
