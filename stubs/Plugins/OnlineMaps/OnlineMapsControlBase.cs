// Stands in for Online Maps' OnlineMapsControlBase (the map's input and screen conversions):
// converts between screen positions and coordinates through the OnlineMaps on the same object;
// one finger (or the mouse) dragged moves the centre under it, two fingers change the zoom by log2 of
// their distance's ratio, and a release raises OnMapClick unless it ends a drag or a pinch.
using System;
using UnityEngine;

/// <summary>
/// The map's control: screen conversions, dragging, pinching and the click event.
/// </summary>
[RequireComponent(typeof(OnlineMaps))]
public abstract class OnlineMapsControlBase : MonoBehaviour
{
	// Pixels a press moves before it is a drag.
	private const float DRAG_THRESHOLD = 10f;

	private bool m_Held;
	private bool m_Dragged;
	private Vector2 m_Last;
	private float m_PinchDistance;
	private int m_PinchZoom;

	/// <summary>
	/// Raised when the map is clicked.
	/// </summary>
	public Action OnMapClick;

	/// <summary>
	/// The map this control belongs to.
	/// </summary>
	protected OnlineMaps map
	{
		get { return GetComponent<OnlineMaps>(); }
	}

	/// <summary>
	/// The coordinates under the mouse; true (the whole screen is map).
	/// </summary>
	public bool GetCoords(out double lng, out double lat)
	{
		map.ScreenToCoords(Input.mousePosition, out lng, out lat);
		return true;
	}

	/// <summary>
	/// The (longitude, latitude) at a screen position.
	/// </summary>
	public Vector2 GetCoords(Vector2 position)
	{
		double lng, lat;
		map.ScreenToCoords(position, out lng, out lat);
		return new Vector2((float)lng, (float)lat);
	}

	/// <summary>
	/// The screen position of a (longitude, latitude).
	/// </summary>
	public Vector2 GetScreenPosition(Vector2 coords)
	{
		return map.CoordsToScreen(coords.x, coords.y);
	}

	/// <summary>
	/// Drags and pinches the map; raises OnMapClick when a press that was no drag is released.
	/// </summary>
	protected virtual void Update()
	{
		Vector2 position = Input.mousePosition;
		if (Input.touchCount >= 2)
		{
			float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
			if (m_PinchDistance == 0f)
			{
				m_PinchDistance = distance;
				m_PinchZoom = map.zoom;
			}
			map.zoom = m_PinchZoom + (int)Math.Round(Math.Log(distance / m_PinchDistance, 2.0));
			m_Held = m_Dragged = true;
			m_Last = position;
		}
		else if (Input.GetMouseButton(0))
		{
			m_PinchDistance = 0f;
			if (!m_Held)
			{
				m_Held = true;
				m_Dragged = false;
				m_Last = position;
			}
			else if (m_Dragged || Vector2.Distance(position, m_Last) > DRAG_THRESHOLD)
			{
				// The point that was under the finger goes under it again.
				double lng, lat;
				map.ScreenToCoords(new Vector2(Screen.width / 2f, Screen.height / 2f) - (position - m_Last), out lng, out lat);
				map.SetPosition(lng, lat);
				m_Dragged = true;
				m_Last = position;
			}
		}
		else
		{
			m_Held = false;
			m_PinchDistance = 0f;
		}
		if (OnMapClick != null && Input.GetMouseButtonUp(0) && !m_Dragged)
		{
			OnMapClick();
		}
	}
}
