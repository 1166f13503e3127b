/*
 * GPS update request with position, dist, own_dtx_dist and a list of DispatchMatsuDistData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ReqGpsinfoUpdate : ReqBase
{
	public double lat;
	public double lng;
	public int dist;
	public int own_dtx_dist;
	public List<DispatchMatsuDistData> dispatch_matsu_dists;
}
