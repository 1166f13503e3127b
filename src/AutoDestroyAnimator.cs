/*
 * Each time the object is enabled, a coroutine finds the first Animator in its children and skips
 * one frame. It then waits on a WaitForAnimation built from that animator and 0. Finally it calls
 * onAnimFinished and destroys the object, whose OnDestroy then calls onDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class AutoDestroyAnimator : MonoBehaviour
{
	public UnityAction onAnimFinished;
	public UnityAction onDestroy;

	private void OnEnable()
	{
		this.StartCoroutine(this.CoAnimatorWorking());
	}

	private void OnDestroy()
	{
		if (this.onDestroy != null) { this.onDestroy(); }
	}

	private IEnumerator CoAnimatorWorking()
	{
		var animator = this.gameObject.GetComponentInChildren<Animator>();
		yield return null;
		yield return new WaitForAnimation(animator, 0);
		if (this.onAnimFinished != null) { this.onAnimFinished(); }
		Destroy(this.gameObject);
	}
}
