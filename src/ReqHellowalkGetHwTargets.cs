/// <summary>
/// Hellowalk target request bounded by start and end latitude/longitude pairs.
/// </summary>
[System.Serializable]
public class ReqHellowalkGetHwTargets : ReqBase
{
	public double slat;
	public double slng;
	public double elat;
	public double elng;
}
