/// <summary>
/// Pairs an owned dtx with an owned mbox through their ids.
/// </summary>
[System.Serializable]
public class ReqOpsSetDtx : ReqBase
{
	public int own_dtx_id;
	public int own_mbox_id;
}
