// Stands in for Unity's UnityEngine.WaitUntil.
using System;

namespace UnityEngine
{
	/// <summary>Yielded: the coroutine waits until the predicate is true.</summary>
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		/// <summary>Waits until predicate returns true.</summary>
		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		/// <summary>Not the predicate.</summary>
		public override bool keepWaiting
		{
			get { return !m_Predicate(); }
		}
	}
}
