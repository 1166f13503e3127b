// Stands in for Unity IAP (UnityEngine.Purchasing): why a purchase failed.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Why a purchase failed.
	/// </summary>
	public enum PurchaseFailureReason
	{
		/// <summary>Purchasing is not available.</summary>
		PurchasingUnavailable,
		/// <summary>A purchase of the product is still pending.</summary>
		ExistingPurchasePending,
		/// <summary>The product cannot be bought.</summary>
		ProductUnavailable,
		/// <summary>The user cancelled.</summary>
		UserCancelled,
		/// <summary>The transaction was already made.</summary>
		DuplicateTransaction,
	}
}
