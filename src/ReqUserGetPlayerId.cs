/// <summary>
/// Player-id lookup request keyed by a uuid string.
/// </summary>
[System.Serializable]
public class ReqUserGetPlayerId : ReqBase
{
	public string uuid;
}
