/// <summary>
/// Battle-start request naming a target matsu and a type.
/// </summary>
[System.Serializable]
public class ReqJbattleStart : ReqBase
{
	public int target_matsu_id;
	public int type;
}
