/// <summary>
/// Purchase request that pairs a product_id with a receipt string.
/// </summary>
[System.Serializable]
public class ReqMonetizeBuyProduct : ReqBase
{
	public int product_id;
	public string receipt;
}
