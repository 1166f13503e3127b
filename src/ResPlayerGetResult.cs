/// <summary>
/// Result response with dist_sum, coin_pay, coin_free and continue_num counts.
/// </summary>
[System.Serializable]
public class ResPlayerGetResult : ResBase
{
	public int dist_sum;
	public int coin_pay;
	public int coin_free;
	public int continue_num;
}
