/// <summary>
/// Sets a dispatch matsu from an owned matsu at a lat/lng position.
/// </summary>
[System.Serializable]
public class ReqHellowalkSetDispatchMatsu : ReqBase
{
	public int dispatch_matsu_id;
	public int own_matsu_id;
	public double lat;
	public double lng;
}
