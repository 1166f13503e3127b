/// <summary>
/// Gacha draw request naming the gacha by gacha_id and gacha_type.
/// </summary>
[System.Serializable]
public class ReqGachaDrawGacha : ReqBase
{
	public int gacha_id;
	public int gacha_type;
}
