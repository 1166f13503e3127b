/*
 * Animates the capture-range marker. On Start it caches the renderer and its material color, then
 * either loops a pulse or holds the color at half alpha. Each pulse grows x and z from zero back
 * to the starting scale while fading the color to transparent, both over m_AnimTime, then waits
 * m_WaitTime before repeating.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 捕獲範囲を管理するクラスです.
/// </summary>
public class UICaptureRange : MonoBehaviour
{
	public float m_WaitTime;
	public float m_AnimTime;
	public bool m_IsAnim;

	private Renderer m_Rend;
	private Color m_Color = Color.clear;

	private void Start()
	{
		m_Rend = transform.gameObject.GetComponent<Renderer>();
		m_Color = m_Rend.material.color;
		if (m_IsAnim)
		{
			StartCoroutine(CoCaptureRangeAnimation());
		}
		else
		{
			m_Rend.material.color = new Color(m_Color.r, m_Color.g, m_Color.b, 0.5f);
		}
	}

	/// <summary>
	/// 範囲をアニメーションさせるコルーチンです.
	/// </summary>
	private IEnumerator CoCaptureRangeAnimation()
	{
		while (true)
		{
			StartCoroutine(CoLerpColor(m_AnimTime));
			yield return CoLerpScale(m_AnimTime);
			yield return new WaitForSeconds(m_WaitTime);
		}
	}

	/// <summary>
	/// 大きさ.
	/// </summary>
	private IEnumerator CoLerpScale(float i_time)
	{
		float elapsedTime = 0f;
		Vector3 current = new Vector3(0f, transform.localScale.y, 0f);
		// The target is read from the current scale, which each pulse ends on, so every pulse
		// returns to the same size.
		Vector3 target = transform.localScale;
		transform.localScale = current;
		// Lerp clamps its factor, so the loop stops on the frame elapsedTime reaches i_time.
		while (transform.localScale != target)
		{
			transform.localScale = Vector3.Lerp(current, target, elapsedTime / i_time);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// 色.
	/// </summary>
	private IEnumerator CoLerpColor(float i_time)
	{
		float elapsedTime = 0f;
		Color current = m_Color;
		Color target = new Color(m_Color.r, m_Color.g, m_Color.b, 0.0f);
		m_Rend.material.color = m_Color;
		while (m_Rend.material.color != target)
		{
			m_Rend.material.color = Color.Lerp(current, target, elapsedTime / i_time);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}
}
