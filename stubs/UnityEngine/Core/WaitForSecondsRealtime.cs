// Stands in for Unity's UnityEngine.WaitForSecondsRealtime.
namespace UnityEngine
{
	/// <summary>Yielded: the coroutine resumes after this many real seconds.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_End;

		/// <summary>Waits the given real seconds.</summary>
		public WaitForSecondsRealtime(float time)
		{
			m_End = Time.realtimeSinceStartup + time;
		}

		/// <summary>True until the time has passed.</summary>
		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < m_End; }
		}
	}
}
