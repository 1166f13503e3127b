// Stands in for Unity's UnityEngine.EventSystems handler interfaces.
namespace UnityEngine.EventSystems
{
	/// <summary>Base of the handler interfaces.</summary>
	public interface IEventSystemHandler
	{
	}

	/// <summary>Pointer entered.</summary>
	public interface IPointerEnterHandler : IEventSystemHandler
	{
		/// <summary>Pointer entered.</summary>
		void OnPointerEnter(PointerEventData eventData);
	}

	/// <summary>Pointer left.</summary>
	public interface IPointerExitHandler : IEventSystemHandler
	{
		/// <summary>Pointer left.</summary>
		void OnPointerExit(PointerEventData eventData);
	}

	/// <summary>Pointer down.</summary>
	public interface IPointerDownHandler : IEventSystemHandler
	{
		/// <summary>Pointer down.</summary>
		void OnPointerDown(PointerEventData eventData);
	}

	/// <summary>Pointer up.</summary>
	public interface IPointerUpHandler : IEventSystemHandler
	{
		/// <summary>Pointer up.</summary>
		void OnPointerUp(PointerEventData eventData);
	}

	/// <summary>Click.</summary>
	public interface IPointerClickHandler : IEventSystemHandler
	{
		/// <summary>Click.</summary>
		void OnPointerClick(PointerEventData eventData);
	}

	/// <summary>Drag began.</summary>
	public interface IBeginDragHandler : IEventSystemHandler
	{
		/// <summary>Drag began.</summary>
		void OnBeginDrag(PointerEventData eventData);
	}

	/// <summary>Drag.</summary>
	public interface IDragHandler : IEventSystemHandler
	{
		/// <summary>Drag.</summary>
		void OnDrag(PointerEventData eventData);
	}

	/// <summary>Drag ended.</summary>
	public interface IEndDragHandler : IEventSystemHandler
	{
		/// <summary>Drag ended.</summary>
		void OnEndDrag(PointerEventData eventData);
	}
}
