/// <summary>
/// Account-transfer request with a password and a uuid; its own id field hides ReqBase.id.
/// </summary>
[System.Serializable]
public class ReqHikitsugiDoHikitsugi : ReqBase
{
	public int id;
	public string password;
	public string uuid;
}
