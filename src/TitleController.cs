/*
 * Runs the title screen. On start it resets the player identity in the shared game data. It asks
 * the boot server which API and asset bundle hosts to use, checks the app version, and plays the
 * logo or a fade-in before the tap prompt is enabled. A tap starts a chain of callback-driven
 * requests: an optional migration from stored migration data, UUID registration when none is
 * stored, player id lookup and status download. When the name or favourite type is missing on the
 * server, it sends them from local data or reopens the registration dialog.
 * m_IsSelectServerRequesting is shared by the boot requests and CoActiveTap, so tapping is enabled
 * only after the version check passes.
 */
using System.Collections;
using calvonor;
using ga.extension;
using ga.resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AssetBundles;
using soltazo;
using ga.api.boot;
using ga.api.user;
using ga.api.player;
using ga.api.hikitsugi;
using GameData;

/// <summary>
/// タイトルコントローラー
/// </summary>
public class TitleController : MonoBehaviour
{
    #region Inspector members

    /// <summary>
    /// タイトルUI
    /// </summary>
    [Tooltip("タイトルUI")]
    [SerializeField] private UiTitle m_UiTitle = null;

    /// <summary>
    /// タイトルダイアログ管理
    /// </summary>
    [Tooltip("タイトルダイアログ管理")]
    [SerializeField] TitleDialogManager m_TitleDialogManager = null;
    /// <summary>
    /// ロゴ管理
    /// </summary>
    [Tooltip("ロゴ管理")]
    [SerializeField] LogoController m_Logo = null;

    #endregion

    #region member variables

    /// <summary>
    /// サーバー情報取得中フラグ
    /// </summary>
    private bool m_IsSelectServerRequesting = false;

    /// <summary>
    /// 引き継ぎ引き継ぎフラグ
    /// </summary>
    private bool m_IsMigration = false;

    #endregion

    #region public method - MonoBehaviour

    /// <summary>
    /// コールスタート
    /// </summary>
    public void Start()
    {
        // 取得したGPS情報で速度計測をやめる
        SingletonMono<MoveSpeedManager>.instance.activeGpsinfoUpdate = false;
        // GPS設定を管理しているクラスの設定をデフォルトに戻す
        SingletonMono<MoveSpeedManager>.instance.ResetSpeedOver();

        // Resets the in-memory identity to the invalid id, an empty name and no favourite type.
        // The status response handler later compares playerName and favoriteMatsuType against
        // these empty values to decide whether registration must be reopened.
        Singleton<GameDataManager>.instance.SetPlayerId(CommonDefaines.INVALID_PLAYER_ID);
        Singleton<GameDataManager>.instance.playerName = string.Empty;
        Singleton<GameDataManager>.instance.favoriteMatsuType = MatsuType.None;

        // サーバー情報の取得をする
        RequestBootSelectServer();

        // UiTitleのコールバックを登録
        m_UiTitle.onTap = OnTapStart;
        // The migration and cache-clear buttons call private handlers, while tapping the start
        // prompt goes through OnTapStart.
        m_UiTitle.onClickMigration = OnClickMigration;
        m_UiTitle.onClickCacheClear = OnClickCacheClear;

        m_UiTitle.SetPlayerId(Singleton<GameDataManager>.instance.GetPlayerId());
        m_UiTitle.SetVersion(Application.version);
        // The migration button stays hidden until the select-server response decides whether to
        // show it.
        m_UiTitle.SetDispMigrationButton(false);

        SingletonMono<AudioManager>.instance.StopBgm(0.0f);
        SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Undisp);

