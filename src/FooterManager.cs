using UnityEngine;
using UnityEngine.UI;
using calvonor;

/// <summary>
/// フッター管理
/// The footer's buttons each load the scene they name, through a fade out; SetType shows the
/// footer for the current screen or hides it.
/// </summary>
public class FooterManager : SingletonMono<FooterManager>
{

	/// <summary>フッターの種類</summary>
	public enum Type
	{
		/// <summary>非表示</summary>
		Undisp,
		/// <summary>オペレーション画面</summary>
		Ops,
		/// <summary>ハローウォーク画面</summary>
		Hellowalk,
		/// <summary>マツ一覧(拠点から)</summary>
		Inventory_Base_Scene,
		/// <summary>マツ一覧(派遣から)</summary>
		Inventory_Dispatch_Scene,
		/// <summary>プロフィール画面</summary>
		Profile,
	}

	/// <summary>フッターのルート</summary>
	[SerializeField, Tooltip("フッターのルート")]
	private GameObject m_Root;

	/// <summary>オペレーション画面ボタン</summary>
	[SerializeField, Tooltip("オペレーション画面ボタン")]
	private Button m_OpsButton;

	/// <summary>ハローウォークボタン</summary>
	[SerializeField, Tooltip("ハローウォークボタン")]
	private Button m_HelloWalkButton;

	/// <summary>マツ一覧ボタン</summary>
	[SerializeField, Tooltip("マツ一覧ボタン")]
	private Button m_CharaListButton;

	/// <summary>プロフィールボタン</summary>
	[SerializeField, Tooltip("プロフィールボタン")]
	private Button m_ProfileButton;

	/// <summary>現在の種類</summary>
	public Type currType { get; private set; }

	/// <summary>初期化</summary>
	protected override void InitializeSingleton()
	{
		DontDestroyOnLoad(gameObject);

		m_OpsButton.onClick.AddListener(() => OnButtonClick(SceneId.Ops));
		m_HelloWalkButton.onClick.AddListener(() => OnButtonClick(SceneId.HelloWalk));
		m_CharaListButton.onClick.AddListener(() => OnButtonClick(SceneId.CharaList));
		m_ProfileButton.onClick.AddListener(() => OnButtonClick(SceneId.Profile));
	}

	/// <summary>種類を設定</summary>
	public void SetType(Type type)
	{
		currType = type;
		m_Root.SetActive(type != Type.Undisp);
	}

	/// <summary>ボタンクリック ※シーン遷移を行う</summary>
	private void OnButtonClick(SceneId sceneId)
	{
		// The scene manager ignores a load of the current scene, so that fade out would never end.
		if (soltazo.SceneManager.instance.currentSceneId == sceneId)
		{
			return;
		}

		// Leaving Ops keeps its camera and request times, as every other way out of Ops does.
		if (soltazo.SceneManager.instance.currentSceneId == SceneId.Ops)
		{
			SingletonMono<OpsManager>.instance.SetSceneChangeSetting();
		}

		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);

		// フェードアウト後にシーンを読み込む
		SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
		{
			soltazo.SceneManager.instance.LoadScene(sceneId);
		});
	}
}
