/// <summary>
/// General target request made at a single lat/lng position.
/// </summary>
[System.Serializable]
public class ReqOpsGetTargets : ReqBase
{
	public double lat;
	public double lng;
}
