/*
 * When enabled, waits until the first particle system found in its hierarchy, children included,
 * stops being alive, then destroys the object; OnDestroy fires onDestroy.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroyParticleSystem : MonoBehaviour
{
	public UnityEngine.Events.UnityAction onDestroy;

	void OnEnable()
	{
		StartCoroutine(CoParticleWorking());
	}

	void OnDestroy()
	{
		if ( onDestroy!=null ){
			onDestroy();
		}
	}

	IEnumerator CoParticleWorking()
	{
		var ps = gameObject.GetComponentInChildren<ParticleSystem>();

		yield return new WaitWhile( () => ps.IsAlive(true));

		Destroy(gameObject);
	}
}
