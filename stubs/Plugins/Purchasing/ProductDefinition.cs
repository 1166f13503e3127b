// Stands in for Unity IAP (UnityEngine.Purchasing): what a product is.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product's id and kind.
	/// </summary>
	public class ProductDefinition
	{
		/// <summary>
		/// The product id.
		/// </summary>
		public string id { get; private set; }

		/// <summary>
		/// The id in the store (here the product id: there is no store).
		/// </summary>
		public string storeSpecificId { get; private set; }

		/// <summary>
		/// The kind of product.
		/// </summary>
		public ProductType type { get; private set; }

		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			storeSpecificId = id;
			this.type = type;
		}
	}
}
