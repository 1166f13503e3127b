/// <summary>
/// Version-check request that adds an os_cd to the inherited id.
/// </summary>
[System.Serializable]
public class ReqBootGetVersion : ReqBase
{
	public int os_cd;
}
