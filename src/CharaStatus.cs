/*
 * Fills and animates the character status panel. Setup chooses which of the commentary, dispatch
 * and result sections is shown. It writes the name, rank, description and skill text, sizes the
 * speed and pickup gauges from master data, and leaves the panel inactive. Open activates the
 * panel and plays the in animation. m_isVisible tracks the shown state, and StartActiveAnim plays
 * the in state and then runs CoStatusAnim, which waits for the animator and freezes it on the
 * final frame when opening.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using calvonor;

/// <summary>
/// キャラクター詳細ステータスクラス。
/// </summary>
public class CharaStatus : MonoBehaviour
{
	public enum DispType
	{
		None,
		Commentary,
		Dispatc,
		Result,
	}

	/// <summary>
	/// Parts of one horizontal gauge. Setup scales Base, Frame and both masks to this character's
	/// share of the global maximum, then sizes Bar2 to the current rank and Bar1 to rank 1.
	/// </summary>
	[System.Serializable]
	public class Gauge
	{
		public RectTransform	Base;		//!< 下が白いゲージ
		public RectTransform	Bar2;		//!< 見えてるゲージの下
		public RectTransform	Bar2Mask;	//!< 見えてるゲージの下のマスク
		public RectTransform	Bar1;		//!< 見えてるゲージの上
		public RectTransform	Bar1Mask;	//!< 見えてるゲージの上のマスク
		public RectTransform	Frame;		//!< 枠
	}

	// キャラ(松)、元ステータス情報欄
	[TooltipAttribute( "キャラステータス" )]
	[SerializeField] private GameObject m_MatsuStatus;

	// 解説ウィンドウ
	[SerializeField, Tooltip("解説ウィンドウ")]
	private GameObject m_Commentary;

	// 派遣ウィンドウ
	[SerializeField, Tooltip("派遣ウィンドウ")]
	private GameObject m_Dispatc;

	// リザルトウィンドウ
	[SerializeField, Tooltip("リザルトウィンドウ")]
	private GameObject m_Result;

	//! ランクアップテキスト
	[TooltipAttribute( "ランクアップテキスト" )] [SerializeField]	private GameObject 	m_RankUp;
	//! ランク上限テキスト
	[SerializeField, Tooltip("ランク上限テキスト")]
	private GameObject m_RankMax;

	//! 初入手テキスト
	[SerializeField, Tooltip("初入手テキスト")]
	private GameObject m_RankNew;

	//! 派遣ボタン
	[TooltipAttribute( "派遣ボタン" )] [SerializeField]	private Button m_DispatcBtn;
	//! キャラ名
	[TooltipAttribute( "キャラ" )] [SerializeField]	private Text m_MatsuNameText;
	//! 獲得数
	[TooltipAttribute( "獲得数" )] [SerializeField] private TextMeshProUGUI m_CaptureNum;
	[TooltipAttribute( "レベル" )] [SerializeField] private TextMeshProUGUI m_LevelNum;
	//! スキル名テキスト
	[TooltipAttribute( "スキル名" )] [SerializeField]	private Text m_SkillNameText;
	// キャラ解説文
	[SerializeField, Tooltip("キャラ説明")]
	private Text m_DescriptionText;

	//! 詳細ウィンドウのアニメータ
	[TooltipAttribute( "詳細ウィンドウアニメ" )] [SerializeField]	private Animator m_StatusAnimator;
	// ゲージ	
	[SerializeField, Tooltip("速度ゲージ")]
	private Gauge m_SpeedGauge;
	[SerializeField, Tooltip("回収数ゲージ")]
	private Gauge m_PickupGauge;

	/// <summary>
	/// Whether the panel is treated as shown; every StartActiveAnim call sets it and Close reads
	/// it.
	/// </summary>
	private bool			m_isVisible;

	/// <summary>
	/// 初期化処理。
	/// </summary>
	public void Setup( int matsuID, DispType type = DispType.None )
	{
		// テキスト表示モード設定
		SetDispMode( type );

		// With no owned record the display mode is still switched, but no text or gauge changes
		// and the panel is left as it was.
		OwnMatsuData ownMatsuData = Singleton<GameDataManager>.instance.GetOwnMatsuDataFromMatsuId( matsuID );
		if( ownMatsuData == null )
		{
			Debug.LogWarning( "Not OwnMatsuData : "+ matsuID );
			return;
		}

		MatsuSkillData matsuSkillData = Singleton<MasterDataManager>.instance.GetMatsuSkillData( ownMatsuData.matsu_id, ownMatsuData.rank );
		// A null skillData keeps the previous skill text.
		SkillData skillData = Singleton<MasterDataManager>.instance.GetSkillData( matsuSkillData.skill_id );

		// キャラ名
		m_MatsuNameText.text = ownMatsuData.matsuData.GetName();

		// ランク
		m_CaptureNum.text = ownMatsuData.rank.ToString( );
		// The capture count shows the raw rank, while the level is capped at MAX_MATSU_RANK.
		m_LevelNum.text = ownMatsuData.rank < CommonDefaines.MAX_MATSU_RANK ? ownMatsuData.rank.ToString( ) : CommonDefaines.MAX_MATSU_RANK.ToString( );

		m_DescriptionText.text = string.Format( "{0}", ownMatsuData.matsuData.explanation );

		// スキル名
		if( skillData != null )
		{
			m_SkillNameText.text = string.Format( "{0}\n{1}", skillData.name, skillData.explanation );
		}

		// ゲージ設定: 速度
		int speedId		= ownMatsuData.matsuData.matsu_speed_id;
		// Gauge example: with a base width of 200, a max-rank speed of 8 for this character and a
		// global max of 10, gampMax is 0.8, so base, frame and masks become 160 wide. A current
		// speed of 4 gives nowRate 0.5 and a Bar2 of 80, and a rank-1 speed of 2 gives a Bar1 of
		// 40.
		float nowMax	= Singleton<MasterDataManager>.instance.GetMatsuSpeedData( speedId, CommonDefaines.MAX_MATSU_RANK ).speed;
		float gampMax	= nowMax / Singleton<MasterDataManager>.instance.GetMaxMatsuSpeedData( ).speed;
		float nowRate	= Singleton<MasterDataManager>.instance.GetMatsuSpeedData( speedId, ownMatsuData.rank ).speed / nowMax;
		float firstRate	= Singleton<MasterDataManager>.instance.GetMatsuSpeedData( speedId, 1 ).speed / nowMax;

		float frameGampMax = gampMax;
		Vector2 baseSize = m_SpeedGauge.Base.sizeDelta;
		m_SpeedGauge.Base.sizeDelta = new Vector2( baseSize.x * gampMax, baseSize.y );
		m_SpeedGauge.Frame.sizeDelta = new Vector2( baseSize.x * frameGampMax, baseSize.y );
		m_SpeedGauge.Bar2Mask.sizeDelta = new Vector2( baseSize.x * gampMax, baseSize.y );
		m_SpeedGauge.Bar1Mask.sizeDelta = new Vector2( baseSize.x * gampMax, baseSize.y );

		// Re-reading the scaled base makes both bars relative to this character's maximum, not the
		// global one.
		baseSize 						= m_SpeedGauge.Base.sizeDelta;
		m_SpeedGauge.Bar2.sizeDelta		= new Vector2( baseSize.x * nowRate, baseSize.y );
		m_SpeedGauge.Bar1.sizeDelta		= new Vector2( baseSize.x * firstRate, baseSize.y );

		// ゲージ設定: 回収数
		int pickupId	= ownMatsuData.matsuData.matsu_pickup_id;
		nowMax			= Singleton<MasterDataManager>.instance.GetMatsuPickupData( pickupId, CommonDefaines.MAX_MATSU_RANK ).num;
		// A max-rank pickup count below 1 hides the gauge and skips the divisions by nowMax.
		if( nowMax < 1 )
		{
			m_PickupGauge.Base.gameObject.SetActive( false );
			m_PickupGauge.Frame.gameObject.SetActive( false );
			m_PickupGauge.Bar2Mask.gameObject.SetActive( false );
			m_PickupGauge.Bar1Mask.gameObject.SetActive( false );
		}
		else
		{
			m_PickupGauge.Base.gameObject.SetActive( true );
			m_PickupGauge.Frame.gameObject.SetActive( true );
			m_PickupGauge.Bar2.gameObject.SetActive( true );
			m_PickupGauge.Bar1.gameObject.SetActive( true );

			gampMax		= nowMax / Singleton<MasterDataManager>.instance.GetMaxMatsuPickupData( ).num;
			nowRate		= Singleton<MasterDataManager>.instance.GetMatsuPickupData( pickupId, ownMatsuData.rank ).num / nowMax;
			firstRate	= Singleton<MasterDataManager>.instance.GetMatsuPickupData( pickupId, 1 ).num / nowMax;

			frameGampMax = gampMax;
			baseSize = m_PickupGauge.Base.sizeDelta;
			m_PickupGauge.Base.sizeDelta = new Vector2( baseSize.x * gampMax, baseSize.y );
			m_PickupGauge.Frame.sizeDelta = new Vector2( baseSize.x * frameGampMax, baseSize.y );
			m_PickupGauge.Bar2Mask.sizeDelta = new Vector2( baseSize.x * gampMax, baseSize.y );
			m_PickupGauge.Bar1Mask.sizeDelta = new Vector2( baseSize.x * gampMax, baseSize.y );

			baseSize = m_PickupGauge.Base.sizeDelta;
			m_PickupGauge.Bar2.sizeDelta = new Vector2( baseSize.x * nowRate, baseSize.y );
			m_PickupGauge.Bar1.sizeDelta = new Vector2( baseSize.x * firstRate, baseSize.y );
		}

		// Left inactive so that Open is needed to show it.
		m_MatsuStatus.SetActive( false );
	}

	/// <summary>
	/// 詳細ウィンドウを開く
	/// </summary>
	public void Open()
	{
		if( !m_MatsuStatus.activeSelf )
		{
			m_MatsuStatus.SetActive( true );
		}
		StartActiveAnim( true );
	}

	/// <summary>
	/// 詳しい説明ウィンドウを閉じる
	/// </summary>
	public void Close()
	{
		// While shown, closing runs the animation path; otherwise the panel is just deactivated.
		if( m_isVisible )
		{
			StartActiveAnim( false );
		}
		else
		{
			m_MatsuStatus.SetActive( false );
		}
	}

	/// <summary>
	/// テキスト表示モード設定
	/// </summary>
	private void SetDispMode( DispType type )
	{
		m_Commentary.SetActive( type == DispType.Commentary );
		m_Dispatc.SetActive( type == DispType.Dispatc );
		m_Result.SetActive( type == DispType.Result );
	}

	/// <summary>
	/// リザルト時のパラメタ初期化
	/// </summary>
	/// <param name="matsuID">表示中の松ID</param>
	/// <param name="isRankUp">ランクアップしているか</param>
	public void SetResultParam( int matsuID, bool isRankUp )
	{
		// The value read is the rank: rank 1 shows only the new text, 2 to 98 only the rank-up
		// text, and anything above 99 only the max text.
		int ownID		= Singleton<GameDataManager>.instance.GetOwnMatsuDataFromMatsuId( matsuID ).rank;

		m_RankMax.SetActive( ( ownID > 99 ) );
		m_RankNew.SetActive( ownID == 1 );
		m_RankUp.SetActive( ( ownID < 99 ) && ( ownID > 1 ) );
	}

	/// <summary>
	/// 派遣ボタンにアクションを追加する。
	/// </summary>
	public void SetDispatcBtnAction( UnityEngine.Events.UnityAction Action )
	{
		m_DispatcBtn.onClick.AddListener(
			( ) =>
			{
				// Each call adds another listener, so every added action runs, each after its own
				// sound.
				SingletonMono<AudioManager>.instance.PlaySe( SeId.CHARA_LIST_DISPATCH, false );

				Action( );
			} );
	}

	/// <summary>
	/// ステータスのアクティブ状態切り替え
	/// </summary>
	public void SetStatusActive( )
	{
		bool Visible = true;

		// XOR with true flips the flag, and StartActiveAnim then stores the new value again.
		m_isVisible ^= Visible;

		StartActiveAnim( m_isVisible );
	}

	/// <summary>
	/// ステータス開始アニメーション
	/// </summary>
	private void StartActiveAnim( bool isActive )
	{
		if( isActive )
		{
			m_StatusAnimator.Play( "CharaDitailStatusIn" );
		}
		else
		{
			// Closing starts the same state at normalized time 1.0 on layer 0 rather than a
			// separate out state.
			m_StatusAnimator.Play( "CharaDitailStatusIn", 0, 1.0f );
		}		

		m_isVisible = isActive;

		StartCoroutine( CoStatusAnim( isActive ) );
	}

	/// <summary>
	/// ステータスのアニメーション処理
	/// </summary>
	private IEnumerator CoStatusAnim( bool isActive )
	{
		m_StatusAnimator.speed = 1.0f;

		// One frame is skipped so the animator has taken up the newly played state before
		// WaitForAnimation checks layer 0.
		yield return null;

		yield return new WaitForAnimation( m_StatusAnimator, 0 );

		if( isActive )
		{
			// Opening ends pinned on the last frame with speed 0. The next call resets speed to 1
			// at its start.
			m_StatusAnimator.Play( "CharaDitailStatusIn", 0, 1.0f );
			m_StatusAnimator.speed = 0.0f;
			yield break;
		}
	}
}
