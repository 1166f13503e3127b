// Stands in for Unity IAP (UnityEngine.Purchasing): the store's purchase calls.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Starts and confirms purchases.
	/// </summary>
	public interface IStoreController
	{
		/// <summary>
		/// The products.
		/// </summary>
		ProductCollection products { get; }

		/// <summary>
		/// Starts a purchase; the answer comes to the listener.
		/// </summary>
		void InitiatePurchase(Product product);

		/// <summary>
		/// Finishes a purchase left pending.
		/// </summary>
		void ConfirmPendingPurchase(Product product);
	}
}
