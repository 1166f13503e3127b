/// <summary>
/// Target mbox request with reason, lat/lng position and rise_rate.
/// </summary>
[System.Serializable]
public class ReqOpsGetTargetMboxs : ReqBase
{
	public int reason;
	public double lat;
	public double lng;
	public int rise_rate;
}
