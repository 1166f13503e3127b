/*
 * Drives one cell of the character list. Setup shows the rank badge, dispatch mark and rarity
 * background, wires the tap button, and starts a coroutine that loads and places the character
 * image. The coroutine keeps one load operation, so OnEnable can restart it after a mid-load
 * deactivation without a second request, and isCharaLoad turns true when it finishes. A tap
 * forwards the owned data to the supplied action only for owned entries that are not dispatched,
 * and OnDestroy unloads the image by matsu id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using calvonor;

/// <summary>
/// キャラクター一覧アイコン制御。
/// </summary>
public class CharaIcon : MonoBehaviour
{
	//! 松ランク通常時下地情報
	[System.Serializable]
	public class IconBaseList
	{
		/// <summary>
		/// Background prefabs for one type, indexed by rarity minus 1.
		/// </summary>
		public GameObject[] IconBase;
	}

	//! 松ランクの下地
	[SerializeField, Tooltip("松ランクの下地")]
	private GameObject m_MatsuRankBase;

	//! 松ランク
	[SerializeField, Tooltip("松ランク")]
	private TextMeshProUGUI m_MatsuRankNum;

	[SerializeField, Tooltip("派遣中アイコン")]
	private GameObject m_DispatchIcon;	//!< 派遣中アイコン

	//! 松アイコンのルート
	[SerializeField, Tooltip("松アイコンルート")]
	private GameObject m_MatsuIconRoot;

	//! 松アイコンの下地のルート
	[SerializeField, Tooltip("松アイコンベースルート")]
	private GameObject m_MatsuIconBaseRoot;

	//! アイコンベース
	[SerializeField, Tooltip("アイコンベース")]
	private IconBaseList[] m_IconBase;

	//! タップ範囲
	[SerializeField, Tooltip("タップ範囲")]
	private Button m_TapArea;

	private IEnumerator				m_CoLoadImage;
	private ResourceLoadOperation	m_IconLoadOperation;		//!< アイコンのロード処理
	private Material				m_CharaShadowMaterial;		//!< キャラクター画像シャドウマテリアル
	private OwnMatsuData			m_MatsuData;				//!< 所持松情報
	private bool					m_isCharaLoad = false;		//!< キャラクターの画像読み込みが終わったか
	private bool					m_isDispathMatsu = false;	//!< 派遣済み松か
	private UnityEngine.Events.UnityAction<OwnMatsuData>	DitailOpen;		//!< クリックで詳細を開く

	public OwnMatsuData matsuData{
		get {
			return m_MatsuData;
		}
	}

	/// <summary>
	/// キャラクターの画像読み込みが終わったかのフラグ.
	/// </summary>
	public bool isCharaLoad {
		get {
			return m_isCharaLoad;
		}
	}

	/// <summary>
	/// アイコンがタップされた時.
	/// </summary>
	public void OnClickIcon()
	{
		// 派遣済みじゃなければ詳細ウィンドウを開く
		if(m_MatsuData.rank>0 && m_isDispathMatsu == false)
		{
			DitailOpen.Invoke( m_MatsuData );
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="matsuID"></param>
	public void SetOwnMatsuData( int matsuID )
	{
		m_MatsuData = Singleton<GameDataManager>.instance.GetOwnMatsuDataFromMatsuId( matsuID );
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="matsuData">表示する松のデータ.</param>
	/// <param name="shadowMaterial">シャドーマテリアル.</param>
	/// <param name="action">松タップ時アクション.</param>
	public void Setup( OwnMatsuData matsuData, Material shadowMaterial, UnityEngine.Events.UnityAction<OwnMatsuData> action )
	{
		m_MatsuData = matsuData;

		// ランク
		if(m_MatsuRankNum != null && matsuData != null)
		{
			if(matsuData.rank<=0)
			{
				m_MatsuRankBase.SetActive(false);
				m_MatsuRankNum.text = string.Format("");
			}
			else
			{
				//一覧表示のランク上限値
				int rank = (matsuData.rank <= 99) ? matsuData.rank : 99;
				
				// Ranks above 99 are shown as 99, so rank 120 displays "99". The dispatch check
				// runs only in this branch, so unowned entries are never marked dispatched.
				m_MatsuRankBase.SetActive(true);
				m_MatsuRankNum.text = string.Format("{0}",rank);

				//派遣中チェック
				m_isDispathMatsu = CheckDispatch();
				m_DispatchIcon.SetActive(m_isDispathMatsu);
			}
		}

		// 影用マテリアル
		m_CharaShadowMaterial = shadowMaterial;

		// アイコン背景
		GameObject IconBase = Instantiate(m_IconBase[matsuData.matsuData.type-1].IconBase[matsuData.matsuData.rarity-1]);
		// The background above is picked by type and rarity, both counted from 1: type 2 with
		// rarity 3 reads m_IconBase[1].IconBase[2]. Passing false keeps the prefab's local layout
		// under the root.
		IconBase.transform.SetParent( m_MatsuIconBaseRoot.transform, false );

		// AddListener below adds on every call, so each Setup call adds one more OnClickIcon run
		// per tap.
		DitailOpen = action;

		// タップエリアにアクションを登録
		m_TapArea.onClick.AddListener(OnClickIcon);

		// The enumerator stays set until the load finishes, so OnEnable can start the load again if
		// the object was disabled before then.
		m_CoLoadImage = LoadMatsuImage( );
		StartCoroutine( m_CoLoadImage );
	}

	/// <summary>
	/// 派遣中チェク.
	/// </summary>
	/// <returns><c>true</c>, if dispatch was checked, <c>false</c> otherwise.</returns>
	private bool CheckDispatch( )
	{
		if( !Singleton<GameDataManager>.instance.isDispatch )		{ return false; }
		
		// Matches on the owned record's id, not the master matsu id.
		DispatchMatsuData data = Singleton<GameDataManager>.instance.dispatchMatsuDataList.Find
		(
			(x) =>				{ return x.own_matsu_id == m_MatsuData.id;	}
		);
		
		if( data != null )	{ return true; }
		
		return false;
	}

	/// <summary>
	/// 画像のロードを行う.
	/// </summary>
	/// <returns>The matsu image.</returns>
	private IEnumerator LoadMatsuImage( )
	{
		// 派遣中なら読み込まない
		if( m_isDispathMatsu == false )
		{
			// The operation is created once and kept, so a restart from OnEnable waits on the same
			// request; OnDestroy uses its presence to decide whether to unload.
			if( m_IconLoadOperation == null )	{ m_IconLoadOperation = ResourceUtility.LoadMatsuPrefabS( m_MatsuData.matsu_id ); }
			yield return m_IconLoadOperation;

			GameObject prefab = m_IconLoadOperation.GetAsset<GameObject>();
			if( prefab == null )
			{
				// A missing prefab leaves m_CoLoadImage set and isCharaLoad false, so the next
				// OnEnable tries again.
				yield break;
			}

			GameObject icon = Instantiate(prefab, m_MatsuIconRoot.transform, false);
			
			//未入手は白黒
			if(matsuData.rank == 0){
				// The prefab needs a child named Image carrying an Image component.
				UnityEngine.UI.Image CharaImage = icon.transform.FindChild("Image").GetComponent<Image>();
				CharaImage.color = SingletonMono<CommonObject>.instance.GetMatsuBaseColor( (MatsuType)matsuData.matsuData.type );
				CharaImage.material = m_CharaShadowMaterial;
			}
		}

		// Dispatched entries reach here without loading, so they count as loaded with no image.
		m_CoLoadImage = null;
		m_isCharaLoad = true;
	}

	void OnEnable( )
	{
		// Unity stops a behaviour's coroutines when its object is deactivated. A non-null
		// enumerator means the last load never finished, so a fresh one is started.
		if( m_CoLoadImage != null )
		{
			m_CoLoadImage = LoadMatsuImage( );
			StartCoroutine( m_CoLoadImage );
		}
	}

	/// <summary>
	/// ロードしたデータを削除
	/// </summary>
	void OnDestroy( )
	{
		// ロードしたアセットのアンロード
		if ( m_IconLoadOperation != null )
		{
			 ResourceUtility.UnloadMatsuPrefabS( m_MatsuData.matsu_id );
		}
	}
}
