// Stands in for Unity's UnityEngine.Coroutine: a running coroutine; yielded, the caller waits for it to end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A coroutine started by a MonoBehaviour.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal CoroutineScheduler.Wait m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal object m_WaitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_Stack.Push(routine);
		}
	}
}
