// Stands in for Unity IAP (UnityEngine.Purchasing): collects the products to initialise with.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The products to initialise with.
	/// </summary>
	public class ConfigurationBuilder
	{
		internal readonly List<Product> m_Products = new List<Product>();

		/// <summary>
		/// A builder for the module.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// Adds a product.
		/// </summary>
		public void AddProduct(string id, ProductType type, IDs storeIDs)
		{
			m_Products.Add(new Product(new ProductDefinition(id, type)));
		}
	}
}
