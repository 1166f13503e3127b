using calvonor;
using UnityEngine;

/// <summary>
/// Draws a square range around its latitude/longitude, sized from the configured capture range
/// converted into canvas units.
/// </summary>
public class RangeMarker : MarkerController
{
	[SerializeField, Tooltip("範囲")] private RectTransform m_Range;

	public int id
	{
        get; set;
    }

	public int rangeMarkerId
	{
        get; set;
    }

	/// <summary>
	/// Canvasの大きさ
	/// </summary>
	public Vector2 canvasSize
	{
        get; set;
    }

    public void SetUp()
	{
		// The width is the canvas distance between the point and a point cfgCaptureRangeHw
		// longitude units east, doubled so the square spans both sides. For example, a distance of
		// 40 gives an 80 by 80 square; any width of 50 or less hides the square.
		var p1 = calcWorld(latitude, longitude);
		var p2 = calcWorld(latitude, longitude + CommonDefaines.GPS_LONGITUDE_UNIT * calvonor.Singleton<MasterDataManager>.instance.cfgCaptureRangeHw);
		float w = Vector2.Distance(p1, p2);
		w *= 2;
		m_Range.sizeDelta = new Vector2(w, w);
		m_Range.gameObject.SetActive(w > 50);
	}

	private Vector2 calcWorld(double lat, double lng)
	{
		Vector2 sp = SingletonMono<HelloWalkManager>.instance.GetScreenPosition(new Vector2((float)lng, (float)lat));
		Vector3 ca_scl = transform.parent.localScale;
		// Screen pixels become a 0..1 fraction of the screen, then canvas units divided by the
		// parent's scale. canvasSize must be set before SetUp.
		float rt_x = sp.x / Screen.width;
		float rt_y = sp.y / Screen.height;
		float px = (rt_x * canvasSize.x) / ca_scl.x;
		float py = (rt_y * canvasSize.y) / ca_scl.y;
		return new Vector2(px, py);
    }
}
