// Stands in for Unity IAP (UnityEngine.Purchasing): the products the store knows.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The store's products.
	/// </summary>
	public class ProductCollection
	{
		private readonly List<Product> m_Products;

		internal ProductCollection(List<Product> products)
		{
			m_Products = products;
		}

		/// <summary>
		/// The product with the id, or null.
		/// </summary>
		public Product WithID(string id)
		{
			return m_Products.Find(p => p.definition.id == id);
		}
	}
}
