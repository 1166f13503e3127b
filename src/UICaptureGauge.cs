/*
 * Drives a bar gauge whose width is the image's starting width scaled by current over maximum, and
 * plays In, Out and Break animations through an AnimTriggerController that it adds at setup. Setup
 * must run first: it records the full width and the maximum, registers the three trigger hashes,
 * sizes the bar and plays In, and any later call to it is ignored. SetCurr resizes the bar at
 * once, while GaugeDown shrinks it by one step over half a second and then calls back. m_IsDisp
 * keeps Disp and Hide from replaying the same animation twice in a row.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 捕獲ゲージのUI
/// </summary>
public class UICaptureGauge : MonoBehaviour
{
    /// <summary>
    /// アニメーションID
    /// </summary>
    public enum AnimId : int
    {
        In    = 0, //!< 出現
        Out   = 1, //!< 退場
        Break = 2, 
    };

	//! ゲージが減る時間
	private static readonly float GAUGE_DOWN_TIME = 0.5f;


    /// <summary>
    /// ゲージのイメージ
    /// </summary>
    [Tooltip("ゲージのイメージ")]
    [SerializeField]
    private Image m_GaugeImage = null;
    /// <summary>
    /// ゲージのアニメーター
    /// </summary>
    [SerializeField]
    [Tooltip("ゲージのアニメーター")]
    private Animator m_Animator = null;

	//! ゲージの幅
	private float m_MaxWidth;
	//! 現在の値
	private int m_CurrNum;
	//! 最大値
	private int m_MaxNum;
	//! 表示されているか
	private bool m_IsDisp;
	//! セットアップが完了しているか
	private bool m_IsSetup;

	//! アニメーターの管理クラス
	private AnimTriggerController m_AnimCntl;


	/// <summary>
	/// 再生中かどうか
	/// </summary>
	public bool isPlay { get { return m_AnimCntl != null && m_AnimCntl.isPlay; } }


	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup( int i_max, int i_curr )
	{
		if( !m_IsSetup )
		{
			// The width in the laid-out scene is taken as the full-scale width, so the image must
			// be at full size when Setup runs.
			m_MaxWidth = m_GaugeImage.rectTransform.sizeDelta.x;
			m_MaxNum = i_max;

			// アニメーターの使用クラスコンポーネントを追加
			m_AnimCntl = gameObject.AddComponent<AnimTriggerController>();
			// トリガーIDの設定
			m_AnimCntl.Setup(
				m_Animator,
				new AnimTriggerController.TriggerInfo( (int)AnimId.In	 , Animator.StringToHash("In")	  ),
				new AnimTriggerController.TriggerInfo( (int)AnimId.Out	 , Animator.StringToHash("Out")   ),
				new AnimTriggerController.TriggerInfo( (int)AnimId.Break , Animator.StringToHash("Break") )
			);

			// 現在の値をセット
			SetCurr( i_curr );

			// 表示はしておく
			Disp();

			// 最後に完了判定
			m_IsSetup = true;
		}
	}

	/// <summary>
	/// 現在の値をセットする
	/// </summary>
	public void SetCurr( int i_curr )
	{
		// Only the top of the range is clamped. With max 5 and a width of 200, curr 7 becomes 5
		// and the bar stays 200 wide, while curr 2 gives a width of 80.
		if( m_MaxNum < i_curr ) i_curr = m_MaxNum;

		m_CurrNum = i_curr;
		m_GaugeImage.rectTransform.sizeDelta = new Vector2( m_MaxWidth * ( (float)i_curr / (float)m_MaxNum ), m_GaugeImage.rectTransform.sizeDelta.y );
	}

	/// <summary>
	/// 出現
	/// </summary>
	public void Disp()
	{
		// アニメーション
		if( m_AnimCntl && !m_IsDisp )
		{
			// 登場
			m_AnimCntl.Play( (int)AnimId.In );
			m_IsDisp = true;
		}
	}
	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide()
	{
		// アニメーション
		if( m_AnimCntl && m_IsDisp )
		{
			// 退場
			m_AnimCntl.Play( (int)AnimId.Out );
			m_IsDisp = false;
		}
	}

	/// <summary>
	/// ゲージ崩壊演出
	/// </summary>
	public void Break()
	{
		// アニメーション
		if( m_AnimCntl )
		{
			// アニメーション再生
			m_AnimCntl.Play( (int)AnimId.Break );
		}
	}

	/// <summary>
	/// 枚数が減って行くアニメーションの開始
	/// </summary>
	public void GaugeDown( UnityEngine.Events.UnityAction i_finishAction )
	{
		StartCoroutine( CoGaugeDown( i_finishAction ) );
	}

	/// <summary>
	/// 枚数が減って行くアニメーションの更新処理
	/// </summary>
	IEnumerator CoGaugeDown( UnityEngine.Events.UnityAction i_finishAction )
	{
		float elapsedTime = 0.0f;

		// The target is one step below the stored value: curr 3 with max 5 gives 0.4, so a
		// 200-wide gauge heads to 80. Only the image width changes here, and m_CurrNum keeps its
		// value.
		var targetRate = (float)( m_CurrNum - 1 ) / (float)m_MaxNum;
		var currSize   = m_GaugeImage.rectTransform.sizeDelta;
		var targetSize = new Vector2( m_MaxWidth * targetRate, currSize.y );

		// 0.5秒間でゲージが減る演出を行う
		while( elapsedTime < GAUGE_DOWN_TIME )
		{
			m_GaugeImage.rectTransform.sizeDelta = Vector2.Lerp( currSize, targetSize, elapsedTime / GAUGE_DOWN_TIME );
			elapsedTime += Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		// 更新処理が終わった時点で、値が本来のものになっていない可能性がある為、ここで強制的に本来のものにする
		m_GaugeImage.rectTransform.sizeDelta = targetSize;
		// The callback runs only after the final width has been written.
		if( i_finishAction != null ) i_finishAction.Invoke();
	}
}
