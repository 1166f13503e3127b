/*
 * Draws a guide arrow from a start point to a goal point on the map. SetStart and SetGoal store
 * the coordinates, and SetUp turns both into canvas positions, sets the arrow's length to their
 * distance and turns it to face the goal. canvasSize must be set before SetUp, since the
 * conversion uses it.
 */
using UnityEngine;

public class GuideControl : MarkerController
{
    [SerializeField]
    [Tooltip("矢印")]
    RectTransform m_Arrow = null;

    [Tooltip("最小サイズ")]
    [SerializeField]
    private float minDist;

    public int id { get; set; }
    public int guideMarkerId { get; set; }
    public Vector2 canvasSize { get; set; }

    private double startLat;
    private double startLng;
    private double goalLat;
    private double goalLng;
    private Transform parent;

    public void SetStart(double lat, double lng)
    {
        this.startLat = lat;
        this.startLng = lng;
    }
    public void SetGoal(double lat,double lng)
    {
        this.goalLat = lat;
        this.goalLng = lng;
    }

    public void SetUp ()
    {
        Vector2 vStart = calcWorld(startLat, startLng);
        Vector2 vGoal = calcWorld(goalLat, goalLng);

        float dist = Vector2.Distance(vStart, vGoal);
        // A very short or zero distance is raised to minDist, so the arrow keeps a visible length.
        dist = Mathf.Max(dist,this.minDist);

        // The width stays fixed at 256; only the height changes with the distance.
        m_Arrow.sizeDelta = new Vector2(256, dist);
        var vec = new Vector2(vGoal.x - vStart.x, vGoal.y - vStart.y);
        vec.x = vec.x / dist;
        vec.y = vec.y / dist;

        vec.Normalize();
        // The angle is measured from the up axis and negated for Unity's counter-clockwise z
        // rotation, so a goal straight to the right gives atan2(1, 0) = 90 and an angle of -90,
        // turning the arrow to point right.
        float angle = -Mathf.Atan2(vec.x,vec.y) * Mathf.Rad2Deg;
        m_Arrow.eulerAngles = new Vector3(0, 0, angle);
    }

    /// <summary>
    /// 座標から移動マーカーの移動すべき2D位置(GPS情報)を求める
    /// </summary>
    private Vector2 calcWorld(double lat,double lng)
    {
        // ワールド座標へ変換
        var pos = calvonor.SingletonMono<HelloWalkManager>.instance.GetScreenPosition(new Vector2((float)lng, (float)lat));

        // The parent's scale divides the result, so the parent must exist and must not have a zero
        // scale.
        parent = this.gameObject.transform.parent;
        var scale = parent.localScale;

        //	端末のピクセル座標をキャンバスの座標に戻す
        float posRateX = pos.x / Screen.width;
        float posRateY = pos.y / Screen.height;
        // The pixel position is turned into a screen fraction, then into canvas units: x 540 on a
        // 1080-wide screen with canvas width 750 and scale 1 gives 0.5 × 750 = 375.
        float moveX = posRateX * canvasSize.x / scale.x;
        float moveY = posRateY * canvasSize.y / scale.y;
        return new Vector2(moveX, moveY);
    }


    void Update()
    {
    }
}
