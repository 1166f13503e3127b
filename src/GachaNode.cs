/*
 * Displays one gacha entry: its banner, its ticket and coin costs, and buttons for the detail page
 * and the four draw kinds. Init must run first. It stores the gacha data, sets the ticket buttons
 * from the player's ticket count, fills the button array indexed by GachaBtnType and starts
 * loading the banner. SetBtnAction then attaches handlers through that array. The banner prefab is
 * unloaded on destroy only if it finished loading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GachaNode : MonoBehaviour {

    [Tooltip("ノード")]
    [SerializeField] private GameObject m_Node = null;
    [Tooltip("アンダーライン")]
    [SerializeField] private GameObject m_DotLine = null;
    [Tooltip("バナールート")]
    [SerializeField] private GameObject m_BannerRoot = null;

    [Tooltip("詳細ボタン")]
    [SerializeField] private Button m_DetailBtn = null;
    [Tooltip("1回ガチャボタン_チケット")]
    [SerializeField] private Button m_TicketSingleBtn = null;
	[SerializeField, Tooltip("10回ガチャボタン_チケット")]
    private Button m_TicketTenBtn = null;
    [Tooltip("1回ガチャボタン_コイン")]
    [SerializeField] private Button m_CoinSingleBtn = null;
    [Tooltip("10回ガチャボタン_コイン")]
    [SerializeField] private Button m_CoinTenBtn = null;

    [Tooltip("1回ガチャボタン_チケットの必要数")]
    [SerializeField] private Text m_TicketSingleNum = null;
	[SerializeField, Tooltip("10回ガチャボタン_チケットの必要数")]
    private Text m_TicketTenNum = null;
    [Tooltip("1回ガチャボタン_コインの必要数")]
    [SerializeField] private Text m_CoinSingleNum = null;
    [Tooltip("10回ガチャボタン_コインの必要数")]
    [SerializeField] private Text m_CoinTenNum = null;

    // 読み込んでいるバナーのID
    private int m_LoadBannerID = 0;
    private GachaData m_GachaData;
    private Button[] m_GachaBtnList = new Button[(int)GachaBtnType.num];
    /// <summary>
    /// Indexed by GachaBtnType: Detail and the two single draws play SYS_DECIDE, and the two ten
    /// draws play SYS_GAME_START. Its five entries match num.
    /// </summary>
    private readonly string[] PLAY_SEID_LIST = new string[] { SeId.SYS_DECIDE, SeId.SYS_DECIDE, SeId.SYS_GAME_START, SeId.SYS_DECIDE, SeId.SYS_GAME_START };

    /// <summary>
    /// 縦並びにガチャ表示をしている
    /// Nodeが個で表示してるのでプレハブに情報をセット
    /// </summary>
    /// <param name="gachaData"></param>
    public void Init(GachaData gachaData) {

        m_LoadBannerID = 0;
        m_GachaData = gachaData;

        SetBtnData();
        SetRequiredNumText();

        StartCoroutine(CoLoadBannerImage());
    }

    public enum GachaBtnType {
        Detail = 0,          // 詳細
        CoinGachaSingle,     // 松コイン_1回
        CoinGachaTen,        // 松コイン_10回
        TicketGachaSingle,   // チケット_1回
        TicketGachaTen,      // チケット_10回
        num = 5,            // ボタンの数
    }

    public void SetBtnAction(GachaBtnType btnType, UnityAction action) {
        // Looks up the button through m_GachaBtnList, so SetBtnData must already have filled the
        // array. The sound plays after the action.
        m_GachaBtnList[(int)btnType].onClick.AddListener(() => {
            action();
            AudioManager.instance.PlaySe(PLAY_SEID_LIST[(int)btnType]);
        });
    }

    /// <summary>
    /// 指定も数で回すことの出来るボタンが押せるか？
    /// </summary>
    /// <param name="haveTicketNum"></param>
    public void UpdateBtnActive(int haveTicketNum)
    {
        // Only the ticket buttons are toggled, and a button is pressable when the count reaches
        // its cost. For example, 10 tickets enables a cost of 10 but not 11. Coin buttons are left
        // as they are.
        m_TicketSingleBtn.interactable = haveTicketNum >= m_GachaData.ticket_one;
        m_TicketTenBtn.interactable = haveTicketNum >= m_GachaData.ticket_ten;
    }

    /// <summary>
    /// ボタンのデータ
    /// </summary>
    private void SetBtnData() {
        int ticket = GameDataManager.instance.gachaTicketNum;
        UpdateBtnActive(ticket);

        m_GachaBtnList[(int)GachaBtnType.Detail] = m_DetailBtn;
        m_GachaBtnList[(int)GachaBtnType.TicketGachaSingle] = m_TicketSingleBtn;
        m_GachaBtnList[(int)GachaBtnType.TicketGachaTen] = m_TicketTenBtn;
        m_GachaBtnList[(int)GachaBtnType.CoinGachaSingle] = m_CoinSingleBtn;
        m_GachaBtnList[(int)GachaBtnType.CoinGachaTen] = m_CoinTenBtn;
    }

    /// <summary>
    /// 必要な数字のデータ
    /// </summary>
    private void SetRequiredNumText() {
        m_TicketSingleNum.text = string.Format("x{0}", m_GachaData.ticket_one);
        m_TicketTenNum.text = string.Format("x{0}", m_GachaData.ticket_ten);

        m_CoinSingleNum.text = string.Format("x{0}", m_GachaData.price_one);
        m_CoinTenNum.text = string.Format("x{0}", m_GachaData.price_ten);
    }

    /// <summary>
    /// バナー画像を読みこむ
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoLoadBannerImage()
    {
        var bannerID = m_GachaData.id;
        var LoadOperation = ResourceUtility.LoadGachaBannerPrefab(bannerID);
        yield return LoadOperation;

        var prefab = LoadOperation.GetAsset<GameObject>();
        // A missing prefab stops the load without setting m_LoadBannerID, so nothing is unloaded
        // later.
        if (prefab == null)
        {
            yield break;
        }
        Instantiate(prefab, m_BannerRoot.transform, false);
        m_LoadBannerID = bannerID;
    }

    void OnDestroy()
    {
        // Unloads by the stored id only when a banner was loaded.
        if (m_LoadBannerID != 0)
        {
            ResourceUtility.UnloadGachaBannerPrefab(m_LoadBannerID);
        }
    }
}
