// Stands in for Unity's UnityEngine.WaitForEndOfFrame.
namespace UnityEngine
{
	/// <summary>Yielded: the coroutine resumes at the end of this frame.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
