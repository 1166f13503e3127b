/// <summary>
/// Name-change response returning the value of change_name_cool_time.
/// </summary>
[System.Serializable]
public class ResPlayerSetName : ResBase
{
	public int change_name_cool_time;
}
