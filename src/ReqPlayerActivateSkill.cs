/// <summary>
/// Skill activation request that names the owned item to use.
/// </summary>
[System.Serializable]
public class ReqPlayerActivateSkill : ReqBase
{
	public int own_item_id;
}
