/*
 * Shows a small map panel with one marker placed from a latitude/longitude pair, plays an in
 * animation, holds, plays an out animation and then hides itself. Play places a dispatch marker.
 * PlayAppear places a target marker whose own animation starts only after the panel's in
 * animation, and it calls an optional callback once the panel is hidden. Both entry points first
 * destroy any earlier marker and stop running coroutines, so a new call cuts an older sequence
 * short and its callback never runs.
 */
using calvonor;
using System.Collections;
using UnityEngine;

public class HelloWalkMap : MonoBehaviour
{
	/// <summary>
	/// 左下緯度
	/// </summary>
	[SerializeField, Tooltip("左下緯度")] private double m_SLat;
	/// <summary>
	/// 左下経度
	/// </summary>
	[SerializeField, Tooltip("左下経度")] private double m_SLng;

	/// <summary>
	/// 右下緯度
	/// </summary>
	[SerializeField, Tooltip("右下緯度")] private double m_ELat;
	/// <summary>
	/// 右下経度
	/// </summary>
	[SerializeField, Tooltip("右下経度")] private double m_ELng;

	/// <summary>
	/// 表示インターバル
	/// </summary>
	[SerializeField, Tooltip("インターバル")] private float m_Interval;

	/// <summary>
	/// マップ
	/// </summary>
	[SerializeField, Tooltip("マップ")] private RectTransform m_Map;

    /// <summary>
	/// マーカープレハブ
	/// </summary>
	[SerializeField, Tooltip("マーカープレハブ")] private DispatchMarker m_MarkerPrefab;

	/// <summary>
	/// ターゲット表示マーカープレハブ
	/// </summary>
	[SerializeField, Tooltip("目標表示マーカープレハブ")] private TargetAppearMarker m_TargetMarkerPrefab;

	/// <summary>
	/// アニメーター
	/// </summary>
	[SerializeField, Tooltip("アニメーター")] private Animator m_Animator;

	/// <summary>
	/// Trigger hashes are computed once. In drives Play, Jiishiki drives PlayAppear, and Out ends
	/// both.
	/// </summary>
	private static readonly int ANIM_TRIGGER_IN = Animator.StringToHash("In");
	private static readonly int ANIM_TRIGGER_OUT = Animator.StringToHash("Out");
	private static readonly int ANIM_TRIGGER_JIISIKI = Animator.StringToHash("Jiishiki");

	private DispatchMarker m_Marker;
	private TargetAppearMarker m_TargetMarker;

	private UnityEngine.Events.UnityAction m_AppearAnimFinishAction;

	public void Play(double lat, double lng, int matsuId, HakenManager.eStat stat, bool sameStartAndGoal)
	{
		// Clears the previous marker first, so only the marker created by this call is on the map.
		DeleteMarker();
		// The object must be active before StartCoroutine below, because Unity does not start
		// coroutines on an inactive object.
		gameObject.SetActive(true);
		// Clearing every trigger and rewinding keeps a trigger left from an interrupted sequence
		// from firing at once.
		m_Animator.ResetTrigger(ANIM_TRIGGER_IN);
		m_Animator.ResetTrigger(ANIM_TRIGGER_JIISIKI);
		m_Animator.ResetTrigger(ANIM_TRIGGER_OUT);
		m_Animator.SetTime(0);
		// Clamps into the configured rectangle so the marker never lands outside the map; for
		// example, a latitude below m_SLat is pinned to the bottom edge.
		if (lat < m_SLat)
		{
			lat = m_SLat;
		}
		if (lat > m_ELat)
		{
			lat = m_ELat;
		}
		if (lng < m_SLng)
		{
			lng = m_SLng;
		}
		if (lng > m_ELng)
		{
			lng = m_ELng;
		}
		// Normalises to 0..1 across the rectangle. With m_SLat 35.0, m_ELat 36.0 and lat 35.75,
		// the result is 0.75.
		lat = (lat - m_SLat) / (m_ELat - m_SLat);
		lng = (lng - m_SLng) / (m_ELng - m_SLng);
		float x, y;
		// Subtracting 0.5 makes the rectangle's middle 0, then the map size scales it. With 0.75
		// on a map 400 high, y = 400 * 0.25 = 100 units above the map's pivot.
		x = (float)(m_Map.sizeDelta.x * (lng - 0.5f));
		y = (float)(m_Map.sizeDelta.y * (lat - 0.5f));
		m_Marker = Instantiate(m_MarkerPrefab, m_Map, false);
		m_Marker.Setup(matsuId);
		m_Marker.IconChange(stat, sameStartAndGoal);
		m_Marker.Selected(true);
		m_Marker.transform.SetLocalPosition(x, y, 0f);
		SingletonMono<AudioManager>.instance.PlaySe(SeId.HELLOWALK_MAP_IN);
		StopAllCoroutines();
		StartCoroutine(CoPlay(ANIM_TRIGGER_IN));
	}

