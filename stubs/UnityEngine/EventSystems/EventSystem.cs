// Stands in for Unity's UnityEngine.EventSystems.EventSystem: no input is routed.
namespace UnityEngine.EventSystems
{
	/// <summary>The UI event system.</summary>
	public class EventSystem : UIBehaviour
	{
		/// <summary>The last enabled event system.</summary>
		public static EventSystem current { get; set; }

		/// <summary>Becomes current.</summary>
		protected override void OnEnable()
		{
			current = this;
		}
	}
}
