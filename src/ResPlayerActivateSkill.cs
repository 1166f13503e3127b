/// <summary>
/// Skill response returning the used item and the resulting active skill.
/// </summary>
[System.Serializable]
public class ResPlayerActivateSkill : ResBase
{
	public OwnItemGetData own_item;
	public ActiveSkillData active_skill;
}
