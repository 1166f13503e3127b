/*
 * Drives the profile screen. Awake fills UiProfile from cached GameDataManager values and gives it
 * the four button actions. Start shows the network indicator and sends the player/get_result and
 * player/get_notification requests. Each response writes its data into GameDataManager or the UI,
 * clears its own wait flag and calls OnResponse, which fades the screen in once both flags are
 * clear. The buttons fade out and load another scene, except the notice button, which opens a web
 * view.
 */
using UnityEngine;
using System.Collections.Generic;
using calvonor;
using soltazo;


/// <summary>
/// プロフィールコントローラー
/// </summary>
public class ProfileController : MonoBehaviour
{
    /// <summary>プロフィールUI</summary>
    [SerializeField, Tooltip("プロフィールUI")]
    private UiProfile m_UiProfile;

    private bool m_IsResWaitResult = false;
    private bool m_IsResWaitNotification = false;


    /// <summary>
    /// ロジック作成前に呼ばれる
    /// </summary>
    public void Awake()
    {
        GameDataManager gameData = GameDataManager.instance;
        m_UiProfile.SetPlayerName(gameData.playerName);
        m_UiProfile.SetCointNum(gameData.coin);
        m_UiProfile.SetGachaTicketNum(gameData.gachaTicketNum);
        // Shows 0 until the player/get_result response in Start replaces it with continue_num.
        m_UiProfile.SetContinueTicketNum(0); // NOTE: APIから取得する

        // favoriteMatsuType is cast to int and used directly as the index into MATSU_NAME_LIST, so
        // it must lie within that list's range.
        m_UiProfile.SetFavoriteMatsuName(CommonDefaines.MATSU_NAME_LIST[(int)gameData.favoriteMatsuType]);
        m_UiProfile.SetFavoritePoint(gameData.favoritePt);
        List<OwnMatsuData> list = GameDataManager.instance.GetOwnMatsuDataFromMatsuType(gameData.favoriteMatsuType, true);
        if (list != null && list.Count > 0)
        {
            // Unity's integer Random.Range excludes the maximum, so with 3 entries index is 0, 1
            // or 2. No image is requested when the list is null or empty.
            int index = Random.Range(0,list.Count);
            OwnMatsuData matsu = list[index];
            m_UiProfile.SetFavoriteMatsuId(matsu.matsuData.id);
        }

        m_UiProfile.onClickBack = OnClickBack;
        m_UiProfile.onClickNotice = OnClickNotice;
        m_UiProfile.onClickPresent = OnClickPresent;
        m_UiProfile.onClickOption = OnClickOption;
    }


    public void Start()
    {
        SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Profile);
        SingletonMono<AudioManager>.instance.PlayBgm(BgmId.INVENTORY);

        SingletonMono<NetworkIndicator>.instance.Disp();

        m_IsResWaitResult = true;
        {
            ReqPlayerGetResult req_param = new ReqPlayerGetResult();
            NetworkManager.instance.Request<ResPlayerGetResult>("player/get_result", req_param, (NetworkClient.Result ret, string error, ResPlayerGetResult res) =>
            {
                if (ret != NetworkClient.Result.Success) { return; }

                GameDataManager.instance.coinBuy = res.coin_pay;
                GameDataManager.instance.coinFree = res.coin_free;
                m_UiProfile.SetContinueTicketNum(res.continue_num);
                SetAchievementValue(res.dist_sum);
                m_IsResWaitResult = false;
                this.OnResponse();
                return;
            });
        }

