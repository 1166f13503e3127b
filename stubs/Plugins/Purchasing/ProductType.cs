// Stands in for Unity IAP (UnityEngine.Purchasing): the kinds of product.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The kind of a product.
	/// </summary>
	public enum ProductType
	{
		/// <summary>Bought again and again.</summary>
		Consumable,
		/// <summary>Bought once.</summary>
		NonConsumable,
		/// <summary>Renewed by period.</summary>
		Subscription,
	}
}
