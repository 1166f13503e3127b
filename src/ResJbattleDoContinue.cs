/// <summary>
/// Continue response returning the updated coin and continue_num values.
/// </summary>
[System.Serializable]
public class ResJbattleDoContinue : ResBase
{
	public int coin;
	public int continue_num;
}
