// Stands in for Unity's UnityEngine.WaitForSeconds.
namespace UnityEngine
{
	/// <summary>Yielded: the coroutine resumes after this many scaled seconds.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		/// <summary>Waits the given seconds.</summary>
		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}
}
