// Test hook of the billing stand-in (not part of Unity IAP): only a test's own call may make the
// stand-in store approve a purchase. Nothing in the game or the start calls it.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Lets a test approve one purchase.
	/// </summary>
	public static class StoreStandIn
	{
		private static string s_ApprovedReceipt;

		/// <summary>
		/// For tests only: the next purchase is paid, with this receipt (null takes the approval back).
		/// </summary>
		public static void ApproveNextPurchaseForTest(string receipt)
		{
			s_ApprovedReceipt = receipt;
		}

		/// <summary>
		/// The approved receipt, once; null when no purchase was approved.
		/// </summary>
		internal static string TakeApproval()
		{
			string receipt = s_ApprovedReceipt;
			s_ApprovedReceipt = null;
			return receipt;
		}
	}
}
