/*
 * Base card view. Initialize records the placed transform, fetches the shared card options from
 * the BattleCardManager singleton, and attaches a BattleCardAction that performs the turn-over and
 * move motions with those options. Setting isFrontSide swaps the image sprite through the
 * overridable GetFrontSprite and GetBackSprite hooks. Disp and Hide switch the card and shadow
 * objects on and off, and subclasses change the behaviour by overriding the virtual members.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 徳子トーク用のカード
/// </summary>
public class UICard : MonoBehaviour
{
	[SerializeField]
	[Tooltip("カード")]
	protected Image m_Image = null;
    [Tooltip("カード影")]
    [SerializeField]
    protected Image m_ImageShadow = null;
    [SerializeField]
	[Tooltip("表のスプライト")]
	protected Sprite m_FrontSprite = null;
	[Tooltip("裏のスプライト")]
	[SerializeField]
	protected Sprite m_BackSprite = null;

    /// <summary>
    /// 動作管理クラス
    /// </summary>
    protected BattleCardAction m_Action = null;
    /// <summary>
    /// オプションデータ参照
    /// </summary>
    protected BattleCardOptions m_Options = null;
    /// <summary>
    /// 表の絵柄かどうかを持つフラグ
    /// </summary>
	protected bool m_IsFrontSide = true;
	/// <summary>
	/// The setter always goes through ChangeSprite, so assigning the side that is already showing
	/// still reassigns the sprite.
	/// </summary>
	public virtual bool isFrontSide { get { return m_IsFrontSide; } set { ChangeSprite( value ); } }

    /// <summary>
    /// 動作しているかどうか
    /// </summary>
    public bool isAction { get { return m_Action != null && m_Action.isAction; } }
	/// <summary>
	/// 押下中かどうかのフラグ
	/// </summary>
	public virtual bool isPress { get; set; }

	/// <summary>
	/// 初期位置
	/// </summary>
	protected Vector3 m_OriginPosition = Vector3.zero;
	/// <summary>
	/// 初期回転
	/// </summary>
	protected Quaternion m_OriginRotation = Quaternion.identity;
	///<summary>
	///初期スケール
	///</summary>
	protected Vector3 m_OriginScale = Vector3.zero;	


    /// <summary>
    /// 初期化処理
    /// </summary>
    public virtual void Initialize()
	{
		// 配置時の初期値を保持しておく
		m_OriginPosition = base.transform.position;
		m_OriginRotation = base.transform.rotation;
		m_OriginScale    = base.transform.localScale;

		// The options must be fetched before m_Action.Setup, which receives them. TurnOver and
		// Dust also read durations from them, so both need Initialize to have run.
		m_Options = calvonor.SingletonMono<BattleCardManager>.instance.cardOptions;

		// アクションの設定
		m_Action = gameObject.AddComponent<BattleCardAction>();
		m_Action.Setup( this, m_Options );
	}

    /// <summary>
    /// カードの裏表切り替えるアクション
    /// </summary>
    public virtual void TurnOver()
	{
		// どっちの絵柄でも基本的に裏を向くようになっている(おでんもおかげでする仕様の為)
		m_Action.TurnOver( m_Options.turnOverTime );
	}
	/// <summary>
	/// カードを捨てるアクション
	/// </summary>
	public virtual void Dust()
	{
		// Only x changes: a card at (120, 40, 0) with dustCardPosX -800 moves to (-800, 40, 0)
		// over dustcardTime.
		Vector3 dustPos = new Vector3( m_Options.dustCardPosX, base.transform.position.y, base.transform.position.z );
		m_Action.Move( dustPos, m_Options.dustcardTime );
	}

	/// <summary>
	/// 表裏のスプライト変更
	/// </summary>
	protected virtual void ChangeSprite( bool i_isFrontSide )
	{
		// 表の時
		if( i_isFrontSide )
		{
			m_Image.sprite = GetFrontSprite();
		}
		// 裏の時
		else
		{
			m_Image.sprite = GetBackSprite();
		}

		// The flag is written after the sprite, so the getter reports the side whose sprite is
		// shown.
		m_IsFrontSide = i_isFrontSide;
	}


    /// <summary>
    /// カードを表示させる処理
    /// </summary>
    public virtual void Disp()
	{
		// Either image may be unassigned, and Unity's null check skips it instead of throwing.
		if( m_Image )
		{
			m_Image.gameObject.SetActive( true );
		}
        if (m_ImageShadow)
        {
            m_ImageShadow.gameObject.SetActive(true);
        }
    }
	
    /// <summary>
    /// カードを消す処理
    /// </summary>
    public virtual void Hide()
	{
		if( m_Image )
		{
			m_Image.gameObject.SetActive( false );
		}
        if (m_ImageShadow)
        {
            m_ImageShadow.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// 表のスプライト取得用の仮想関数
    /// </summary>
    /// <returns>対応したスプライト</returns>
    protected virtual Sprite GetFrontSprite()
	{
		return m_FrontSprite;
	}

    /// <summary>
    /// 裏のスプライト取得用の仮想関数
    /// </summary>
    /// <returns>対応したスプライト</returns>
    protected virtual Sprite GetBackSprite()
	{
		return m_BackSprite;
	}
}
