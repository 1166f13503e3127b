// Stands in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0>: runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>An event that calls its listeners in the order they were added.</summary>
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized]
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		/// <summary>Adds a listener.</summary>
		public void AddListener(UnityAction call)
		{
			m_Listeners.Add(call);
		}

		/// <summary>Calls the listeners.</summary>
		public void Invoke()
		{
			foreach (UnityAction call in m_Listeners.ToArray())
			{
				call();
			}
		}
	}

	/// <summary>An event with one argument that calls its listeners in the order they were added.</summary>
	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized]
		readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

		/// <summary>Adds a listener.</summary>
		public void AddListener(UnityAction<T0> call)
		{
			m_Listeners.Add(call);
		}

		/// <summary>Calls the listeners with arg0.</summary>
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}