	public void PlayAppear(double lat, double lng, int matsuId, UnityEngine.Events.UnityAction FinishAction = null)
	{
		DeleteMarker();
		gameObject.SetActive(true);
		m_Animator.ResetTrigger(ANIM_TRIGGER_IN);
		m_Animator.ResetTrigger(ANIM_TRIGGER_JIISIKI);
		m_Animator.ResetTrigger(ANIM_TRIGGER_OUT);
		m_Animator.SetTime(0);
		if (lat < m_SLat)
		{
			lat = m_SLat;
		}
		if (lat > m_ELat)
		{
			lat = m_ELat;
		}
		if (lng < m_SLng)
		{
			lng = m_SLng;
		}
		if (lng > m_ELng)
		{
			lng = m_ELng;
		}
		lat = (lat - m_SLat) / (m_ELat - m_SLat);
		lng = (lng - m_SLng) / (m_ELng - m_SLng);
		float x, y;
		x = (float)(m_Map.sizeDelta.x * (lng - 0.5f));
		y = (float)(m_Map.sizeDelta.y * (lat - 0.5f));
		m_TargetMarker = Instantiate(m_TargetMarkerPrefab, m_Map, false);
		m_TargetMarker.Setup(matsuId);
		m_TargetMarker.transform.SetLocalPosition(x, y, 0f);
		// The target marker's animation is frozen here; CoPlayAppear resumes it once the panel's
		// in animation has finished.
		m_TargetMarker.StopAnim();
		SingletonMono<AudioManager>.instance.PlaySe(SeId.HELLOWALK_MAP_IN);

		// Kept in a field because CoPlayAppear reads it only at its end; a later PlayAppear
		// overwrites it.
		m_AppearAnimFinishAction = FinishAction;
		StopAllCoroutines();
		StartCoroutine(CoPlayAppear(ANIM_TRIGGER_JIISIKI));
	}

	private IEnumerator CoPlay(int inAnimTrigger)
	{
		m_Animator.ResetTrigger(inAnimTrigger);
		m_Animator.ResetTrigger(ANIM_TRIGGER_OUT);
		m_Animator.SetTime(0);
		m_Animator.SetTrigger(inAnimTrigger);
		// Waits one frame so the animator has applied the trigger before WaitForAnimation starts
		// watching it.
		yield return null;
		yield return new WaitForAnimation(m_Animator);
		// A zero or negative interval skips the hold, so the out animation follows the in
		// animation directly.
		if (m_Interval > 0)
		{
			yield return new WaitForSeconds(m_Interval);
		}
		SingletonMono<AudioManager>.instance.PlaySe(SeId.HELLOWALK_MAP_OUT);
		m_Animator.SetTrigger(ANIM_TRIGGER_OUT);
		yield return null;
		yield return new WaitForAnimation(m_Animator);
		gameObject.SetActive(false);
	}

	private IEnumerator CoPlayAppear(int inAnimTrigger)
	{
		m_Animator.ResetTrigger(inAnimTrigger);
		m_Animator.ResetTrigger(ANIM_TRIGGER_OUT);
		m_Animator.SetTime(0);
		m_Animator.SetTrigger(inAnimTrigger);
		yield return null;
		yield return new WaitForAnimation(m_Animator);
		if (m_TargetMarker != null)
		{
			m_TargetMarker.StartAnim();
		}
		if (m_Interval > 0)
		{
			yield return new WaitForSeconds(m_Interval);
		}
		SingletonMono<AudioManager>.instance.PlaySe(SeId.HELLOWALK_MAP_OUT);
		m_Animator.SetTrigger(ANIM_TRIGGER_OUT);
		yield return null;
		yield return new WaitForAnimation(m_Animator);
		gameObject.SetActive(false);

		// The callback runs only after the panel has been set inactive, so callers see it hidden.
		if (m_AppearAnimFinishAction != null)
		{
			m_AppearAnimFinishAction();
		}
	}

	/// <summary>
	/// Destroys whichever markers exist and nulls the fields, leaving both empty for the next
	/// placement.
	/// </summary>
	private void DeleteMarker()
	{
		if (m_Marker != null)
		{
			Destroy(m_Marker.gameObject);
			m_Marker = null;
		}
		if (m_TargetMarker != null)
		{
			Destroy(m_TargetMarker.gameObject);
			m_TargetMarker = null;
		}
	}
}
