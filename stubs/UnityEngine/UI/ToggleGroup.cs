// Stands in for Unity's UnityEngine.UI.ToggleGroup: of the active toggles in the group, one is on at a time.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A group of toggles: turning one on turns the others off.</summary>
	public class ToggleGroup : UIBehaviour
	{
		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in FindObjectsOfType<Toggle>())
			{
				if (other != toggle && other.group == this)
				{
					other.isOn = false;
				}
			}
		}
	}
}
