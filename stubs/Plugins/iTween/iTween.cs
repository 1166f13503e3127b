// Stands in for iTween (the tweening library): MoveTo moves a GameObject to a world position over
// the time given, eased, one step each frame.
using System.Collections;
using UnityEngine;

/// <summary>
/// A move running on its target GameObject; it removes itself when the time is up.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// The easing curves.
	/// </summary>
	public enum EaseType
	{
		/// <summary>Exponential ease in and out.</summary>
		easeInOutExpo,
	}

	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Time;
	private float m_Elapsed;

	/// <summary>
	/// Makes a Hashtable from name, value pairs.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Moves target to args["position"] over args["time"] seconds; a new move replaces the one
	/// running on the same target.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
		{
			running.enabled = false;
			Destroy(running);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.m_From = target.transform.position;
		tween.m_To = (Vector3)args["position"];
		tween.m_Time = (float)args["time"];
	}

	private void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed >= m_Time)
		{
			transform.position = m_To;
			enabled = false;
			Destroy(this);
			return;
		}
		transform.position = Vector3.Lerp(m_From, m_To, EaseInOutExpo(m_Elapsed / m_Time));
	}

	private static float EaseInOutExpo(float t)
	{
		if (t < 0.5f)
		{
			return 0.5f * Mathf.Pow(2f, 10f * (2f * t - 1f));
		}
		return 0.5f * (2f - Mathf.Pow(2f, -10f * (2f * t - 1f)));
	}
}
