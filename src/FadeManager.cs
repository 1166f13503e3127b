using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using calvonor;

/// <summary>
/// 画面フェード管理
/// A full-screen image: OUT covers the screen with the fade colour, IN uncovers it; the finish
/// action runs once the fade has ended.
/// </summary>
public class FadeManager : SingletonMono<FadeManager>
{

	/// <summary>フェードの種類</summary>
	public enum Type
	{
		/// <summary>フェードイン(画面を表示する)</summary>
		IN,
		/// <summary>フェードアウト(画面を覆う)</summary>
		OUT,
		/// <summary>黒でフェードアウト</summary>
		BLACK_OUT,
		/// <summary>黒で素早くフェードアウト</summary>
		BLACK_IN_OUT_FAST,
	}

	/// <summary>フェード画像</summary>
	[SerializeField, Tooltip("フェード画像")]
	private Image m_Image;

	/// <summary>フェード時間</summary>
	[SerializeField, Tooltip("フェード時間")]
	private float m_FadeTime = 0.5f;

	/// <summary>素早いフェード時間</summary>
	[SerializeField, Tooltip("素早いフェード時間")]
	private float m_FastFadeTime = 0.2f;

	/// <summary>再生中のフェード</summary>
	private Coroutine m_Coroutine;

	/// <summary>初期化</summary>
	protected override void InitializeSingleton()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>フェード再生</summary>
	public void Play(Type type, UnityAction onFinish = null)
	{
		Play(type, (type == Type.BLACK_IN_OUT_FAST) ? m_FastFadeTime : m_FadeTime, onFinish);
	}

	/// <summary>フェード時間を指定してフェード再生</summary>
	public void Play(Type type, float time, UnityAction onFinish = null)
	{
		// A fade started before this one ends is replaced; its finish action does not run.
		if (m_Coroutine != null)
		{
			StopCoroutine(m_Coroutine);
		}
		if (type == Type.BLACK_OUT || type == Type.BLACK_IN_OUT_FAST)
		{
			SetColor(Color.black);
		}
		// A fade hidden with Off is shown again by the next fade.
		On();
		m_Coroutine = StartCoroutine(CoPlay((type == Type.IN) ? 1.0f : 0.0f, (type == Type.IN) ? 0.0f : 1.0f, time, onFinish));
	}

	/// <summary>フェード処理</summary>
	private IEnumerator CoPlay(float from, float to, float time, UnityAction onFinish)
	{
		float elapsed = 0.0f;
		while (elapsed < time)
		{
			SetAlpha(Mathf.Lerp(from, to, elapsed / time));
			yield return null;
			elapsed += Time.deltaTime;
		}
		SetAlpha(to);
		m_Coroutine = null;

		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>フェード色を設定 ※アルファは現在の値を保つ</summary>
	public void SetColor(Color color)
	{
		color.a = m_Image.color.a;
		m_Image.color = color;
	}

	/// <summary>フェード色を取得</summary>
	public Color GetColor()
	{
		return m_Image.color;
	}

	/// <summary>フェードを表示</summary>
	public void On()
	{
		m_Image.enabled = true;
	}

	/// <summary>フェードを非表示(退避)</summary>
	public void Off()
	{
		m_Image.enabled = false;
	}

	/// <summary>アルファを設定</summary>
	private void SetAlpha(float alpha)
	{
		Color color = m_Image.color;
		color.a = alpha;
		m_Image.color = color;
	}
}
