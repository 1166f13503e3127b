/*
 * View for the profile screen. ProfileController pushes values in through the setters, and each
 * count is written to both its text and its shadow text. The four public OnClick methods play a
 * sound and forward to the matching action only when one is assigned. The favourite character
 * image is loaded once as a prefab under m_CharaRoot and unloaded in OnDestroy. Achievement rows
 * are instantiated from a ProfileNode prefab into the scroll view content, one per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using calvonor;
using soltazo;


/// <summary>
/// プロフィールのUI
/// </summary>
public class UiProfile : MonoBehaviour
{
    /// <summary>プレイヤー名テキスト</summary>
    [SerializeField, Tooltip("プレイヤー名テキスト")]
    private Text m_PlayerNameText;

    /// <summary>キャラルート</summary>
    [SerializeField, Tooltip("キャラルート")]
    private Transform m_CharaRoot;

    /// <summary>コイン数テキスト</summary>
    [SerializeField, Tooltip("コイン数テキスト")]
    private TMPro.TextMeshProUGUI m_CoinNumText;

    /// <summary>コイン数テキスト影</summary>
    [SerializeField, Tooltip("コイン数テキスト影")]
    private TMPro.TextMeshProUGUI m_CoinNumTextShadow;

    /// <summary>ガチャチケット数テキスト</summary>
    [SerializeField, Tooltip("ガチャチケット数テキスト")]
    private TMPro.TextMeshProUGUI m_GachaTicketNumText;

    /// <summary>ガチャチケット数テキスト影</summary>
    [SerializeField, Tooltip("ガチャチケット数テキスト影")]
    private TMPro.TextMeshProUGUI m_GachaTicketNumTextShadow;

    /// <summary>コンティニューチケット数テキスト</summary>
    [SerializeField, Tooltip("コンティニューチケット数テキスト")]
    private TMPro.TextMeshProUGUI m_ContinueTicketNumText;

    /// <summary>コンティニューチケット数テキスト影</summary>
    [SerializeField, Tooltip("コンティニューチケット数テキスト影")]
    private TMPro.TextMeshProUGUI m_ContinueTicketNumTextShadow;

    /// <summary>推し松名テキスト</summary>
    [SerializeField, Tooltip("推し松名テキスト")]
    private Text m_FavoriteMatsuNameText;

    /// <summary>推し松ポイントテキスト</summary>
    [SerializeField, Tooltip("推し松ポイントテキスト")]
    private Text m_FavoritePointText;

    /// <summary>通知アイコン_おしらせ</summary>
    [SerializeField, Tooltip("通知アイコン_おしらせ")]
    private GameObject m_NoticeIconNotice;

    /// <summary>通知アイコン_プレゼント</summary>
    [SerializeField, Tooltip("通知アイコン_プレゼント")]
    private GameObject m_NoticeIconPresent;

    /// <summary>実績ノードプレハブ</summary>
    [SerializeField, Tooltip("実績ノードプレハブ")]
    private ProfileNode m_ProfileNodePrefab;

    /// <summary>スクロールビュー</summary>
    [SerializeField, Tooltip("スクロールビュー")]
    private CustomScrollView m_ScrollView;


    /// <summary>
    /// These stay null until a controller assigns them. A null action makes the matching OnClick
    /// method do nothing, not even play the sound.
    /// </summary>
    public System.Action onClickBack;
    public System.Action onClickNotice;
    public System.Action onClickPresent;
    public System.Action onClickOption;


    /// <summary>画像読み込みオペレーション</summary>
    private ResourceLoadOperation m_CharaImageLoadOperation = null;
    /// <summary>
    /// Remembers which id was loaded so that OnDestroy unloads the same prefab.
    /// </summary>
    private int m_CharaImageMatsuId = 0;

    public void SetPlayerName(string name)
    {
        m_PlayerNameText.text = name;
    }

    public void SetCointNum(int num)
    {
        m_CoinNumText.text = num.ToString();
        m_CoinNumTextShadow.text = num.ToString();
    }

    public void SetGachaTicketNum(int num)
    {
        m_GachaTicketNumText.text = num.ToString();
        m_GachaTicketNumTextShadow.text = num.ToString();
    }

    public void SetContinueTicketNum(int num)
    {
        m_ContinueTicketNumText.text = num.ToString();
        m_ContinueTicketNumTextShadow.text = num.ToString();
    }

    public void SetFavoriteMatsuId(int matsuId)
    {
        // Only the first id is used: once a load has started, later calls are ignored.
        if (m_CharaImageLoadOperation != null) { return; }
        StartCoroutine(CoLoadCharaImage(matsuId));
    }

    public void SetFavoriteMatsuName(string name)
    {
        m_FavoriteMatsuNameText.text = name;
    }

    public void SetFavoritePoint(int point)
    {
        m_FavoritePointText.text = point.ToString();
    }

    public void SetDispNoticeIcon() {
        // The notice icon is always hidden, and the present icon follows isNoticePresent.
        // GameDataManager must therefore be updated before this call, as ProfileController does.
        m_NoticeIconNotice.SetActive(false);
        m_NoticeIconPresent.SetActive(GameDataManager.instance.isNoticePresent);
    }

    public void AddPerformanceList(List<string> list, List<string> numTextList)
    {
        StartCoroutine(CoAddPerformanceList(list, numTextList));
    }
    /// <summary>
    /// Rows are paired by index, so numTextList needs at least as many entries as list. One node is
    /// added per frame, so the 15 rows ProfileController sends take 15 frames to appear.
    /// </summary>
    private IEnumerator CoAddPerformanceList(List<string> list, List<string> numTextList) {
        for (int i = 0; i < list.Count; i++)
        {
            ProfileNode node = Instantiate(m_ProfileNodePrefab, m_ScrollView.content, false);
            node.SetPerformanceText(list[i]);
            node.SetPerformanceTextValue(numTextList[i]);
            yield return null;
        }
    }


    public void OnClickBack()
    {
        if (onClickBack != null)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
            onClickBack();
        }
    }

    public void OnClickNotice()
    {
        if (onClickNotice != null)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
            onClickNotice();
        }
    }

    public void OnClickPresent()
    {
        if (onClickPresent != null)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
            onClickPresent();
        }
    }

    public void OnClickOption()
    {
        if (onClickOption != null)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
            onClickOption();
        }
    }

    public void OnDestroy()
    {
        // Unloads even if the load is still running, using the id stored when the load started,
        // and then clears the field.
        if (m_CharaImageLoadOperation != null)
        {
            ResourceUtility.UnloadMatsuPrefabL(m_CharaImageMatsuId);
            m_CharaImageLoadOperation = null;
        }
    }

    /// <summary>
    /// キャラ画像の読み込み
    /// </summary>
    private IEnumerator CoLoadCharaImage(int matsuId)
    {
        // This repeats the guard in SetFavoriteMatsuId. The operation field is assigned before the
        // first yield, so a second coroutine started in the same frame also stops here.
        if (m_CharaImageLoadOperation != null) { yield break; }

        m_CharaImageMatsuId = matsuId;

        m_CharaImageLoadOperation = ResourceUtility.LoadMatsuPrefabL(m_CharaImageMatsuId);
        yield return m_CharaImageLoadOperation;

        GameObject image = m_CharaImageLoadOperation.GetAsset<GameObject>();
        // A null asset leaves m_CharaRoot empty, but OnDestroy still unloads the prefab.
        if (image != null)
        {
            Instantiate<GameObject>(image, m_CharaRoot, false);
        }
    }
}
