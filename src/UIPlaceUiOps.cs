using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI配置クラス
/// </summary>
public class UIPlaceUiOps : MonoBehaviour {

	/// <summary>プロフィールボタンのスプライト情報</summary>
	[System.Serializable]
	public class ProfileButtonSpriteInfo {
		/// <summary>松の種類</summary>
		public MatsuType matsuType;
		/// <summary>スプライト</summary>
		public Sprite sprite;
	}

	/// <summary>メニューボタン</summary>
	[SerializeField, Tooltip("メニューボタン")]
	private Button m_MenuButton;
	/// <summary>プロフィールボタン</summary>
	[SerializeField, Tooltip("プロフィールボタン")]
	private Button m_ProfileButton;
	/// <summary>マップボタン</summary>
	[SerializeField, Tooltip("ハローウォークボタン")]
	private Button m_MapButton;
	/// <summary>メニューボタンの通知アイコン</summary>
	[SerializeField, Tooltip("メニューボタンの通知アイコン")]
	private GameObject m_MenuNoticeIcon;
	/// <summary>プロフィールボタンの通知アイコン</summary>
	[SerializeField, Tooltip("プロフィールボタンの通知アイコン")]
	private GameObject m_ProfileNoticeIcon;
	/// <summary>マップボタンの通知アイコン</summary>
	[SerializeField, Tooltip("ハローウォークボタンの通知アイコン")]
	private GameObject m_MapNoticeIcon;
	/// <summary>グーの枚数テキスト</summary>
	[SerializeField, Tooltip("グーの枚数テキスト")]
	private Text m_CardGuText;
	/// <summary>チョキの枚数テキスト</summary>
	[SerializeField, Tooltip("チョキの枚数テキスト")]
	private Text m_CardChokiText;
	/// <summary>パーの枚数テキスト</summary>
	[SerializeField, Tooltip("パーの枚数テキスト")]
	private Text m_CardPaText;
	/// <summary>コンパス</summary>
	[SerializeField, Tooltip("コンパス")]
	private UICompass m_Compass;
	/// <summary>イベントバナー</summary>
	[SerializeField, Tooltip("イベントバナー")]
	private UIEventBanner m_EventBanner;
	/// <summary>発動中スキル</summary>
	[SerializeField, Tooltip("発動中スキル")]
	private UIActiveSkill m_ActiveSkill;
	/// <summary>プロフィールボタンスプライトリスト</summary>
	[SerializeField, Tooltip("プロフィールボタンスプライトリスト")]
	private List<ProfileButtonSpriteInfo> m_ProfileButtonSpriteInfoList;

	/// <summary>メニューボタン</summary>
	public Button menuButton { get { return m_MenuButton; } }
	/// <summary>プロフィールボタン</summary>
	public Button profileButton { get { return m_ProfileButton; } }
	/// <summary>マップボタン</summary>
	public Button mapButton { get { return m_MapButton; } }
	/// <summary>メニューボタンの通知アイコン</summary>
	public GameObject menuNoticeIcon { get { return m_MenuNoticeIcon; } }
	/// <summary>プロフィールボタンの通知アイコン</summary>
	public GameObject profileNoticeIcon { get { return m_ProfileNoticeIcon; } }
	/// <summary>マップボタンの通知アイコン</summary>
	public GameObject mapNoticeIcon { get { return m_MapNoticeIcon; } }
	/// <summary>グーの枚数テキスト</summary>
	public Text cardGuText { get { return m_CardGuText; } }
	/// <summary>チョキの枚数テキスト</summary>
	public Text cardChokiText { get { return m_CardChokiText; } }
	/// <summary>パーの枚数テキスト</summary>
	public Text cardPaText { get { return m_CardPaText; } }
	/// <summary>コンパス</summary>
	public UICompass uiCompass { get { return m_Compass; } }
	/// <summary>イベントバナー</summary>
	public UIEventBanner uiEventBanner { get { return m_EventBanner; } }
	/// <summary>発動中スキル</summary>
	public UIActiveSkill uiActiveSkill { get { return m_ActiveSkill; } }
	/// <summary>プロフィールボタンスプライトリスト</summary>
	public List<ProfileButtonSpriteInfo> profileButtonSpriteInfoList { get { return m_ProfileButtonSpriteInfoList; } }
}
