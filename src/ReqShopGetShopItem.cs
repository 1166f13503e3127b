/// <summary>
/// Shop request for one item, named by its shop_item_id.
/// </summary>
[System.Serializable]
public class ReqShopGetShopItem : ReqBase
{
	public int shop_item_id;
}