        // The logo or the fade starts only once the network indicator has been hidden, and both
        // branches end in OnLogoFinish. isDispLogo is cleared after the first display, so later
        // visits to this scene fade in from black instead of showing the logo.
        SingletonMono<NetworkIndicator>.instance.Undisp(
            () =>
        {
            if (Singleton<GameDataManager>.instance.isDispLogo == true)
            {
                m_Logo.SetFinishAction(OnLogoFinish);
                Singleton<GameDataManager>.instance.isDispLogo = false;
            }
            else
            {
                m_Logo.Delete();
                SingletonMono<FadeManager>.instance.SetColor(Color.black);
                SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN, OnLogoFinish);
            }
        });

        // ダイアログ初期化
        m_TitleDialogManager.Init();

        // 位置情報取得開始
        Singleton<GpsManager>.instance.StartGps();
    }

    /// <summary>
    /// ロゴ表示完了コールバック
    /// </summary>
    private void OnLogoFinish()
    {
        // A coroutine is used because enabling the tap may have to wait for the boot requests to
        // finish.
        StartCoroutine(CoActiveTap());
    }

    /// <summary>
    /// タップ有効化
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator CoActiveTap()
    {
        // Polls once per frame end while the boot requests are pending. On a version mismatch the
        // flag is never cleared, so the loop keeps waiting and the tap prompt stays disabled
        // behind the store dialog.
        while (m_IsSelectServerRequesting == true)
        {
            yield return new WaitForEndOfFrame();
        }

        // Plays the title sound through PlaySe using BgmId.TITLE, then accepts taps.
        SingletonMono<AudioManager>.instance.PlaySe(BgmId.TITLE, false);

        m_UiTitle.SetActiveTap(true);
    }

    /// <summary>
    /// 「TAP START」タップ時処理
    /// </summary>
    public void OnTapStart()
    {
        CheckMigration();
    }

    /// <summary>
    /// サーバー情報取得リクエスト
    /// </summary>
    private void RequestBootSelectServer()
    {
        // Blocks a second select-server request while one is in flight. The flag is cleared only
        // when the version check succeeds.
        if (m_IsSelectServerRequesting == true) { return; }

        m_IsSelectServerRequesting = true;
        // Points the client at the fixed default host so this first call can succeed. The response
        // then replaces the base URL for every later request.
        Singleton<NetworkManager>.instance.SetBaseUrl(CommonDefaines.API_BASE_URL);
        var req = new ReqBootSelectServer();
        req.version = Application.version;
        Singleton<NetworkManager>.instance.Request<ResBootSelectServer>("boot/select_server", req, OnResponseBootSelectServer, false);
    }

    /// <summary>
    /// サーバー情報取得レスポンス
    /// </summary>
    /// <param name="result">処理結果</param>
    /// <param name="error">エラー詳細</param>
    /// <param name="res">サーバー情報取得レスポンス</param>
    private void OnResponseBootSelectServer(NetworkClient.Result result, string error, ResBootSelectServer res)
    {
        // From here on, all API calls go to the host returned by the server. The asset bundle URL
        // is built by plain concatenation of protocol, url_ab and the AssetBundles folder, so
        // url_ab must already end with a path separator.
        Singleton<NetworkManager>.instance.SetBaseUrl(res.url_api);
        Singleton<AssetBundles.AssetBundleManager>.instance.SetSourceAssetBundleURL(CommonDefaines.ASSET_BUNDLE_URL_PROTOCOL + res.url_ab + "AssetBundles/");
        Singleton<GameDataManager>.instance.isReview = res.review;
        // The migration button is shown only when the response flag is false.
        m_UiTitle.SetDispMigrationButton(!Singleton<GameDataManager>.instance.isReview);
        // The version check is chained after server selection so that it is sent to the newly set
        // base URL.
        RequestBootGetVersion();
    }

    /// <summary>
    /// バージョン情報取得リクエスト
    /// </summary>
    private void RequestBootGetVersion()
    {
        ReqBootGetVersion req = new ReqBootGetVersion();
        req.os_cd = CommonDefaines.OS_CD;
        Singleton<NetworkManager>.instance.Request<ResBootGetVersion>("boot/get_version", req, OnResponseBootGetVersion, false);
    }

    /// <summary>
    /// バージョン情報取得レスポンス
    /// </summary>
    /// <param name="result">処理結果</param>
    /// <param name="error">エラー詳細</param>
    /// <param name="res">バージョン情報取得レスポンス</param>
    private void OnResponseBootGetVersion(NetworkClient.Result result, string error, ResBootGetVersion res)
    {
        // Exact string comparison, so any difference, newer or older (for example "1.2.0" against
        // "1.2.1"), opens the store dialog and leaves the requesting flag set.
        if (Application.version != res.app_version)
        {
            OpenGuidePlatformStoreWindow();
        }
        else
        {
            m_IsSelectServerRequesting = false;
        }
    }

    /// <summary>
    /// プラットフォームストア店頭へ誘導
    /// </summary>
    private void OpenGuidePlatformStoreWindow()
    {
        SystemDialogError dialog = SingletonMono<CommonObject>.instance.CreateVersionErrorDialog();
        dialog.Open();
    }

    /// <summary>
    /// 引き継ぎチェック
    /// </summary>
    private void CheckMigration()
    {
        // Reset on every tap, so the migration-complete message appears only for a migration made
        // during this attempt.
        m_IsMigration = false;

        // 引き継ぎ完了済みかチェック
        if (Singleton<GameDataManager>.instance.GetMigrationData() != null)
        {
            // 引き継ぎリクエスト
            RequestMigration();
        }
        else
        {
            // uuidのチェック
            CheckUUID();
        }
    }

    /// <summary>
    /// 引き継ぎリクエスト
    /// </summary>
    private void RequestMigration()
    {
        // CheckMigration has already confirmed that this data is non-null.
        MigrationData migrationData = Singleton<GameDataManager>.instance.GetMigrationData();

        SingletonMono<NetworkIndicator>.instance.Disp();

        ReqHikitsugiDoHikitsugi req = new ReqHikitsugiDoHikitsugi();
        req.password = migrationData.Password;
        req.uuid = migrationData.Uuid;
        Singleton<NetworkManager>.instance.Request<ResHikitsugiDoHikitsugi>("hikitsugi/do_hikitsugi", req, (result, error, res) => {

            SingletonMono<NetworkIndicator>.instance.Undisp(() => {

                // A success code and the hikitsugi-not-found code are handled the same way: the
                // local identity is replaced by the migrated UUID, id and name, and the normal
                // UUID flow continues.
                if (res.err_no == 0 || res.err_no == NetworkCode.API_CODE_HIKITSUGI_NOT_FOUND)
                {
                    // Clears the stored UUID, player id, option settings, battle-return data and
                    // request-time data before the migrated identity is written. This keeps the
                    // previous account's local state from carrying over.
                    Singleton<GameDataManager>.instance.ClearUUID();
                    Singleton<GameDataManager>.instance.ClearPlayerId();
                    Singleton<GameDataManager>.instance.ClearOptionSettingData();
                    Singleton<GameDataManager>.instance.ClearBattleReturnData();
                    Singleton<GameDataManager>.instance.ClearOpsRequestTimeData();

                    Singleton<GameDataManager>.instance.playerName = string.Empty;

                    Singleton<GameDataManager>.instance.SetUUID(migrationData.Uuid);
                    Singleton<GameDataManager>.instance.SetPlayerId(migrationData.PlayerID);
                    // Persists the migrated id right away, before the server lookup that follows.
                    Singleton<GameDataManager>.instance.SavePlayerId();
                    Singleton<GameDataManager>.instance.playerName = migrationData.Name;

                    // Tells RequestUserGetPlayerId to show the completion dialog before it loads
                    // the status.
                    m_IsMigration = true;
                    CheckUUID();
                }
                else if (res.err_no == NetworkCode.API_CODE_USER_NOT_FOUND_UUID)
                {
                    // When the migrated UUID is unknown to the server, the user is told, the
                    // migration data is dropped, and the Boot scene is reloaded after a fade-out.
                    // The app restarts from its previous local state.
                    SystemDialogOk systemDialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                    systemDialog.SetText("データの引き継ぎに失敗しました\n\n引き継ぎを行う前の状態にします");
                    systemDialog.onClosed = () =>
                    {
                        Singleton<GameDataManager>.instance.ClearMigrationData();
                        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
                        {
                            SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.Boot);
                        });
                    };
                    systemDialog.Open();
                }
            });
        },
        false);
    }

    /// <summary>
    /// uuidのチェック
    /// </summary>
    private void CheckUUID()
    {
        string loadData = Singleton<GameDataManager>.instance.GetUUID();

        // A null UUID means this device has never registered. The indicator is hidden before the
        // registration dialog is opened.
        if (loadData == null)
        {
            SingletonMono<NetworkIndicator>.instance.Undisp(() =>
            {
                StartUserRegister();
            });
        }
        else
        {
            // ユーザーID取得
            RequestUserGetPlayerId();
        }
    }

    /// <summary>
    /// ユーザー登録開始
    /// </summary>
    /// <param name="type">ダイアログタイプ</param>
    private void StartUserRegister(TitleDialogManager.DialogType type = TitleDialogManager.DialogType.TermsOfUse)
    {
        // The first callback re-enables the tap prompt and the second sends the new-user request.
        // The type argument selects which dialog is opened, TermsOfUse by default.
        m_TitleDialogManager.OpenUserRegisterDialog(() =>
        {
            m_UiTitle.SetActiveTap(true);
        }, () =>
        {
            RequestUserRegsterNewUser();
        }, type);
    }

    /// <summary>
    /// ユーザー登録リクエスト
    /// </summary>
    private void RequestUserRegsterNewUser()
    {
        SingletonMono<NetworkIndicator>.instance.Disp();

        ReqUserRegisterNewUser req = new ReqUserRegisterNewUser();
        req.os_cd = CommonDefaines.OS_CD;
        Singleton<NetworkManager>.instance.Request<ResUserRegisterNewUser>("user/register_new_user", req, (result, error, res) => {

            // 通信エラー
            if (result != NetworkClient.Result.Success) { return; }
            // APIエラー
            if (res.err_no != 0) { return; }

            // Stores the UUID and id issued by the server, then fetches the player id with that
            // UUID, the same path a returning user takes.
            Singleton<GameDataManager>.instance.SetUUID(res.uuid);
            Singleton<GameDataManager>.instance.SetPlayerId(res.id);
            RequestUserGetPlayerId();
        },
        false);
    }

    /// <summary>
    /// プレイヤーID取得リクエスト
    /// </summary>
    private void RequestUserGetPlayerId()
    {
        SingletonMono<NetworkIndicator>.instance.Disp();

        ReqUserGetPlayerId req = new ReqUserGetPlayerId();
        req.uuid = Singleton<GameDataManager>.instance.GetUUID();
        Singleton<NetworkManager>.instance.Request<ResUserGetPlayerId>("user/get_player_id", req, (result, error, res) => {

            if (res.err_no != 0) { return; }

            Singleton<GameDataManager>.instance.SetPlayerId(res.id);

            // The security key from the response is kept in GameDataManager alongside the id.
            Singleton<GameDataManager>.instance.securityKey = res.key;

            // Migration data is cleared once an id is obtained, so the next tap goes straight to
            // CheckUUID.
            Singleton<GameDataManager>.instance.ClearMigrationData();
            
            // After a migration, the indicator is hidden while the completion dialog is shown. It
            // is displayed again before the status request continues.
            if (m_IsMigration == true)
            {
                SingletonMono<NetworkIndicator>.instance.Undisp(() =>
                {
                    SystemDialogOk systemDialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                    systemDialog.SetText("データの引き継ぎが完了しました");
                    systemDialog.onClosed = () =>
                    {
                        SingletonMono<NetworkIndicator>.instance.Disp();
                        RequestPlayerGetStatus();
                    };
                    systemDialog.Open();
                });
            }
            else
            {
                RequestPlayerGetStatus();
            }
        },
        false);
    }

    /// <summary>
    /// プレイヤーステータス取得リクエスト
    /// </summary>
    private void RequestPlayerGetStatus()
    {
        ReqPlayerGetStatus req = new ReqPlayerGetStatus();
        Singleton<NetworkManager>.instance.Request<ResPlayerGetStatus>("player/get_status", req, (result, error, res) => {

            if (res.err_no != 0) { return; }

            GameDataManager gameDataMgr = Singleton<GameDataManager>.instance;
            gameDataMgr.coin = res.coin;
            gameDataMgr.gachaTicketNum = res.gacha_ticket_num;
            gameDataMgr.favoritePt = res.favorite_pt;
            gameDataMgr.changeNameCoolTime = res.change_name_cool_time;
            gameDataMgr.changeFavoriteMatsuCoolTime = res.change_favorite_matsu_cool_time;
            gameDataMgr.maxOwnItemNum = res.max_own_item_num;

            // Each owned-item, Matsu, Mbox, Dtx, tutorial, skill and dispatch list is replaced
            // from the status response, with the same true argument on every call.
            gameDataMgr.SetOwnItemDataList<OwnItemData>(res.own_items, true);
            gameDataMgr.SetOwnMatsuDataList(res.own_matsus, true);
            gameDataMgr.SetOwnMboxDataList(res.own_mboxs, true);
            gameDataMgr.SetOwnDtxDataList(res.own_dtxs, true);
            gameDataMgr.SetTutorialList(res.tutorials, true);
            gameDataMgr.SetActiveSkillList(res.active_skills, true);
            gameDataMgr.SetDispatchMatsuList(res.dispatch_matsus, true);
            gameDataMgr.isClearBattleReturn = res.is_clear_battle;

            // The server name decides the branch. If both the server and local names are empty,
            // registration reopens. If only the local name is set, for example a migrated player
            // whose name came from migration data, it is sent with RequestPlayerSetName, which
            // then also sends the favourite type.
            if (string.IsNullOrEmpty(res.name) == true)
            {
                if (string.IsNullOrEmpty(Singleton<GameDataManager>.instance.playerName) == true)
                {
                    SingletonMono<NetworkIndicator>.instance.Undisp(() =>
                    {
                        StartUserRegister();
                    });
                }
                else
                {
                    RequestPlayerSetName();
                }
            }
            else
            {
                gameDataMgr.playerName = res.name;

                // A server favourite type of 0 means unset. It is filled from local data when the
                // local type is not None; otherwise the registration dialog reopens.
                if (res.favorite_matsu_type == 0)
                {
                    if (gameDataMgr.favoriteMatsuType == MatsuType.None)
                    {
                        SingletonMono<NetworkIndicator>.instance.Undisp(() =>
                        {
                            StartUserRegister();
                        });
                    }
                    else
                    {
                        RequestPlayerSetFavoriteMatsuType();
                    }
                }
                else
                {
                    // The server integer is cast directly, so it must match the MatsuType values.
                    gameDataMgr.favoriteMatsuType = (MatsuType)res.favorite_matsu_type;

                    GotoNextScene();
                }
            }
        },
        false);
    }

    /// <summary>
    /// プレイヤー名変更リクエスト
    /// </summary>
    private void RequestPlayerSetName()
    {
        ReqPlayerSetName req = new ReqPlayerSetName();
        // Sends the name held locally, which was set either from migration data or by other code
        // before this point.
        req.name = Singleton<GameDataManager>.instance.playerName;
        Singleton<NetworkManager>.instance.Request<ResPlayerSetName>("player/set_name", req, (result, error, res) => {

            // An NG-word error shows a message, then reopens registration at the name-input dialog
            // so another name can be entered. Every other error code just stops the chain.
            if (res.err_no != 0) {
                //NGワード判定の場合
                if (res.err_no == NetworkCode.API_CODE_INCLUDE_NG_WORD)
                {
                    SingletonMono<NetworkIndicator>.instance.Undisp(()=> {
                        //NG判定だった旨のダイアログ表示
                        SystemDialogOk systemDialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                        string messageText = string.Empty;//文章
                        messageText += "入力された名前に\n";
                        messageText += "不適切な単語が含まれているため\n";
                        messageText += "登録する事ができませんでした\n";
                        systemDialog.SetText(messageText);
                        systemDialog.onClosed = () =>
                        {
                            StartUserRegister(TitleDialogManager.DialogType.RegistrationInputName);
                        };
                        systemDialog.Open();
                    });
                }
                return;
            }

            // Keeps the cooldown returned by the server, then continues with the favourite type so
            // that both fields are set before the scene changes.
            Singleton<GameDataManager>.instance.changeNameCoolTime = res.change_name_cool_time;

            RequestPlayerSetFavoriteMatsuType();
        },
        false);
    }

    /// <summary>
    /// プレイヤー好みの松保持タイプ変更リクエスト
    /// </summary>
    private void RequestPlayerSetFavoriteMatsuType()
    {
        ReqPlayerSetFavoriteMatsuType req = new ReqPlayerSetFavoriteMatsuType();
        // The enum is sent as its integer value, the same representation the status response uses.
        req.favorite_matsu_type = (int)Singleton<GameDataManager>.instance.favoriteMatsuType;
        Singleton<NetworkManager>.instance.Request<ResPlayerSetFavoriteMatsuType>("player/set_favorite_matsu_type", req, (result, error, res) => {

            if (res.err_no != 0) { return; }

            Singleton<GameDataManager>.instance.changeFavoriteMatsuCoolTime = res.change_favorite_matsu_cool_time;
            // The player id is saved once the name and favourite type have both been accepted.
            Singleton<GameDataManager>.instance.SavePlayerId();
            GotoNextScene();
        },
        false);
    }

    /// <summary>
    /// 次のシーンへ移行
    /// </summary>
    private void GotoNextScene()
    {
        // Fades out first, then hides the indicator, then loads DataSetup, so the scene change
        // happens behind a full fade.
        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
        {
            SingletonMono<NetworkIndicator>.instance.Undisp(() =>
            {
                SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.DataSetup);
            });
        });
    }

    /// <summary>
    /// プレイヤーデータ削除テスト
    /// </summary>
    public void Debug_ClearPlayerData()
    {
        // On confirmation this clears the same local data as a successful migration but leaves
        // migration data untouched, then refreshes the id shown on the title.
        SystemDialogOkCancel systemDialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOkCancel();
        systemDialog.SetText("プレイヤーデータを初期化しますか？");
        systemDialog.onOk = () =>
        {
            Singleton<GameDataManager>.instance.ClearUUID();
            Singleton<GameDataManager>.instance.ClearPlayerId();
            Singleton<GameDataManager>.instance.ClearOptionSettingData();
            Singleton<GameDataManager>.instance.ClearBattleReturnData();
            Singleton<GameDataManager>.instance.ClearOpsRequestTimeData();

            Singleton<GameDataManager>.instance.playerName = string.Empty;

            m_UiTitle.SetPlayerId(Singleton<GameDataManager>.instance.GetPlayerId());
        };
        systemDialog.Open();
    }

    /// <summary>
    /// 引き継ぎクリック時処理
    /// </summary>
    private void OnClickMigration()
    {
        // The first callback re-enables the tap prompt. The second refreshes the displayed player
        // id after the migration dialog has changed it.
        m_TitleDialogManager.OpenMigrationDialog(() =>
        {
            m_UiTitle.SetActiveTap(true);
        }, () =>
        {
            m_UiTitle.SetPlayerId(Singleton<GameDataManager>.instance.GetPlayerId());

        });
    }

    /// <summary>
    /// キャッシュのクリアクリック時処理
    /// </summary>
    private void OnClickCacheClear()
    {
        var dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOkCancel();
        dialog.SetText("不要なデータを削除します\n\nゲームのプレイデータは\nそのまま残ります");
        // Choosing OK only assigns onClosed, so ClearCache runs when the dialog closes after OK.
        // If OK was never chosen, onClosed stays unset and nothing is cleared.
        dialog.onOk = () =>
        {
            dialog.onClosed = ClearCache;
        };
        dialog.Open();
    }

    /// <summary>
    /// キャッシュをクリアする
    /// </summary>
    private void ClearCache()
    {
        // Clears master data, then Unity's cached AssetBundle content, then the map cache. The
        // completion dialog opens without checking the bool returned by Caching.CleanCache.
        Singleton<MasterDataManager>.instance.ClearMasterData();

        Caching.CleanCache();
        FileHandler.ClearGoMapCache();
        var systemDialogOk = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
        systemDialogOk.SetText("キャッシュクリアが完了しました");
        systemDialogOk.Open();
    }

    #endregion
}
