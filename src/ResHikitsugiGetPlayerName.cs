/// <summary>
/// Response that carries the looked-up player name.
/// </summary>
[System.Serializable]
public class ResHikitsugiGetPlayerName : ResBase
{
	public string name;
}
