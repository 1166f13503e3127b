// Stands in for Unity IAP (UnityEngine.Purchasing): a product's store listing; with no store the price is 0.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product's price as the store lists it.
	/// </summary>
	public class ProductMetadata
	{
		/// <summary>
		/// The price (0: no store lists one).
		/// </summary>
		public decimal localizedPrice { get; private set; }

		/// <summary>
		/// The price as text.
		/// </summary>
		public string localizedPriceString { get; private set; } = "0";
	}
}
