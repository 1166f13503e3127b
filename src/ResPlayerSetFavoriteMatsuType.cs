/// <summary>
/// Response returning change_favorite_matsu_cool_time once the favorite type is set.
/// </summary>
[System.Serializable]
public class ResPlayerSetFavoriteMatsuType : ResBase
{
	public int change_favorite_matsu_cool_time;
}
