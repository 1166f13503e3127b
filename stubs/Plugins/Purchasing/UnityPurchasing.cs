// Stands in for Unity IAP (UnityEngine.Purchasing): starts the store. Here the store is StandInStore: it answers every purchase unpaid.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Starts the store.
	/// </summary>
	public static class UnityPurchasing
	{
		/// <summary>
		/// Makes the store with the builder's products and tells the listener it is ready.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, builder.m_Products);
			listener.OnInitialized(store, store);
		}
	}
}
