/// <summary>
/// Uuid-issue request that sends a password together with os_cd.
/// </summary>
[System.Serializable]
public class ReqHikitsugiIssueUuid : ReqBase
{
	public string password;
	public int os_cd;
}
