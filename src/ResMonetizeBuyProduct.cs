/// <summary>
/// Purchase response returning the single obtained owned item.
/// </summary>
[System.Serializable]
public class ResMonetizeBuyProduct : ResBase
{
	public OwnItemGetData own_item;
}
