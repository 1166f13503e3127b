// Stands in for Unity IAP (UnityEngine.Purchasing): why initialisation failed (the stand-in never fails).
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Why initialisation failed.
	/// </summary>
	public enum InitializationFailureReason
	{
		/// <summary>Purchasing is not available.</summary>
		PurchasingUnavailable,
		/// <summary>No product could be got.</summary>
		NoProductsAvailable,
		/// <summary>The store does not know the app.</summary>
		AppNotKnown,
	}
}
