// Stands in for Unity's UnityEngine.YieldInstruction: base of the waits a coroutine can yield.
namespace UnityEngine
{
	/// <summary>Base of the engine's yield instructions.</summary>
	public class YieldInstruction
	{
	}
}
