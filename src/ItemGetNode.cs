/*
 * A list row showing an item's name, an x-prefixed count and an icon. Setup fills the texts and
 * starts a coroutine that loads the icon prefab by id and instantiates it under the icon root.
 * OnDestroy unloads the icon only if that load was started.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム取得ノード
/// </summary>
public class ItemGetNode : MonoBehaviour{

    [Tooltip("アイテムアイコンルート")]
    [SerializeField]
    private GameObject  m_ItemIconRoot;
    [SerializeField]
    [Tooltip("アイテム名テキスト")]
    private Text  m_ItemNameText;
    [Tooltip("アイテム数テキスト")]
    [SerializeField]
    private Text  m_ItemCountText;
    [Tooltip("アンダーライン")]
    [SerializeField]
    private GameObject m_UnderLine;

    private int m_IconId = 0;

    private ResourceLoadOperation m_IconLoadOperation = null;


    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="name"></param>
    /// <param name="num"></param>
    public void Setup(string name, int num, int iconId){
    
        m_ItemNameText.text = name;
        // For num 3 the count text reads x3.
        m_ItemCountText.text = string.Format("x{0}", num);
        m_IconId = iconId;

        StartCoroutine(CoLoadIcon());
    }

    /// <summary>
    /// アイコン読み込み
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoLoadIcon(){

        m_IconLoadOperation = ResourceUtility.LoadItemIcon(m_IconId);
        yield return m_IconLoadOperation;

        GameObject prefab = m_IconLoadOperation.GetAsset<GameObject>();
        // If no asset came back, the row stays without an icon.
        if(prefab == null){
            yield break;
        }

        // Passing false keeps the prefab's local layout relative to the icon root.
        Instantiate(prefab, m_ItemIconRoot.transform, false);
    }

    //破棄されたら
    private void OnDestroy()
    {
        // A node destroyed before Setup ran never requested an icon, so it skips the unload.
        if (m_IconLoadOperation != null)
        {
            ResourceUtility.UnloadItemIcon(m_IconId);
        }
    }

}
