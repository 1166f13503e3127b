// Stands in for Unity IAP (UnityEngine.Purchasing): what the listener did with a purchase.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Whether a purchase is finished or awaits ConfirmPendingPurchase.
	/// </summary>
	public enum PurchaseProcessingResult
	{
		/// <summary>Finished.</summary>
		Complete,
		/// <summary>Awaits ConfirmPendingPurchase.</summary>
		Pending,
	}
}
