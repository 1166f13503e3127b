/// <summary>
/// Mbox request with target_mbox_id and a rise_rate value.
/// </summary>
[System.Serializable]
public class ReqOpsGetMbox : ReqBase
{
	public int target_mbox_id;
	public int rise_rate;
}
