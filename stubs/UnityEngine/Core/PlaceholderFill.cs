// Stands in for what a Unity scene or prefab would have held: core's side of the placeholder filling.
// The UI/devices part (stubs/UnityEngine/Placeholder.cs) implements FillImpl.
namespace UnityEngine
{
	internal static partial class Placeholder
	{
		/// Fills each null serialized reference of c with a blank placeholder (implemented beside the UI classes).
		static partial void FillImpl(Component c);

		internal static void Fill(Component c)
		{
			FillImpl(c);
		}
	}
}
