/*
 * Confirmation window for using a held jiisiki item. It shows the item's name, one of six icons
 * and a background color chosen by the type found in master data, plus a map panned to a location.
 * Init looks the item up through GameDataManager and MasterDataManager. On open, the map is panned
 * to the master record's own coordinates when its type is 1, or to the coordinates given to Init
 * otherwise. The position is clamped to the inspector bounds and scaled to 0..1 before it becomes
 * the map RectTransform's offset.
 */
using calvonor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// じいしき使用ウィンドウクラス.
/// </summary>
public class JiisikiUseWindow : ConfirmWindowBase
{
    /// <summary>
    /// 左下緯度.
    /// </summary>
    [Tooltip("左下緯度")]
    [SerializeField]
    double m_SLat;

    /// <summary>
    /// 左下経度.
    /// </summary>
    [Tooltip("左下経度")]
    [SerializeField]
    double m_SLng;

    /// <summary>
    /// 右下緯度.
    /// </summary>
    [Tooltip("右下緯度")]
    [SerializeField]
    double m_ELat;

    /// <summary>
    /// 右下経度.
    /// </summary>
    [Tooltip("右下経度")]
    [SerializeField]
    double m_ELng;

    /// <summary>
    /// おそ松の背景色.
    /// </summary>
    [Tooltip("おそ松の背景色")]
    [SerializeField]
    Color m_BGColorOso;

    /// <summary>
    /// カラ松の背景色.
    /// </summary>
    [Tooltip("カラ松の背景色")]
    [SerializeField]
    Color m_BGColorKar;

    /// <summary>
    /// チョロ松の背景色.
    /// </summary>
    [Tooltip("チョロ松の背景色")]
    [SerializeField]
    Color m_BGColorCho;

    /// <summary>
    /// 一松の背景色.
    /// </summary>
    [Tooltip("一松の背景色")]
    [SerializeField]
    Color m_BGColorIch;

    /// <summary>
    /// 十四松の背景色.
    /// </summary>
    [Tooltip("十四松の背景色")]
    [SerializeField]
    Color m_BGColorJyu;

    /// <summary>
    /// トド松の背景色.
    /// </summary>
    [Tooltip("トド松の背景色")]
    [SerializeField]
    Color m_BGColorTod;

    /// <summary>
    /// じいしき使用ウィンドウ.
    /// </summary>
    [Tooltip("じいしき使用ウィンドウ")]
    [SerializeField]
    GameObject m_JiisikiUseWindow;

    /// <summary>
    /// マップの位置情報
    /// </summary>
    [Tooltip("マップの位置情報")]
    [SerializeField]
    RectTransform m_MapParam;

    /// <summary>
    /// マップに表示する松アイコン.
    /// </summary>
    [Tooltip("マップに表示する松アイコン")]
    [SerializeField]
    GameObject[] m_MatsuIcon = new GameObject[6];

    /// <summary>
    /// OKボタン.
    /// </summary>
    [Tooltip("OKボタン")]
    [SerializeField]
    Button m_OKBtn;

    /// <summary>
    /// キャンセルボタン.
    /// </summary>
    [Tooltip("キャンセルボタン")]
    [SerializeField]
    Button m_CancelBtn;

    /// <summary>
    /// じいしき名.
    /// </summary>
    [Tooltip("じいしき名")]
    [SerializeField]
    Text m_JiisikiName;

    /// <summary>
    /// 背景.
    /// </summary>
    [Tooltip("背景")]
    [SerializeField]
    Image m_BGImage;


    /// <summary>
    /// 使用アイテムID.
    /// </summary>
    int m_ItemID;
    /// <summary>
    /// 緯度.
    /// </summary>
    double m_Lat;
    /// <summary>
    /// 経度.
    /// </summary>
    double m_Lng;

