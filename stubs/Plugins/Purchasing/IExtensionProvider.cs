// Stands in for Unity IAP (UnityEngine.Purchasing): access to store-specific extensions.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Gives store-specific extensions.
	/// </summary>
	public interface IExtensionProvider
	{
		/// <summary>
		/// The extension of the type asked.
		/// </summary>
		T GetExtension<T>();
	}
}
