// Stands in for Unity IAP (UnityEngine.Purchasing): the store module; it keeps the fake store mode only.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The store module.
	/// </summary>
	public class StandardPurchasingModule
	{
		/// <summary>
		/// The fake store's dialog mode.
		/// </summary>
		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		/// <summary>
		/// A module.
		/// </summary>
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
