/// <summary>
/// Continue-check response with coin, continue_coin and continue_num counts.
/// </summary>
[System.Serializable]
public class ResJbattleCheckContinue : ResBase
{
	public int coin;
	public int continue_coin;
	public int continue_num;
}
