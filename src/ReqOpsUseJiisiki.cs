/// <summary>
/// Jiisiki-use request giving a position and own_item_id.
/// </summary>
[System.Serializable]
public class ReqOpsUseJiisiki : ReqBase
{
	public double lat;
	public double lng;
	public int own_item_id;
}
