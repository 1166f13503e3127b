/// <summary>
/// Starts a dispatch matsu from its current position toward a target position.
/// </summary>
[System.Serializable]
public class ReqHellowalkStartDispatchMatsu : ReqBase
{
	public int dispatch_matsu_id;
	public double lat;
	public double lng;
	public double target_lat;
	public double target_lng;
}
