/// <summary>
/// Request setting favorite_matsu_type, alongside the inherited id.
/// </summary>
[System.Serializable]
public class ReqPlayerSetFavoriteMatsuType : ReqBase
{
	public int favorite_matsu_type;
}
