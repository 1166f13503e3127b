// Stands in for Unity's UnityEngine.WaitForFixedUpdate.
namespace UnityEngine
{
	/// <summary>Yielded: the coroutine resumes after the next FixedUpdate.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
