/*
 * Maps caller ids to Animator trigger ids and fires them, tracking whether a triggered animation
 * is still running. Play sets the trigger, raises the playing flag and restarts a single check
 * coroutine. That coroutine waits two frames and then a WaitForAnimation, clears the flag, runs
 * the finish callback and then starts the next request queued by PlayAdd. Setup should come before
 * Play, because Play calls SetTrigger on the stored animator.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class AnimTriggerController : MonoBehaviour {
	/// <summary>
	/// Pairs a caller id with the integer trigger passed to Animator.SetTrigger, for Setup's
	/// parameter list.
	/// </summary>
	public class TriggerInfo
	{
		public int id;
		public int trigger;
		public TriggerInfo(int i_id, int i_trigger)
		{
			id = i_id;
			trigger = i_trigger;
		}
	}

	[System.Serializable]
	public class NextAnim
	{
		public int id;
		public UnityAction finish;
		/// <summary>
		/// Evaluated only when the entry reaches the front of the queue; returning false discards
		/// the entry.
		/// </summary>
		public DelegateRetBool isPlay;
	}

	public delegate bool DelegateRetBool();

	Animator m_Animator;
	/// <summary>
	/// Caller id to trigger value; the first registration of an id wins.
	/// </summary>
	Dictionary<int, int> m_Triggers = new Dictionary<int, int>();

	int m_LastAnimId = -1;
	bool m_IsPlay;

	Coroutine m_CheckCoroutine;

	List<NextAnim> m_NextAnimList = new List<NextAnim>();

	public bool isPlay { get { return m_IsPlay; } }
	public int lastPlayAnimId { get { return m_LastAnimId; } }


	public void Setup(Animator i_animator, params TriggerInfo[] i_triggerInfo)
	{
		m_Animator = i_animator;
		
		/// ビヘイビアリバインド
		m_Animator.Rebind();

		var numInfo = i_triggerInfo.Length;
		for (int i = 0; i < numInfo; i++)
		{
			AddTrigger(i_triggerInfo[i].id, i_triggerInfo[i].trigger);			
		}
	}

	public void AddTrigger(int i_id, int i_trigger)
	{
		// A duplicate id is ignored, so a later call cannot replace an existing trigger.
		if (!m_Triggers.ContainsKey(i_id)) {
			m_Triggers.Add(i_id, i_trigger);
		}
	}

	public void Play(int i_id, UnityAction i_finishAction = null)
	{
		/// ビヘイビアリバインド
		if (m_Animator != null && !m_Animator.isInitialized) {
			m_Animator.Rebind();
		}

		if (m_Triggers.ContainsKey(i_id)) {
			m_LastAnimId = i_id;
			m_Animator.SetTrigger(m_Triggers[i_id]);
			m_IsPlay = true;

			// Only one check runs at a time; the stopped coroutine's finish callback never fires
			// and it no longer drains the queue.
			if (m_CheckCoroutine != null) 
			{
				StopCoroutine(m_CheckCoroutine);
			}
			m_CheckCoroutine = StartCoroutine(CoCheckAnimEnd(i_finishAction));
		} else {
			Debug.Log("not play animation. id:" + i_id);
		}
	}

	public void PlayAdd(int i_id, UnityAction i_finishAction = null, DelegateRetBool i_isPlay = null)
	{
		if (m_IsPlay) {
			NextAnim next = new NextAnim();
			next.id = i_id;
			next.finish = i_finishAction;
			// With no predicate, the queued entry always plays when reached.
			next.isPlay = i_isPlay == null ? () => { return true; } :i_isPlay;
			m_NextAnimList.Add(next);
		} else {
			Play(i_id, i_finishAction);
		}
	}

	IEnumerator CoCheckAnimEnd(UnityAction i_finishAction = null)
	{
		yield return null;
		yield return null;
		var playStateInfo = new WaitForAnimation(m_Animator, 0);
		yield return playStateInfo;
		// Cleared before the callback, so a PlayAdd inside the callback plays at once instead of
		// queueing.
		m_IsPlay = false;
		if (i_finishAction != null) 
		{
			i_finishAction();
		}

		// Pops entries until a predicate returns true, so [A false, B true, C] drops A, plays B
		// and leaves C for B's own check; that Play replaces any animation the callback just
		// started.
		while (m_NextAnimList.Count > 0) {
			var next = m_NextAnimList[0];
			m_NextAnimList.RemoveAt(0);
			if (next.isPlay()) {
				Play(next.id, next.finish);
				break;
			}
		}
	}
}
