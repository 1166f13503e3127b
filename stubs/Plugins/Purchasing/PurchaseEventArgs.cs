// Stands in for Unity IAP (UnityEngine.Purchasing): the product of a completed purchase.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A completed purchase.
	/// </summary>
	public class PurchaseEventArgs
	{
		/// <summary>
		/// The product bought.
		/// </summary>
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}
}
