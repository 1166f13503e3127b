/*
 * One row of the jiisiki list. Setup copies the owned-item data into the row's own OwnItemData,
 * fills the count, name and explanation texts, and wires the icon button to call back with the
 * row's index. SetItemNum, AddItemNum and SubItemNum change the held count and redraw through
 * NodeUpdate, which hides the row at zero. The icon prefab is loaded in a coroutine started by
 * StartLoadIcon and restarted by OnEnable when a disable cut it short, and OnDestroy unloads the
 * icon once one was instantiated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using calvonor;

public class JiisikiListNode : MonoBehaviour
{
    [SerializeField]
    [Tooltip("じいしきノード")]
    private GameObject m_JiisikiNode;

    [Tooltip("じいしきアイコンルート")]
    [SerializeField]
    private GameObject m_JiisikiIconRoot;

    [Tooltip("ノードの下線")]
    [SerializeField]
    private GameObject m_DotLine;

    [SerializeField]
    [Tooltip("所持数")]
    private Text m_JiisikiNum;

    [SerializeField]
    [Tooltip("アイテム名")]
    private Text m_JiisikiName;

    [SerializeField]
    [Tooltip("アイテム説明")]
    private Text m_JiisikiExplanation;

    [SerializeField]
    [Tooltip("タップ判定")]
    private Button m_IconBtn;

    private OwnItemData m_JiisikiData;//じいしきデータ
    private GameObject m_LoadJiisikiIcon;
    private int m_NodeIndex;
    /// <summary>
    /// Set once the icon is instantiated; together with m_CoIconLoad it keeps the icon from loading
    /// twice.
    /// </summary>
    private bool m_isLoadIcon;

    /// <summary>
    /// Not null while a load is running or was cut short by a disable.
    /// </summary>
    private IEnumerator m_CoIconLoad;
    private ResourceLoadOperation m_LoadIconOperation;

    private const int MAX_COUNT = 9999;//最大所持数
    private const int MIN_COUNT = 0;   //最小所持数

    public OwnItemData jiisikiData
    {
        get { return m_JiisikiData; }
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="jiisikiData"></param>
    /// <param name="Index"></param>
    /// <param name="Action"></param>
    public void Setup(OwnItemData jiisikiData, int Index, UnityAction<int> Action)
    {
        // Built from id, item_id and num, so count changes made here go to this copy rather than
        // the entry passed in.
        m_JiisikiData = new OwnItemData(jiisikiData.id, jiisikiData.item_id, jiisikiData.num);

        m_JiisikiNum.text = string.Format("x{0}", m_JiisikiData.num.ToString()); //所持数
        m_JiisikiName.text = m_JiisikiData.itemData.name;                        //アイテム名
        m_JiisikiExplanation.text = m_JiisikiData.itemData.explanation;          //説明文

        // The index is captured at setup and reported on every tap.
        m_IconBtn.onClick.AddListener(() => Action(Index));

    }

    /// <summary>
    /// 下線削除
    /// </summary>
    public void DaleteDotLine()
    {
        m_DotLine.SetActive(false);
    }

    /// <summary>
    /// コントローラーからのデータ更新
    /// </summary>
    /// <param name="jiisikiData"></param>
    public void NodeUpdate(OwnItemData jiisikiData)
    {
        // Checks the stored data, so SetItemNum sets the count on it before calling; at 0 or below
        // the row is hidden and the texts are left as they were.
        if (m_JiisikiData.num <= 0)
        {
            m_JiisikiNode.SetActive(false);
        }
        else
        {
           m_JiisikiNum.text = string.Format("x{0}", jiisikiData.num.ToString()); //所持数
           m_JiisikiName.text = jiisikiData.itemData.name;                        //アイテム名
           m_JiisikiExplanation.text = jiisikiData.itemData.explanation;          //説明文

            if (!m_JiisikiNode.activeSelf)
            {
                m_JiisikiNode.SetActive(true);
            }
        }
        // Stored after drawing, so later counts start from this object.
        m_JiisikiData = jiisikiData;
    }

    /// <summary>
    /// じいしきの削除要素数を反映
    /// </summary>
    /// <param name="Num"></param>
    public void SetItemNum(int Num)
    {
        // Counts outside 0 to 9999, e.g. -1 or 10000, are logged and ignored.
        if (Num > MAX_COUNT || Num < MIN_COUNT)
        {
            Debug.Log("Invalid value : " + Num);
            return;
        }
        m_JiisikiData.num = Num;
        NodeUpdate(m_JiisikiData);
    }

    /// <summary>
    /// じいしきの増減
    /// </summary>
    public void AddItemNum(int Num = 1)
    {
        if (Num < 1)
        {
            Debug.Log("Invalid value : " + Num);
            return;
        }
        // Adds only while below 9999, e.g. at 9999 the count is left unchanged.
        if (m_JiisikiData.num < MAX_COUNT)
        {
            m_JiisikiData.num += Num;
        }

        NodeUpdate(m_JiisikiData);
    }

    /// <summary>
    /// じいしきの減少
    /// </summary>
    public void SubItemNum(int Num = 1)
    {
        if (Num < 1)
        {
            Debug.Log("Invalid value : " + Num);
            return;
        }
        // Subtracts only while above 0.
        if (m_JiisikiData.num > MIN_COUNT)
        {
            m_JiisikiData.num -= Num;
        }

        NodeUpdate(m_JiisikiData);
    }

    public void StartLoadIcon()
    {
        // A load that is still pending is left to finish.
        if (!m_isLoadIcon && m_CoIconLoad == null)
        {
            m_CoIconLoad = CoLoadMatsuImage();
            // When inactive, the enumerator is kept and OnEnable starts a fresh one.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(m_CoIconLoad);
            }
        }
    }

    /// <summary>
    /// じいしきアイコン読込
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoLoadMatsuImage()
    {
        // A load cut short by a disable is waited on again rather than requested a second time.
        if (m_LoadIconOperation == null)
        {
            // The operation is kept, so a restarted load waits on the same request.
            m_LoadIconOperation = ResourceUtility.LoadItemIcon(m_JiisikiData.itemData.icon_id);
        }
        yield return m_LoadIconOperation;
        var prefab = m_LoadIconOperation.GetAsset<GameObject>();
        // With no asset, m_isLoadIcon stays false, so a later StartLoadIcon may run the load
        // again.
        if (prefab == null)
        {
            m_CoIconLoad = null;
            yield break;
        }
        m_LoadJiisikiIcon = Instantiate(prefab, m_JiisikiIconRoot.transform, false);
        m_isLoadIcon = true;
        m_CoIconLoad = null;
    }

    private void OnEnable()
    {
        if (m_CoIconLoad != null)
        {
            // A new enumerator is made because the interrupted one stopped partway;
            // CoLoadMatsuImage reuses the stored operation.
            m_CoIconLoad = CoLoadMatsuImage();
            StartCoroutine(m_CoIconLoad);
        }
    }

    private void OnDestroy()
    {
        if (m_LoadJiisikiIcon != null)
        {
            // Unloads by icon_id only if an icon was instantiated, pairing with LoadItemIcon in
            // CoLoadMatsuImage.
            ResourceUtility.UnloadItemIcon(m_JiisikiData.itemData.icon_id);
        }
    }
}
