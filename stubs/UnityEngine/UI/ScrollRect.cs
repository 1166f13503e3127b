// Stands in for Unity's UnityEngine.UI.ScrollRect: a drag moves the content by the pointer's delta; no inertia.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A scroll view over its content.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private RectTransform m_Content;

		/// <summary>The scrolled content.</summary>
		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		/// <summary>Drag began.</summary>
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		/// <summary>Drag: moves the content by the pointer's delta.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (m_Content != null)
			{
				m_Content.anchoredPosition += eventData.delta;
			}
		}

		/// <summary>Drag ended.</summary>
		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}

		/// <summary>LateUpdate message.</summary>
		protected virtual void LateUpdate()
		{
		}

		/// <summary>Stops the scroll motion: there is no inertia to stop.</summary>
		public virtual void StopMovement()
		{
		}
	}
}