        m_IsResWaitNotification = true;
        {
            ReqPlayerGetNotification req_param = new ReqPlayerGetNotification();
            NetworkManager.instance.Request<ResPlayerGetNotification>("player/get_notification", req_param, (NetworkClient.Result ret, string error, ResPlayerGetNotification res) =>
            {
                if (ret != NetworkClient.Result.Success) { return; }

                GameDataManager.instance.isNoticePresent = res.present;
                GameDataManager.instance.isNoticeDtx = res.dtx;
                GameDataManager.instance.isNoticeDispatch = res.dispatch_matsu;

                m_UiProfile.SetDispNoticeIcon();
                m_IsResWaitNotification = false;
                this.OnResponse();
                return;
            });
        }
    }

    private void OnResponse()
    {
        // Whichever response arrives last triggers the fade in. The fade starts from the Undisp
        // completion callback, so the indicator is gone before it begins.
        if (!m_IsResWaitResult && !m_IsResWaitNotification)
        { 
            SingletonMono<NetworkIndicator>.instance.Undisp(()=> {
                SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN);
            });
        }
    }

    /// <summary>
    /// Only entries whose rank is above 0 and whose matsuData.is_valid is 1 are counted; every
    /// other entry is subtracted from total. type must be 1..6 because it indexes six-slot arrays
    /// at type-1. Example: valid entries with (type, rank) of (1,2), (1,0) and (3,1) give total 2
    /// and totalRank 3, with haveType[0]=1, haveTypeRank[0]=2, haveType[2]=1 and haveTypeRank[2]=1.
    /// </summary>
    private void SetAchievementValue(int moveDistance)
    {
        var ownMatsuList = GameDataManager.instance.GetOwnMatsuList();
        int totalRank = 0;
        int total = ownMatsuList.Count;
        int[] haveTypeRank = new int[6];
        int[] haveType = new int[6];

        foreach (OwnMatsuData own in ownMatsuList)
        {
            int type = own.matsuData.type;
            if (own.rank > 0 && own.matsuData.is_valid == 1)
            {
                haveType[type-1]++;
                totalRank += own.rank;
                haveTypeRank[type-1] += own.rank;
            }
            else
            {
                total--;
            }
        }

        List<string> nameList = new List<string>();
        List<string> valueList = new List<string>();

        nameList.Add("歩いた距離");
        nameList.Add("捕獲した6つ子の数");
        nameList.Add("捕獲した6つ子の種類");
        // Float division treats moveDistance as metres: 2500 becomes 2.5 and is shown as 2.5km.
        float dist = moveDistance / 1000.0f;
        valueList.Add($"{dist}km");
        valueList.Add(totalRank.ToString());
        valueList.Add(total.ToString());

        // Row i takes its name from MATSU_NAME_LIST[i] and its value from slot i-1. The result is
        // 3 summary rows, 6 per-type rank sums and then 6 per-type counts, 15 rows in all.
        for (int i = 1; i <= 6; i++)
        {
            nameList.Add($"捕獲した{CommonDefaines.MATSU_NAME_LIST[i]}の数");
            valueList.Add(haveTypeRank[i-1].ToString());
        }

        for (int i = 1; i <= 6; i++)
        {
            nameList.Add($"捕獲した{CommonDefaines.MATSU_NAME_LIST[i]}の種類");
            valueList.Add(haveType[i-1].ToString());
        }

        // Both lists must keep the same length and order, because UiProfile pairs them by index.
        m_UiProfile.AddPerformanceList(nameList, valueList);
    }


    private void OnClickBack()
    {
        // The scene loads in the fade-out completion callback, so it starts only after the screen
        // is covered. The Present and Option handlers work the same way.
        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
        {
            SingletonMono<SceneManager>.instance.LoadScene(SceneId.Ops);
        });
    }

    private void OnClickNotice()
    {
        SingletonMono<WebviewManager>.instance.Open(CommonDefaines.NOTICE_URL);
    }

    private void OnClickPresent()
    {
        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
        {
            SingletonMono<SceneManager>.instance.LoadScene(SceneId.PresentBox);
        });
    }

    private void OnClickOption()
    {
        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
        {
            SingletonMono<SceneManager>.instance.LoadScene(SceneId.Option);
        });
    }
}
