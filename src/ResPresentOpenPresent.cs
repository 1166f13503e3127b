/// <summary>
/// Present-open response with the item, the dtx, not_opened_id and the present itself.
/// </summary>
[System.Serializable]
public class ResPresentOpenPresent : ResBase
{
	public OwnItemGetData item;
	public OwnDtxData own_dtx;
	public int not_opened_id;
	public OwnPresentData own_present;
}
