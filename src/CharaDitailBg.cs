/*
 * Loads a background prefab chosen by a matsu's type and rarity and places it under the background
 * root. Setup looks up the master data and starts the load coroutine, and OnDestroy unloads by the
 * same type and rarity only when a load was started.
 */
using UnityEngine;
using System.Collections;
using calvonor;

/// <summary>
/// 詳細画面の背景に関する操作.
/// </summary>
public class CharaDitailBg : MonoBehaviour
{
	//! 背景テクスチャのルート
	[SerializeField, Tooltip("背景テクスチャルート")]
	private GameObject m_BgTextureRoot;

	private MatsuData 				m_MatsuData;				//!< 松データ
	private ResourceLoadOperation	m_BgLoadOperation;			//!< 背景ロード処理

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="matsuID">表示する松のID</param>
	public void Setup(int matsuID)
	{
		m_MatsuData = Singleton<MasterDataManager>.instance.GetMatsuData( matsuID );
		StartCoroutine( CoLoadCharaBg() );
	}

	/// <summary>
	/// 背景を読み込んで配置する
	/// </summary>
	private IEnumerator CoLoadCharaBg()
	{
		m_BgLoadOperation = ResourceUtility.LoadMatsuDetailBg( (MatsuType)m_MatsuData.type, m_MatsuData.rarity );
		yield return m_BgLoadOperation;

		// If the load yields no prefab the root stays empty, but the operation is still set, so
		// OnDestroy still unloads.
		GameObject prefab = m_BgLoadOperation.GetAsset<GameObject>();
		if( prefab == null )
		{
			yield break;
		}

		Instantiate( prefab, m_BgTextureRoot.transform, false );
	}

	/// <summary>
	/// 破棄時に呼ばれる
	/// </summary>
	void OnDestroy( )
	{
		// ロードしたアセットのアンロード
		if ( m_BgLoadOperation != null )
		{
			ResourceUtility.UnloadMatsuDetailBg( (MatsuType)m_MatsuData.type, m_MatsuData.rarity );
		}
	}
}
