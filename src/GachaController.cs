/*
 * Sets up the gacha scene on start: it hides the network indicator and then fades in, shows the
 * Ops footer, plays the shop BGM, and hands the animation manager to GachaManager. The back button
 * fades out and, once the fade completes, loads the Ops scene.
 */
using UnityEngine;

/// <summary>
/// ガチャシーン管理
/// </summary>
public class GachaController : MonoBehaviour
{
	[SerializeField, Tooltip("ガチャUI管理")]
	GachaManager						m_GachaMng;

	[SerializeField, Tooltip("ガチャ演出アニメーション管理")]
	GachaAnimManager					m_GachaAnim;

	/// <summary>
	/// 起動時呼出関数
	/// </summary>
	void Start()
	{
		// NWインジケータを消す
		calvonor.SingletonMono<NetworkIndicator>.instance.Undisp(() =>
		{
			calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN);
		});

		// フッター再生
		calvonor.SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Ops);

		// BGM再生
		calvonor.SingletonMono<AudioManager>.instance.PlayBgm(BgmId.SHOP);

		//ガチャスクロール生成
		m_GachaMng.Setup(m_GachaAnim);

		//戻るボタンの処理を設定
		m_GachaMng.SetBackBtnAction(ChangeScane);
	}

	/// <summary>
	/// シーン切り替えを予約
	/// </summary>
	private void ChangeScane()
	{
		calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
		{
			calvonor.SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.Ops, false);
		});
	}
}
