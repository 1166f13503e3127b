// Stands in for Unity IAP (UnityEngine.Purchasing): a product; it carries a receipt only after a test approved its purchase.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product the store sells.
	/// </summary>
	public class Product
	{
		/// <summary>
		/// What the product is.
		/// </summary>
		public ProductDefinition definition { get; private set; }

		/// <summary>
		/// Its store listing.
		/// </summary>
		public ProductMetadata metadata { get; private set; }

		/// <summary>
		/// Whether it can be bought.
		/// </summary>
		public bool availableToPurchase { get; private set; }

		/// <summary>
		/// The receipt of its last purchase, or null.
		/// </summary>
		public string receipt { get; internal set; }

		/// <summary>
		/// The transaction id of its last purchase, or null.
		/// </summary>
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
			availableToPurchase = true;
		}
	}
}
