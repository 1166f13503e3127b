// Stands in for Unity's UnityEngine.WaitWhile.
using System;

namespace UnityEngine
{
	/// <summary>Yielded: the coroutine waits while the predicate is true.</summary>
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		/// <summary>Waits while predicate returns true.</summary>
		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		/// <summary>The predicate.</summary>
		public override bool keepWaiting
		{
			get { return m_Predicate(); }
		}
	}
}
