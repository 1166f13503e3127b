// Stands in for Unity IAP (UnityEngine.Purchasing): the App Store extension.
using System;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// App Store calls.
	/// </summary>
	public interface IAppleExtensions
	{
		/// <summary>
		/// Restores earlier purchases; the callback gets whether it worked.
		/// </summary>
		void RestoreTransactions(Action<bool> callback);
	}
}
