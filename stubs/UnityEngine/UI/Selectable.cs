// Stands in for Unity's UnityEngine.UI.Selectable: the interactable flag of the controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>Base of the UI controls.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;

		/// <summary>Whether the control takes input.</summary>
		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>Whether the control is active, enabled and interactable.</summary>
		public virtual bool IsInteractable()
		{
			return m_Interactable && IsActive();
		}
	}
}
