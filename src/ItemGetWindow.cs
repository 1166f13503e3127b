/*
 * Window listing items obtained and, optionally, one mbox entry. SetItems, SetItem and SetMbox
 * store their data and restart a coroutine. The coroutine clears the previous rows, then adds one
 * ItemGetNode per item, one per frame, followed by the mbox with a count of 1. Closing happens
 * through the close button, or through a tap on the frame when closableByTapFrame is set. Either
 * way it plays the cancel sound, invokes onOk and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム取得ウインドウ
/// </summary>
public class ItemGetWindow : WindowBase {
    [SerializeField]
    [Tooltip("アイテム取得ノードプレハブ")]
    private ItemGetNode         m_ItemGetNodePrefab;
    [SerializeField]
    [Tooltip("メッセージテキスト")]
    private Text                m_MessageText;
    [SerializeField]
    [Tooltip("リストビュー")]
    private ScrollRect          m_ScrillView;

    /// <summary>
    /// Held by reference rather than copied, so SetItems sorts the caller's own list.
    /// </summary>
    private List<OwnItemGetData> m_ItemList = null;
    private OwnMboxData          m_Mbox = null;
    private Coroutine            m_BuildCoroutine = null;
    private List<ItemGetNode>    m_Nodes = new List<ItemGetNode>();

    /// <summary>
    /// False by default, so taps on the frame are ignored unless the caller enables this.
    /// </summary>
    public bool closableByTapFrame { get; set; }

    // 閉じた
    public Action onOk;

    /// <summary>
    /// メッセージを設定
    /// </summary>
    /// <param name="message"></param>
    public void SetText(string message){

        m_MessageText.text = message;
    }

    /// <summary>
    /// アイテムリストを設定
    /// </summary>
    /// <param name="items"></param>
    public void SetItems(List<OwnItemGetData> items)
    {
        // The list is not copied, so the sort below reorders the caller's list in ascending order;
        // for example, orders 3, 1, 2 become 1, 2, 3.
        m_ItemList = items;

        // 表示順でソート
        m_ItemList.Sort((a, b) => { return a.itemData.order - b.itemData.order; });

        StartBuild();
    }

    public void SetItem(OwnItemGetData item)
    {
        // Wraps a single item so it goes through the same sort and build path as a full list.
        List<OwnItemGetData> list = new List<OwnItemGetData>();
        list.Add(item);

        SetItems(list);
    }

    public void SetMbox(OwnMboxData mbox){

        m_Mbox = mbox;

        // Calling both SetItems and SetMbox restarts the build; nodes from the earlier build are
        // removed first.
        StartBuild();
    }

    private void StartBuild(){
        // The running build is stopped first so it cannot add rows after the clear below.
        if(m_BuildCoroutine != null){
            StopCoroutine(m_BuildCoroutine);
        }
        foreach(var node in m_Nodes){
            Destroy(node.gameObject);
        }
        m_Nodes.Clear();
        m_BuildCoroutine = StartCoroutine(CoBuildList());
    }

    /// <summary>
    /// リストを構築
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoBuildList()
    {

        // アイテムを作成
        if(m_ItemList != null){
            for(int i = 0; i < m_ItemList.Count; i++){

                var item     = m_ItemList[i];
                var itemData = item.itemData;
                AddNode(itemData.name, item.add_num, itemData.icon_id);

                // Yields one frame after each row, so the instantiation is spread across frames.
                yield return null;
            }
        }

        // mboxを作成
        if(m_Mbox != null){
            var mboxData = m_Mbox.mboxData;
            // The mbox row always shows a count of 1.
            AddNode(mboxData.name, 1, mboxData.icon_id);

            yield return null;
        }
    }

    /// <summary>
    /// ノードを追加
    /// </summary>
    /// <param name="name"></param>
    /// <param name="num"></param>
    private void AddNode(string name, int num, int iconId){

        var node = Instantiate<ItemGetNode>(m_ItemGetNodePrefab);
        node.Setup(name, num, iconId);
        // Passing false keeps the node's prefab layout when it joins the scroll content.
        node.transform.SetParent(m_ScrillView.content, false);
        m_Nodes.Add(node);
    }

    /// <summary>
    /// 閉じるをタップ
    /// </summary>
    public void OnPushClose(){

        // Plays the cancel sound but still raises onOk, which for this window means it was closed.
        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);

        // 閉じたイベント通知
        if (onOk != null)
        {
            onOk();
        }

        Close();
    }

    /// <summary>
    /// 外部をタップされた
    /// </summary>
    public void OnTapFrame(){

        if(closableByTapFrame){
            // Runs the same path as the close button: sound, callback, then Close.
            OnPushClose();
        }

    }
}
