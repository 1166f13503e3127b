// -------------------------------------------------
// define : ガチャの種類
// -------------------------------------------------
public enum GachaType
{
	/// <summary>
	/// Odd values are single draws, even values ten draws, paired by currency.
	/// </summary>
	CoinGachaSingle   = 1,  //! 単発(コイン)
	CoinGachaTen      = 2,  //! 10連(コイン)
	TicketGachaSingle = 3,  //! 単発(ガチャチケ)
	TicketGachaTen    = 4,  //! 10連(ガチャチケ)
}
