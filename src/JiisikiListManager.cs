/*
 * Drives the jiisiki tab of an item screen. Setup wires the tab toggle and the recycle button,
 * then builds one JiisikiListNode per owned jiisiki in a coroutine that yields after each node;
 * the coroutine is paused and resumed as the tab toggles. Tapping a node reaches PushJiisikiIcon
 * with the node's list index, which runs the usability and GPS-area checks in CheckUseJiisiki and
 * then opens a JiisikiUseWindow. Confirming sends "ops/use_jiisiki", and on success the response
 * is stored in GameDataManager and the callback from SetUseJiisikiAction runs once the window
 * closes. The recycle window shares this screen's icon and node lists, and its counts are copied
 * back into the nodes when it begins closing after OK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using calvonor;

public class JiisikiListManager : MonoBehaviour
{
    [SerializeField]
    [Tooltip("アイテムアイコン")]
    private GameObject m_IconNode;                      //アイテムアイコン

    [SerializeField]
    [Tooltip("アイテムアイコンルート")]
    private GameObject m_IconNodeRoot;

    [SerializeField]
    [Tooltip("じいしきリスト")]
    private GameObject m_JiisikiList;                   //じいしきリスト

    [SerializeField]
    [Tooltip("表示項目がないときの表示")]
    private GameObject m_NoItemText;

    [SerializeField]
    [Tooltip("じきしきリサイクルウィンドウ")]
    private JiisikiRecycleWindow m_JiisikiRecycleWindow;//じきしきリサイクルウィンドウ
    /// <summary>
    /// Instance of the recycle window while it is open (a closed window is destroyed);
    /// OpenUseJiisikiWindow opens nothing while it is open.
    /// </summary>
    private JiisikiRecycleWindow m_DispJiisikiRecycleWindow;

    [SerializeField]
    [Tooltip("じいしき使用確認ウィンドウ")]
    private JiisikiUseWindow m_JiisikiUseWindow;        //じいしき使用確認ウィンドウ
    /// <summary>
    /// Use window currently shown; UseJiisiki, ResponseOpsUseJiisiki and NotUseJiisiki all act on
    /// this one instance, and UseJiisiki and NotUseJiisiki do nothing when it is null or destroyed.
    /// </summary>
    private JiisikiUseWindow m_DispJiisikiUseWindow;

    [SerializeField]
    [Tooltip("じいしき使用注意ウィンドウ")]
    private UiJiishikiAlartWindow m_JiishikiAlartWindow;//じいしき使用注意ウィンドウ
    /// <summary>
    /// Alert window from CheckIsOpenJiisikiAlart; its OK and cancel handlers close this same
    /// instance.
    /// </summary>
    private UiJiishikiAlartWindow m_DispJiishikiAlartWindow;

    [SerializeField]
    [Tooltip("エリア外での使用確認ウインドウ")]
    private OutOfRangeJiisikiConfirmWindow m_OutOfRangeJiisikiConfirmWindow;

    [SerializeField]
    [Tooltip("じいしきが使用できないウインドウ")]
    private JiisikiUnusableWindow m_JiisikiUnusableWindow;
    
    [Tooltip("所持数と上限数の影")]
    [SerializeField]
    private TextMeshProUGUI m_PossessionCountShadow;          //保有数

    [Tooltip("所持数と上限数")]
    [SerializeField]
    private TextMeshProUGUI m_PossessionCount;          //保有数

    [SerializeField]
    [Tooltip("じいしきタブ")]
    private Toggle m_TabJiisiki;                        //じいしきタブ

    [SerializeField]
    [Tooltip("リサイクルボタン")]
    private Button m_RecycleBtn;                        //リサイクルボタン

    /// <summary>
    /// Used in place of the GpsManager reading in PushJiisikiIcon, CheckUseJiisiki and UseJiisiki
    /// whenever m_ForcedUseGps is true.
    /// </summary>
    [SerializeField]
    [Tooltip("GPSを緯度")]
    private double m_GpsLatitude = 35.6974983215332;

    [SerializeField]
    [Tooltip("GPSを経度")]
    private double m_GpsLongitude = 139.669494628906;

    /// <summary>
    /// When true, the fixed coordinates above replace the GPS reading and the "GPS not running"
    /// error is skipped for Local jiisiki.
    /// </summary>
    [SerializeField]
    [Tooltip("GPSを強制使用フラグ")]
    private bool m_ForcedUseGps = false;

    /// <summary>
    /// Receives the used item's icon_id after a successful use, only once the use window has
    /// closed; invoked without a null check.
    /// </summary>
    private UnityAction<int> m_UseJiisikiCallback;
    /// <summary>
    /// Invoked after the alert window closes when the player cancels it; invoked without a null
    /// check.
    /// </summary>
    private UnityAction m_NotAgreeAction;

    /// <summary>
    /// Parallel lists: entry i of both belongs to the same node, and each node's index from Setup
    /// equals its position here, which PushJiisikiIcon relies on.
    /// </summary>
    private List<GameObject> m_JiisikiIconList = new List<GameObject>();
    private List<JiisikiListNode> m_JiisikiDataList = new List<JiisikiListNode>();
    /// <summary>
    /// Kept only to pass on to the recycle window's Init.
    /// </summary>
    private ResourceLoadOperation m_LoadIconOperation;
    /// <summary>
    /// The same enumerator is stopped and restarted by tab changes, so node creation resumes where
    /// it left off instead of starting over; CreateIconNode sets it to null when finished.
    /// </summary>
    private IEnumerator m_CoCreateNode;

    /// <summary>
    /// じいしきリスト初期化
    /// </summary>
    /// <param name="operation"></param>
    /// <param name="isTabOn"></param>
    public void Setup(ResourceLoadOperation operation, bool isTabOn = false)
    {
        m_TabJiisiki.isOn = isTabOn;
        m_JiisikiList.SetActive(m_TabJiisiki.isOn);
        m_TabJiisiki.onValueChanged.AddListener(ChangeTabJiisiki);

        m_RecycleBtn.onClick.AddListener(() => RecycleBtn(true));

        m_LoadIconOperation = operation;
        // Created even while the object is inactive so that ChangeTabJiisiki can start it later.
        m_CoCreateNode = CreateIconNode();
        // Unity cannot start a coroutine on an inactive GameObject, so creation and the alert wait
        // for ChangeTabJiisiki in that case.
        if (gameObject.activeSelf) {
            StartCoroutine(m_CoCreateNode);  //じいしきノード，アイコン作成

            CheckIsOpenJiisikiAlart(); //じいしき使用説明
        }
        // Runs whether or not the object is active, so the count label and recycle button are
        // correct from the start.
        UpdatemPossessionJiisikiCount();
        SetDispNoItemText();
    }

    public void SetUseJiisikiAction(UnityAction<int> useAction)
    {
        m_UseJiisikiCallback = useAction;
    }

    public void SetNotAgreeAction(UnityAction action)
    {
        m_NotAgreeAction = action;
    }

    /// <summary>
    /// 所持数更新
    /// </summary>
    public void UpdatemPossessionJiisikiCount()
    {
        int haveCount = Singleton<GameDataManager>.instance.GetHaveJiisikiNum();     //保有数
        int maxCount = Singleton<MasterDataManager>.instance.cfgMaxOwnJiisikiNum;     //上限数
        // Example: holding 3 leaves recycling disabled; holding 4 enables it.
        m_RecycleBtn.interactable = (haveCount >= 4); //4つ以上あればリサイクル可能
        // Shadow and main label show the same text, e.g. 5 held with a limit of 20 gives "5 / 20".
        m_PossessionCountShadow.text = string.Format("{0} / {1}", haveCount.ToString(), maxCount.ToString());
        m_PossessionCount.text = string.Format("{0} / {1}", haveCount.ToString(), maxCount.ToString());
    }

    /// <summary>
    /// じきしきタブ変更
    /// </summary>
    /// <param name="isOn"></param>
    public void ChangeTabJiisiki(bool isOn)
    {
        m_JiisikiList.SetActive(isOn);
        if (isOn)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE, false);
            CheckIsOpenJiisikiAlart(); //じいしき使用説明
            // Resumes the saved enumerator, so nodes already made are not created twice; null
            // means creation has finished.
            if (m_CoCreateNode != null)
            {
                StartCoroutine(m_CoCreateNode);  //じいしきノード，アイコン作成
            }

            // Nodes created while the tab was off have no icon yet; StartLoadIcon ignores nodes
            // that are loaded or still loading.
            foreach (var jiisiki in m_JiisikiDataList)
            {
                jiisiki.StartLoadIcon();
            }

            UpdatemPossessionJiisikiCount();
        }
        else
        {
            if (m_CoCreateNode != null)
            {
                // The enumerator stays in m_CoCreateNode, so turning the tab on again continues
                // from the next item.
                StopCoroutine(m_CoCreateNode);
            }
        }

        SetDispNoItemText();
    }

    /// <summary>
    /// じいしきアイコンタッチ
    /// </summary>
    /// <param name="nodeIndex"></param>
    public void PushJiisikiIcon(int nodeIndex)
    {
        // The node holds its own copy of the data, so only its item_id is used and the live owned
        // data is read again from GameDataManager.
        int itemID = m_JiisikiDataList[nodeIndex].jiisikiData.item_id;
        var ownItem = Singleton<GameDataManager>.instance.GetOwnItemData(itemID);
        // Taps on items no longer held, for example after recycling, are ignored silently without
        // a sound.
        if (ownItem == null || ownItem.num <= 0)
        {
            return;
        }

        SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE, false);

        // False covers both a shown error and the out-of-range confirm window, which opens the use
        // window itself later.
        if (CheckUseJiisiki(ownItem))
        {
            var gpsData = Singleton<GpsManager>.instance.GetLastData();
            double lat = gpsData.latitude;
            double lng = gpsData.longitude;
            if (m_ForcedUseGps)
            {
                lat = m_GpsLatitude;
                lng = m_GpsLongitude;
            }
            OpenUseJiisikiWindow(itemID, lat, lng);
        }
    }

    /// <summary>
    /// ハローウォークエリア外判定するじいしきアイコンタッチ
    /// </summary>
    public bool CheckUseJiisiki(OwnItemData ownItem)
    {
        // The master entry is looked up by item_type_id, not item_id.
        var dataJiisiki = Singleton<MasterDataManager>.instance.GetJiisikiData(ownItem.itemData.item_type_id);
        
        // An is_usable of 0 shows the unusable window and stops.
        if (dataJiisiki.is_usable == 0)
        {
            var window = GameObject.Instantiate(m_JiisikiUnusableWindow);
            window.Open();
            return false;
        }

        // Types other than Local need no location check.
        if (dataJiisiki.type != (int)JiisikiType.Local)
        {
            return true;
        }

        // Local jiisiki need a running GPS unless m_ForcedUseGps is set.
        if (!Singleton<GpsManager>.instance.isRunning && !m_ForcedUseGps)
        {
            var dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogError();
            dialog.SetText("GPSの情報を取得する事が\nできませんでした\n\n電波の状況が悪いか\nGPSの機能がOFFに\nなっている可能性が\nあります\n\nGPSの状況をご確認の上\n電波状況の良い場所へ\n移動してください");
            dialog.Open();
            return false;
        }

        var gpsData = Singleton<GpsManager>.instance.GetLastData();
        double lat = gpsData.latitude;
        double lng = gpsData.longitude;
        if (m_ForcedUseGps)
        {
            lat = m_GpsLatitude;
            lng = m_GpsLongitude;
        }
        if (Singleton<MasterDataManager>.instance.CheckInsideHellowalkArea(lat, lng))
        {
            return true;
        }
        else
        {
            // Outside every area, the nearest area is looked up; when there is none, use is
            // refused.
            var nearHwArea = Singleton<MasterDataManager>.instance.GetNearHellowalkArea(lat, lng);
            if (nearHwArea == null)
            {
                var dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogError();
                dialog.SetText("現在の場所では使用できません");
                dialog.Open();
                return false;
            }
            // Use outside an area is moved to the nearest area's centre, and these coordinates
            // reach OpenUseJiisikiWindow through the closure below.
            lat = nearHwArea.clat;
            lng = nearHwArea.clng;

            var window = Instantiate(m_OutOfRangeJiisikiConfirmWindow);
            // onClosed is set only inside onOk, so the use window opens after OK and after the
            // confirm window has finished closing; cancelling opens nothing.
            window.onOk = () => {
                window.onClosed = () =>
                {
                    OpenUseJiisikiWindow(ownItem.item_id, lat, lng);
                };
            };
            window.Open();
            // Returns false so PushJiisikiIcon does not also open a use window with the raw GPS
            // position.
            return false;
        }
    }

    /// <summary>
    ///じいしき使用確認
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="lat"></param>
    /// <param name="lng"></param>
    public void OpenUseJiisikiWindow(int itemId, double lat, double lng)
    {
        // Checks the recycle window, not the use window, so no use window opens while the recycle
        // window is open.
        if (m_DispJiisikiRecycleWindow == null)
        {
            m_DispJiisikiUseWindow = GameObject.Instantiate<JiisikiUseWindow>(m_JiisikiUseWindow);
            m_DispJiisikiUseWindow.Init(itemId, lat, lng);

            // Both buttons go to PushUseWindowBtn, which calls the window's OnOk or OnCancel; onOk
            // and onCancel are set below to UseJiisiki and NotUseJiisiki.
            m_DispJiisikiUseWindow.SetBtnAction(PushUseWindowBtn);

            m_DispJiisikiUseWindow.onOk = UseJiisiki;
            m_DispJiisikiUseWindow.onCancel = NotUseJiisiki;

            m_DispJiisikiUseWindow.Open();
        }
    }

    /// <summary>
    /// リサイクルボタン
    /// </summary>
    /// <param name="isActive"></param>
    public void RecycleBtn(bool isActive)
    {
        SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE, false);
        if (m_DispJiisikiRecycleWindow == null)
        {
            // Created when none is open; the recycle window is given the same icon and node lists as
            // this screen.
            m_DispJiisikiRecycleWindow = GameObject.Instantiate<JiisikiRecycleWindow>(m_JiisikiRecycleWindow);

            m_DispJiisikiRecycleWindow.Init(m_LoadIconOperation, m_JiisikiIconList, m_JiisikiDataList);

            m_DispJiisikiRecycleWindow.SetBtnAction(PushRecycleWindowBtn);
        }
        // Open is called on a newly created instance and on one that already exists alike.
        m_DispJiisikiRecycleWindow.Open();
    }

    /// <summary>
    /// じいしきリサイクルボタン
    /// </summary>
    /// <param name="isOK"></param>
    private void PushRecycleWindowBtn(bool isOK)
    {
        if (isOK)
        {
            // The copy-back is attached after OnOk and runs when the window begins closing.
            m_DispJiisikiRecycleWindow.OnOk();
            // Counts are copied by index, so the recycle list must be in the same order and at
            // least as long; e.g. entry 2 with num 0 sets node 2 to 0, which hides it.
            m_DispJiisikiRecycleWindow.onBeginClose = () =>
            {
                var dataList = m_DispJiisikiRecycleWindow.GetDataList();
                for (int i = 0; i < m_JiisikiDataList.Count; i++)
                {
                    m_JiisikiDataList[i].SetItemNum(dataList[i].jiisikiData.num);
                }

                // Recycling changes the total, so the label, the recycle button and the empty text
                // are refreshed.
                UpdatemPossessionJiisikiCount();
                SetDispNoItemText();
            };
        }
        else
        {
            m_DispJiisikiRecycleWindow.Close();
        }
    }

    /// <summary>
    /// じいしき使用界面選択
    /// </summary>
    /// <param name="isOK"></param>
    private void PushUseWindowBtn(bool isOK)
    {
        if (isOK)
        {
            m_DispJiisikiUseWindow.OnOk();
        }
        else
        {
            // The cancel sound is played here; the OK path plays no sound in this method.
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL, false);
            m_DispJiisikiUseWindow.OnCancel();
        }
    }

    /// <summary>
    /// じいしき使用
    /// </summary>
    private void UseJiisiki()
    {
        // Unity's object check, so a destroyed window counts as absent.
        if (m_DispJiisikiUseWindow)
        {
            // SelectJiisikiID is looked up as an item_id, the same value passed to Init.
            var ownItem = Singleton<GameDataManager>.instance.GetOwnItemData(m_DispJiisikiUseWindow.SelectJiisikiID);
            if (ownItem != null && ownItem.num > 0)
            {
                var JiisikiData = Singleton<MasterDataManager>.instance.GetJiisikiData(ownItem.itemData.item_type_id);

                var gpsData = Singleton<GpsManager>.instance.GetLastData();
                double lat = gpsData.latitude;
                double lng = gpsData.longitude;
                if (m_ForcedUseGps)
                {
                    lat = m_GpsLatitude;
                    lng = m_GpsLongitude;
                }

                // For Local jiisiki the GPS and area checks are repeated at confirm time, and an
                // out-of-area position is again moved to the nearest area's centre.
                if (JiisikiData.type == (int)JiisikiType.Local)
                {
                    string errorText = null;
                    if (!Singleton<GpsManager>.instance.isRunning && !m_ForcedUseGps)
                    {
                        errorText = "GPSの情報を取得する事が\nできませんでした\n\n電波の状況が悪いか\nGPSの機能がOFFに\nなっている可能性が\nあります\n\nGPSの状況をご確認の上\n電波状況の良い場所へ\n移動してください";
                    }
                    else if (!Singleton<MasterDataManager>.instance.CheckInsideHellowalkArea(lat, lng))
                    {
                        var nearHwArea = Singleton<MasterDataManager>.instance.GetNearHellowalkArea(lat, lng);
                        if (nearHwArea == null)
                        {
                            errorText = "現在の場所では使用できません";
                        }
                        else
                        {
                            lat = nearHwArea.clat;
                            lng = nearHwArea.clng;
                        }
                    }

                    // The error dialog opens only after the use window has closed, through
                    // onClosed.
                    if (errorText != null) {
                        m_DispJiisikiUseWindow.onClosed = () =>
                        {
                            var dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogError();
                            dialog.SetText(errorText);
                            dialog.Open();
                        };
                        m_DispJiisikiUseWindow.Close();
                        return;
                    }
                }

                // Stored before the request is sent, whatever its result.
                Singleton<GameDataManager>.instance.useItemID = ownItem.item_id;

                // The indicator stays up until ResponseOpsUseJiisiki hides it.
                SingletonMono<NetworkIndicator>.instance.Disp();
                ReqOpsUseJiisiki req = new ReqOpsUseJiisiki();
                req.lat = lat;
                req.lng = lng;
                // The request sends the owned-item row id, not the item_id.
                req.own_item_id = ownItem.id;

                Singleton<NetworkManager>.instance.Request<ResOpsUseJiisiki>("ops/use_jiisiki", req, ResponseOpsUseJiisiki, false);
            }
            else
            {
                Debug.Log("Not item data");
                m_DispJiisikiUseWindow.Close();
            }
        }
    }

    private void ResponseOpsUseJiisiki(NetworkClient.Result result, string error, ResOpsUseJiisiki res)
    {
        // All handling runs in the Undisp callback, after the indicator is gone.
        SingletonMono<NetworkIndicator>.instance.Undisp(() => {
            if (result != NetworkClient.Result.Success || res.err_no != 0)
            {
                string[] errorList = null;
                string errorMessage = string.Empty;
                // Only these two codes have text; for any other failure errorList stays null and
                // errorMessage stays empty.
                if (res.err_no == NetworkCode.API_CODE_JIISIKI_ALREADY_EXISTS)
                {// このじいしきで既にOPSが出現しています。
                    errorList = new string[] { 
                        "このじいしきによって出現した",
                        "6つ子がOPS上に存在します",
                        string.Empty,
                        "新たに使用するにはこの",
                        "じいしきで出現した6つ子と",
                        "じゃんけんバトルを行う",
                        "必要があります" };
                }
                else if (res.err_no == NetworkCode.API_CODE_TOO_MANY_JIISIKI)
                {// 周辺のじいしきの上限数を超えてしまいます。
                    errorList = new string[] {
                        "じいしきによって多数の",
                        "6つ子が出現しているため",
                        "新たにじいしきを使用する",
                        "ことができません",
                        string.Empty,
                        "新たにじいしきを使用するには",
                        "じいしきによって出現した",
                        "6つ子とじゃんけんバトルを",
                        "行う必要があります" };
                }

                // Lines are joined with '\n' between them and none after the last, so 7 lines give
                // 6 breaks; string.Empty entries become blank lines.
                for (int i = 0; errorList != null && i < errorList.Length; i++)
                {
                    errorMessage += errorList[i];
                    if (i != errorList.Length - 1)
                    {
                        errorMessage += '\n';
                    }
                }

                m_DispJiisikiUseWindow.onClosed = () =>
                {
                    var dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                    dialog.SetText(errorMessage);
                    dialog.Open();
                };
                m_DispJiisikiUseWindow.Close();
                return;
            }

            // The server's updated owned item replaces the local one.
            Singleton<GameDataManager>.instance.SetOwnItemData(res.own_item);
            //じゃんけんバトルフラグを設定
            Singleton<GameDataManager>.instance.isUseJiisiki = true;

            Singleton<GameDataManager>.instance.useJiisikiTargetMatsuData = res.target_jiisiki;
            // The target returned by the server is stored and flagged as new.
            Singleton<GameDataManager>.instance.useJiisikiTargetMatsuData.is_new = true;

            // The callback waits for the window to close and receives the used item's icon_id.
            m_DispJiisikiUseWindow.onClosed = () => {
                Singleton<GameDataManager>.instance.isUseItem = true;
                m_UseJiisikiCallback.Invoke(res.own_item.itemData.icon_id);
            };

            m_DispJiisikiUseWindow.Close();
        });
    }

    /// <summary>
    /// じきしき未使用画面戻る
    /// </summary>
    private void NotUseJiisiki()
    {
        if (m_DispJiisikiUseWindow)
        {
            m_DispJiisikiUseWindow.Close();
        }
    }

    /// <summary>
    /// 画面下部にアイテムが無いという文言を表示
    /// </summary>
    private void SetDispNoItemText()
    {
        // Does nothing while the tab is off, leaving the text as it was.
        if (!m_TabJiisiki.isOn)
        {
            return;
        }

        // Checks the live owned list, not the nodes: the text is hidden if any held item with
        // master data is of the Jiisiki type.
        foreach (var ownItem in Singleton<GameDataManager>.instance.GetOwnItemList())
        {
            if (ownItem.num > 0 && ownItem.itemData != null && ownItem.itemData.item_type == (int)ItemType.Jiisiki)
            {
                m_NoItemText.SetActive(false);
                return;
            }
        }

        m_NoItemText.SetActive(true);
    }

    /// <summary>
    /// じいしきの注意画面を出す
    /// </summary>
    private void CheckIsOpenJiisikiAlart()
    {
        // Shown only while no tutorial record 100 exists and at least one jiisiki is held, so it
        // reappears on each Setup and each tab-on until OK is pressed.
        var tutorialData = Singleton<GameDataManager>.instance.GetTutorialData(100);
        if (tutorialData == null && Singleton<GameDataManager>.instance.GetHaveJiisikiNum() > 0)
        {
            m_DispJiishikiAlartWindow = GameObject.Instantiate(m_JiishikiAlartWindow);
            m_DispJiishikiAlartWindow.Init();
            m_DispJiishikiAlartWindow.onOk = () => {
                int tutorialID = 100;
                
                var req = new ReqPlayerClearTutorial();
                req.tutorial_id = tutorialID;

                // The window is closed right after sending, without waiting for the response.
                Singleton<NetworkManager>.instance.Request<ResPlayerClearTutorial>("player/clear_tutorial",
                    req,
                    (NetworkClient.Result result, string error, ResPlayerClearTutorial res) =>
                    {
                           // The record is stored locally in the callback without checking result,
                           // which stops the alert from showing again.
                           var data = new TutorialData();
                           data.tutorial_id = tutorialID;
                           data.pregress = true;
                           Singleton<GameDataManager>.instance.SetTutorialData(data);
                    },
                    false
                );

                m_DispJiishikiAlartWindow.Close();
            };

            m_DispJiishikiAlartWindow.onCancel = () => {
                // The not-agree action waits until the alert has finished closing.
                m_DispJiishikiAlartWindow.onClosed = () => {
                    m_NotAgreeAction.Invoke();
                };
                m_DispJiishikiAlartWindow.Close();
            };
            m_DispJiishikiAlartWindow.Open();
        }
    }

    /// <summary>
    /// じいしきアイテムノード，アイコン作成
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateIconNode()
    {
        var itemDataList = Singleton<GameDataManager>.instance.GetOwnItemList();
        // Sorts the returned list in place by itemData.order ascending; e.g. orders 3 and 7
        // compare as -4, so 3 comes first.
        itemDataList.Sort((x, y) =>
        {
            // Rows with no master data go last; the loop below skips them.
            if (x.itemData == null || y.itemData == null)
            {
                return (x.itemData == null ? 1 : 0) - (y.itemData == null ? 1 : 0);
            }
            return x.itemData.order - y.itemData.order;
        });

        foreach (var JiisikiData in itemDataList)
        {
            // Items held zero times or without master data get no node.
            if (JiisikiData.num <= 0 || JiisikiData.itemData == null)
            {
                continue;
            }

            if (JiisikiData.itemData.item_type == (int)ItemType.Jiisiki)
            {
                GameObject icon = Instantiate(m_IconNode);
                JiisikiListNode node = icon.GetComponent<JiisikiListNode>();

                icon.transform.SetParent(m_IconNodeRoot.transform, false);

                // The index is the current count, which equals this node's position after the Add
                // below.
                node.Setup(JiisikiData, m_JiisikiDataList.Count, PushJiisikiIcon);

                // Icons load now only when the tab is visible; otherwise ChangeTabJiisiki starts
                // them.
                if (m_TabJiisiki.isOn)
                {
                    node.StartLoadIcon();
                }

                m_JiisikiIconList.Add(icon);
                m_JiisikiDataList.Add(node);

                // One node is created per frame.
                yield return null;
            }
        }

        // Cleared so later tab changes do not restart a finished enumerator.
        m_CoCreateNode = null;
    }

    public void OnChangeScene()
    {
        // Stops node creation that is still running.
        if (m_CoCreateNode != null)
        {
            StopCoroutine(m_CoCreateNode);
        }
    }
}
