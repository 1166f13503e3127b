// Stands in for Unity's UnityEngine.UI.GraphicRaycaster: hits the raycast-target graphics whose rect holds the pointer.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>Finds the UI graphics under a screen position (a canvas's world space taken as screen space).</summary>
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
		/// <summary>Adds the graphics under eventData.position, topmost (last in the hierarchy) first.</summary>
		public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Graphic[] graphics = GetComponentsInChildren<Graphic>();
			Vector3[] corners = new Vector3[4];
			for (int i = graphics.Length - 1; i >= 0; i--)
			{
				Graphic g = graphics[i];
				if (!g.raycastTarget || !g.isActiveAndEnabled)
				{
					continue;
				}
				g.rectTransform.GetWorldCorners(corners);
				Vector2 p = eventData.position;
				if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y)
				{
					resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
				}
			}
		}
	}
}
