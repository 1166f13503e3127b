// Stands in for Unity's UnityEngine.CustomYieldInstruction.
using System.Collections;

namespace UnityEngine
{
	/// <summary>Yielded: the coroutine waits while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		/// <summary>True while the coroutine should keep waiting.</summary>
		public abstract bool keepWaiting { get; }

		/// <summary>Null.</summary>
		public object Current
		{
			get { return null; }
		}

		/// <summary>keepWaiting.</summary>
		public bool MoveNext()
		{
			return keepWaiting;
		}

		/// <summary>Nothing.</summary>
		public void Reset()
		{
		}
	}
}
