// Stands in for Unity's UnityEngine.AsyncOperation: progress of a background load.
using System;

namespace UnityEngine
{
	/// <summary>A background operation; yielded, the coroutine resumes once it is done.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		/// <summary>True once finished.</summary>
		public bool isDone
		{
			get { return m_IsDone; }
		}

		/// <summary>0 to 1; a scene load held by allowSceneActivation stops at 0.9.</summary>
		public float progress
		{
			get { return m_Progress; }
		}

		/// <summary>A scene load activates the scene only while this is true.</summary>
		public bool allowSceneActivation { get; set; } = true;

		/// <summary>Raised when the operation finishes.</summary>
		public event Action<AsyncOperation> completed;

		/// Marks the operation finished (progress 1) and raises completed.
		internal void Complete()
		{
			m_Progress = 1f;
			m_IsDone = true;
			if (completed != null)
			{
				completed(this);
			}
		}
	}
}
