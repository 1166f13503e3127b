// Stands in for Unity's UnityEngine.RectTransformUtility: screen/rect conversions (no camera: screen space is world space).
namespace UnityEngine
{
	/// <summary>Conversions between screen points and RectTransforms.</summary>
	public static class RectTransformUtility
	{
		/// <summary>The point of rect's plane under a screen point, in rect's local space.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world = screenPoint;
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				Vector3 normal = rect.rotation * Vector3.forward;
				float denom = Vector3.Dot(ray.direction, normal);
				if (Mathf.Abs(denom) < 1e-6f)
				{
					return false;
				}
				world = ray.GetPoint(Vector3.Dot(rect.position - ray.origin, normal) / denom);
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		/// <summary>A world point in screen pixels.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
		}
	}
}
