// Stands in for Unity's coroutine scheduler: runs coroutine steps at the points of the frame their yields ask for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each started coroutine in a list and runs it from Start until its first wait;
	/// Host.Step then calls Resume after FixedUpdate, Update and LateUpdate to continue those whose
	/// recorded wait has ended, and a yielded IEnumerator is pushed onto the coroutine's stack and
	/// run in place.
	/// </summary>
	internal static class CoroutineScheduler
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			FixedUpdate,
			Coroutine,
			Operation,
		}

		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			s_Running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in s_Running)
			{
				if (ReferenceEquals(co.m_Owner, owner) && (ReferenceEquals(co, coroutine) || (routine != null && co.m_Routine == routine)))
				{
					co.m_Done = true;
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Running)
			{
				if (ReferenceEquals(co.m_Owner, owner))
				{
					co.m_Done = true;
				}
			}
		}

		internal static void Clear()
		{
			s_Running.Clear();
		}

		/// Runs the coroutine until its next wait (or its end).
		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Done = true;
					break;
				}
				if (co.m_Done)
				{
					break;
				}
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						co.m_Done = true;
					}
					continue;
				}
				if (SetWait(co, top.Current))
				{
					return;
				}
			}
			s_Running.Remove(co);
		}

		/// Records what the coroutine waits for; false when it may go on at once.
		static bool SetWait(Coroutine co, object yielded)
		{
			co.m_WaitFrame = Time.frameCount;
			co.m_WaitFor = yielded;
			if (yielded is WaitForSeconds)
			{
				co.m_Wait = Wait.Seconds;
				co.m_WaitUntil = Time.time + ((WaitForSeconds)yielded).m_Seconds;
			}
			else if (yielded is WaitForEndOfFrame)
			{
				co.m_Wait = Wait.EndOfFrame;
			}
			else if (yielded is WaitForFixedUpdate)
			{
				co.m_Wait = Wait.FixedUpdate;
			}
			else if (yielded is Coroutine)
			{
				co.m_Wait = Wait.Coroutine;
				return !((Coroutine)yielded).m_Done;
			}
			else if (yielded is AsyncOperation)
			{
				co.m_Wait = Wait.Operation;
				return !((AsyncOperation)yielded).isDone;
			}
			else if (yielded is IEnumerator)
			{
				co.m_Stack.Push((IEnumerator)yielded);
				return false;
			}
			else
			{
				co.m_Wait = Wait.NextFrame;
			}
			return true;
		}

		static bool Ready(Coroutine co, Wait phase)
		{
			switch (co.m_Wait)
			{
				case Wait.EndOfFrame:
				case Wait.FixedUpdate:
					return phase == co.m_Wait;
				case Wait.Seconds:
					return phase == Wait.NextFrame && co.m_WaitFrame < Time.frameCount && Time.time >= co.m_WaitUntil;
				case Wait.Coroutine:
					return phase == Wait.NextFrame && ((Coroutine)co.m_WaitFor).m_Done;
				case Wait.Operation:
					return phase == Wait.NextFrame && ((AsyncOperation)co.m_WaitFor).isDone;
				default:
					return phase == Wait.NextFrame && co.m_WaitFrame < Time.frameCount;
			}
		}

		/// Resumes the coroutines whose wait ends at this point of the frame (NextFrame: after Update).
		internal static void Resume(Wait phase)
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (!co.m_Done && Ready(co, phase))
				{
					Advance(co);
				}
			}
			s_Running.RemoveAll(co => co.m_Done);
		}
	}
}
