/// <summary>
/// Jiisiki-use response with the used item and a target matsu entry.
/// </summary>
[System.Serializable]
public class ResOpsUseJiisiki : ResBase
{
	public OwnItemGetData own_item;
	public OpsTargetMatsuData target_jiisiki;
}
