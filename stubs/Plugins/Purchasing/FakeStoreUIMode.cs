// Stands in for Unity IAP (UnityEngine.Purchasing): the fake store's dialog modes (no dialog is shown here).
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// How the fake store would ask.
	/// </summary>
	public enum FakeStoreUIMode
	{
		/// <summary>No dialog.</summary>
		Default,
		/// <summary>A buy or cancel dialog.</summary>
		StandardUser,
		/// <summary>A dialog that picks the outcome.</summary>
		DeveloperUser,
	}
}
