/*
 * Shows one present in the box: Setup copies the present's data into the labels, wires the receive
 * button to the manager's callback with the present's id, and starts loading its icon once.
 * DeleteObj only hides the node, while DestroyObj and OnDestroy destroy the object in
 * m_PresentNode; OnDestroy also unloads the icon, but only if one was created.
 */
using calvonor;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PresentBoxNode : MonoBehaviour
{
    [SerializeField, Tooltip("プレゼントノード")]
    private GameObject m_PresentNode;
    [SerializeField, Tooltip("アイコン画像ルート")]
    private GameObject m_PresentIconRoot;
    [Tooltip("ノードの下線"), SerializeField]
    private GameObject m_DotLine;

    [Tooltip("プレゼントの数"), SerializeField]
    private Text m_PresentNum;
    [SerializeField, Tooltip("プレゼント名")]
    private Text m_PresentName;
    [Tooltip("プレゼントの説明"), SerializeField]
    private Text m_PresentExplanation;
    [SerializeField, Tooltip("受け取りボタン")]
    private Button m_ReceiveBtn;

    //プレゼントのアイコン
    private GameObject m_LoadPresentIcon;
    //プレゼントのアイコンを読み込んだかの変数
    private bool isLoadIcon = false;
    //プレゼントのデータ
    private OwnPresentData m_PresentData;
    //プレゼントを表示用のバナーの取得を行うためのローディング
    private ResourceLoadOperation m_PresentLoadOperation;
    
    public OwnPresentData PresentData
    {
        // Read-only; the manager uses its id as the key for every lookup and its item id and count
        // in IsBuyable.
        get{ return m_PresentData; }
    }
    //------------------------------------------
    //初期化
    //------------------------------------------
    public void Setup(OwnPresentData presentData, UnityAction<int> action)
    {
        //所持しているプレゼントデータを記録
        m_PresentData = presentData;

        //プレゼントのマスターデータを取得
        ItemData itemData = Singleton<MasterDataManager>.instance.GetItemData(m_PresentData.item_id);
        // With no master data for the item, Setup stops after storing the data: the texts, button
        // and icon stay unset, but PresentData still works.
        if(itemData == null)return;

        //メッセージの取得
        string messageText = string.Empty;

        // The present's own message comes first; only an empty one falls back to the master
        // message, and a missing master entry leaves the text empty.
        if (m_PresentData.message == string.Empty)
        {
            //マスターデータからメッセージ取得
            var messageData = Singleton<MasterDataManager>.instance.GetMessageData(m_PresentData.message_id);
            if (messageData != null)
            {
                messageText = messageData.message;
            }
        }
        else
        {
            //所持データからメッセージ取得
            messageText = m_PresentData.message;
        }
        
        //プレゼントの数を文字列化して各テキストに入れる
        m_PresentNum.text = string.Format("x{0}", m_PresentData.num.ToString());
        //プレゼント名を取得して各テキストに入れる
        m_PresentName.text = itemData.name;
        //プレゼントの説明を各テキストに入れる
        m_PresentExplanation.text = messageText;
        
        //受け取りボタンに関数を追加
        m_ReceiveBtn.onClick.AddListener(() => action(m_PresentData.id));

        //アイコン読み込み開始
        StartLoadIcon();
    }
    //------------------------------------------
    //ノードの最後の下線を削除
    //------------------------------------------
    public void DaleteDotLine()
    {
        // Hides only the underline, leaving the rest of the node visible.
        m_DotLine.SetActive(false);
    }
    //------------------------------------------
    //ノードを非アクティブ
    //------------------------------------------
    public void DeleteObj()
    {
        // Hides the node but keeps it, so its icon stays loaded until it is destroyed.
        m_PresentNode.SetActive(false);
    }
    //------------------------------------------
    //ノードを削除
    //------------------------------------------
    public void DestroyObj()
    {
        // Destroying the object triggers OnDestroy, which unloads the icon if one was created.
        Destroy(m_PresentNode);
    }
    //------------------------------------------
    //各アイコンの読み込みを開始
    //------------------------------------------
    private void StartLoadIcon()
    {
        //アイコンを読み込んでいなかったら
        if (isLoadIcon == false)
        {
            // The flag makes a second call start no new load, so each node loads its icon at most
            // once.
            StartCoroutine(CoLoadPresentImage());
            isLoadIcon = true;
        }
    }
    //------------------------------------------
    //受け取るアイテムIDからアイコン画像を読み込んで表示
    //------------------------------------------
    private IEnumerator CoLoadPresentImage()
    {
        //プレゼントのアイコンIDを取得
        int iconID = Singleton<MasterDataManager>.instance.GetItemData(m_PresentData.item_id).icon_id;

        //アイコン読み込み
        m_PresentLoadOperation = ResourceUtility.LoadItemIcon(iconID);

        //読み込み終了まで待機
        yield return m_PresentLoadOperation;

        //取得した画像のアセット
        GameObject prefab = m_PresentLoadOperation.GetAsset<GameObject>();

        // When no asset was loaded, no icon is made and m_LoadPresentIcon stays null, so OnDestroy
        // skips the unload.
        if (prefab == null)
        {
            yield break;
        }

        //オブジェクト生成
        m_LoadPresentIcon = Instantiate(prefab, m_PresentIconRoot.transform, false);

    }
    //------------------------------------------
    //オブジェクトが破棄された時に呼ばれる処理
    //------------------------------------------
    private void OnDestroy()
    {
        //プレゼントのアイコンが生成されていたら
        if (m_LoadPresentIcon != null)
        {
            //アイコンのIDを取得
            int iconID = Singleton<MasterDataManager>.instance.GetItemData(m_PresentData.item_id).icon_id;

            //アイコンのアンロード
            ResourceUtility.UnloadItemIcon(iconID);
        }

        // Destroys the object in m_PresentNode on the way out, so destroying this component also
        // removes that object.
        Destroy(m_PresentNode);
    }
}
