/// <summary>
/// Player-id response returning an id and a key string.
/// </summary>
[System.Serializable]
public class ResUserGetPlayerId : ResBase
{
	public int id;
	public string key;
}
