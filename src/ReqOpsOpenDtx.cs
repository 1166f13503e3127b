/// <summary>
/// Request to open the owned dtx given by own_dtx_id.
/// </summary>
[System.Serializable]
public class ReqOpsOpenDtx : ReqBase
{
	public int own_dtx_id;
}