    /// <summary>
    /// じいしきインデックス.
    /// </summary>
    public int SelectJiisikiID
    {
        get
        {
            // Returns the item id passed to Init.
            return m_ItemID;
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init(int itemID, double lat, double lng)
    {
        onBeginOpen = OnBeginOpen;
        // These are stored before the lookup, so they are kept even when the item is missing and
        // Init returns early.
        m_ItemID = itemID;
        m_Lat = lat;
        m_Lng = lng;

        var ownItemData = GameDataManager.instance.GetOwnItemData(itemID);
        if (ownItemData == null)
        {
            // When the item is missing, the name, icons and background keep whatever they showed
            // before.
            Debug.LogWarning("Not OwnItemData : " + itemID);
            return;
        }

        m_JiisikiName.text = ownItemData.itemData.name;
        var jisikiData = MasterDataManager.instance.GetJiisikiData(ownItemData.itemData.item_type_id);
        // 松の番号
        var matsuType = MasterDataManager.instance.GetMatsuData(jisikiData.matsu_id).type;
        // The type counts from 1, so icon i is shown only when the type equals i + 1. Type 3 shows
        // only m_MatsuIcon[2], and a type outside 1..6 hides all six icons.
        for (int i = 0; i < m_MatsuIcon.Length; i++)
        {
            m_MatsuIcon[i].SetActive((matsuType == i + 1));
        }

        m_BGImage.color = GetBGColor(matsuType);
    }

    /// <summary>
    /// ボタンの追加.
    /// </summary>
    /// <param name="Action"></param>
    public void SetBtnAction(UnityAction<bool> Action)
    {
        m_OKBtn.onClick.AddListener(() => Action(true));
        m_CancelBtn.onClick.AddListener(() => Action(false));
    }

    /// <summary>
    /// 背景色を返す.
    /// </summary>
    /// <param name="matsuType"></param>
    /// <returns></returns>
    Color GetBGColor(int matsuType)
    {
        // Types 1 to 6 map to the six inspector colors in field order; any other value falls back
        // to white.
        switch(matsuType)
        {
            case 1:
                return m_BGColorOso;
            case 2:
                return m_BGColorKar;
            case 3:
                return m_BGColorCho;
            case 4:
                return m_BGColorIch;
            case 5:
                return m_BGColorJyu;
            case 6:
                return m_BGColorTod;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// 小窓が開かれた時の処理
    /// </summary>
    void OnBeginOpen()
    {
        SettingMapArea();
    }
    /// <summary>
    /// マップの枠を指定した緯度、経度の位置に移動する
    /// </summary>
    void SettingMapArea()
    {
        var ownItemData = GameDataManager.instance.GetOwnItemData(m_ItemID);
        var jiisikiData = MasterDataManager.instance.GetJiisikiData(ownItemData.itemData.item_type_id);

        double lat = 0.0;
        double lng = 0.0;

        // Type 1 records carry their own coordinates; other types use the ones passed to Init.
        if (jiisikiData.type == 1) {
            lat = jiisikiData.lat;
            lng = jiisikiData.lng;
        } else {
            lat = m_Lat;
            lng = m_Lng;
        }

        // m_SLat and m_SLng act as the lower bounds and m_ELat and m_ELng as the upper bounds, so
        // a point outside the box is pulled to its edge.
        if(lat < m_SLat)
        {
            lat = m_SLat;
        }
        if(lat > m_ELat)
        {
            lat = m_ELat;
        }
        if(lng < m_SLng)
        {
            lng = m_SLng;
        }
        if(lng > m_ELng)
        {
            lng = m_ELng;
        }

        // イベントの緯度/経度をマップ（カメラを写している矩形の範囲）の範囲に補正する
        lat = (lat - m_SLat) / (m_ELat - m_SLat);
        // After clamping, each axis is in 0..1. With latitude bounds 35.0 to 35.2, for example,
        // 35.05 becomes 0.25.
        lng = (lng - m_SLng) / (m_ELng - m_SLng);

        // マップの移動
        var pos = new Vector2((float)( m_MapParam.sizeDelta.x * -(lng - 0.5)),
                              (float)(-m_MapParam.sizeDelta.y * (lat-0.51)));
        // The map moves against the point. With sizeDelta 1000 by 800, lng 0.75 gives x = -250 and
        // lat 0.25 gives y = 208. Lng 0.5 and lat 0.51 give 0 on their axes.
        m_MapParam.localPosition = pos;
    }

}
