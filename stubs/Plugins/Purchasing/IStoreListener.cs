// Stands in for Unity IAP (UnityEngine.Purchasing): what the store calls back (PurchaseManager implements it).
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Receives the store's answers.
	/// </summary>
	public interface IStoreListener
	{
		/// <summary>
		/// The store is ready.
		/// </summary>
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		/// <summary>
		/// The store could not start.
		/// </summary>
		void OnInitializeFailed(InitializationFailureReason error);

		/// <summary>
		/// A purchase was paid.
		/// </summary>
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		/// <summary>
		/// A purchase failed.
		/// </summary>
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}
}
