/*
 * Builds the character detail view and handles its input. Initialize wires the buttons, looks up
 * the owned entry, creates the rarity background and the status window, picks the first comment,
 * and starts a coroutine that instantiates the model prefab into the normal and zoom roots.
 * ChangeDispMode switches between the normal and zoomed views through the zoom Animator; while
 * zoomed, it toggles a top or bottom message window chosen by phrase_pos. The back button leaves
 * zoom first and otherwise asks the controller for CharaList, and the dispatch button asks for
 * HelloWalk only when not zoomed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharaDitail : MonoBehaviour
{
    [System.Serializable]
    public class MessageWindow
    {
        public GameObject obj;
        public Text message;
        public Animator anim;
    }

    //キャラクターディテール
    [TooltipAttribute("キャラ詳細")]
    [SerializeField]
    GameObject m_MatsuDitail;

    //キャラクター松ルート
    [TooltipAttribute("松ルート")]
    [SerializeField]
    GameObject m_MatsuRoot;

    [SerializeField]
    [TooltipAttribute("ズーム松ルート")]
    GameObject m_ZoomMatsuRoot;

    //ステータスウィンドウのプレハブ
    [SerializeField]
    [TooltipAttribute("キャラステータスウィンドウ")]
    CharaStatus m_CharaStatusWindow;

    //ステータスウィンドウのルート
    [SerializeField]
    [TooltipAttribute("キャラステータスウィンドウルート")]
    GameObject m_CharaStatusWindowRoot;

    //キャラ背景
    [SerializeField]
    [TooltipAttribute("キャラ背景")]
    CharaDitailBg[] m_CharaBg;
    CharaDitailBg m_DispCharaBg;

    //キャラ背景の親オブジェクト
    [TooltipAttribute("キャラ背景ルート")]
    [SerializeField]
    GameObject m_CharaBgRoot;

    //戻るボタン
    [SerializeField]
    [TooltipAttribute("戻るボタン")]
    Button m_BackBtn;

    //カメラボタン
    [SerializeField]
    [TooltipAttribute("カメラボタン")]
    Button m_CameraBtn;

    [SerializeField]
    [TooltipAttribute("ズームアニメ")]
    Animator m_ZoomAnimator;

    [SerializeField]
    [TooltipAttribute("上側テキストアニメ")]
    MessageWindow m_TopMessage;

    [SerializeField]
    [TooltipAttribute("下側テキストアニメ")]
    MessageWindow m_BottomMessage;

    /// <summary>
    /// Kept as a field so the loaded asset can be read after the yield in CoLoadIcon.
    /// </summary>
    ResourceLoadOperation m_CharaLoadOperation;

    //アイコン用キャラデータ
    OwnMatsuData m_MatsuData;
    //表示用キャラクターゲームオブジェクト
    GameObject m_StatusCharaObj;
    GameObject m_ZoomCharaObj;
    //ステータスオブジェクト
    CharaStatus m_CharaStatus;

    //コントローラに伝える用アクション
    UnityEngine.Events.UnityAction<SceneId> m_ControllerAction;

    /// <summary>
    /// m_isZoom tracks the zoomed view and m_isNowDispText whether the message should be showing.
    /// m_isDispUpText picks the top window, and m_isFirstComment makes the next SetComment draw
    /// from the highest-rank pool.
    /// </summary>
    bool m_isZoom = false;

    bool m_isDispUpText = false;
    bool m_isNowDispText = false;
    bool m_isFirstComment = false;


    public void Initialize(bool isDispatc, int matsuID, UnityEngine.Events.UnityAction<SceneId> action)
    {
        m_BackBtn.onClick.AddListener(PushBackBtn);
        m_CameraBtn.onClick.AddListener(PushCameraBtn);

        m_ControllerAction = action;
        var data = calvonor.Singleton<GameDataManager>.instance.GetOwnMatsuDataFromMatsuId(matsuID);
        // With no owned data, only the buttons and the controller action are set up.
        if (data == null)
        {
            Debug.LogWarning("Not OwnMatsuData : " + matsuID);
            return;
        }

        m_MatsuData = data;

        // m_CharaBg is indexed by rarity minus 1, so rarity 1 uses element 0 and rarity 3 uses
        // element 2. The null check stops a repeat Initialize from adding a second background.
        if (m_DispCharaBg == null)
        {
            m_DispCharaBg = Instantiate(m_CharaBg[data.matsuData.rarity -1], m_CharaBgRoot.transform, false);
            m_DispCharaBg.Setup(matsuID);
        }

        //キャラステータス初期化
        m_CharaStatus = Instantiate(m_CharaStatusWindow, m_CharaStatusWindowRoot.transform, false);
        // A phrase_pos of 0 puts the message in the top window; any other value uses the bottom
        // one.
        m_isDispUpText = (data.matsuData.phrase_pos == 0);
        // With the flag set, this first SetComment fills both message texts with a top-rank phrase
        // before either window is shown.
        m_isFirstComment = true;
        SetComment();
        //ステータスのほうを初期化
        CharaStatus.DispType type = isDispatc ? CharaStatus.DispType.Dispatc : CharaStatus.DispType.Commentary;
        m_CharaStatus.Setup(matsuID, type);
        m_CharaStatus.SetDispatcBtnAction(PushDispatcBtn);
        m_CharaStatus.Open();

        StartCoroutine(CoLoadIcon());
    }

    IEnumerator CoLoadIcon()
    {
        m_CharaLoadOperation = ResourceUtility.LoadMatsuPrefabL(m_MatsuData.matsu_id, false);
        yield return m_CharaLoadOperation;

        // A missing prefab leaves both roots empty. OnDestroy still unloads, because it only
        // checks m_MatsuData.
        var prefab = m_CharaLoadOperation.GetAsset<GameObject>();
        if (prefab == null)
        {
            yield break;
        }
        m_StatusCharaObj = Instantiate(prefab, m_MatsuRoot.transform, false);
        // The same prefab is instantiated twice, so the status view and the zoom view each hold
        // their own object.
        m_ZoomCharaObj = Instantiate(prefab, m_ZoomMatsuRoot.transform, false);

    }

    void PushBackBtn()
    {
        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
        //ズーム中だったら戻る
        if (m_isZoom)
        {
            m_ZoomAnimator.ResetTrigger("ToStatus");
            m_isZoom = false;
            StartAnim("ToStatus", m_ZoomAnimator);
        }
        //それ以外だったら戻る
        else
        {
            m_ControllerAction.Invoke(SceneId.CharaList);
        }
    }

    void PushCameraBtn()
    {
        //写真撮影
        var shooter = calvonor.SingletonMono<CommonObject>.instance.CreatePhotoShoot();
        shooter.Setup(m_MatsuData.matsu_id);
        // While the shooter is open, overlay canvases on the UI layer are turned off, and they are
        // turned back on when it closes. Each callback searches the scene again, and canvases on
        // other layers or with other render modes are left alone.
        shooter.onOpened = () =>
        {
            // 誤クリック防止のため開いている間はUIのCanvasを無効化し、閉じたタイミングで戻す
            Canvas[] canvases = UnityEngine.Object.FindObjectsOfType<Canvas>();
            foreach (Canvas canvas in canvases)
            {
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay && canvas.gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    canvas.enabled = false;
                }
            }
        };
        shooter.onClosed = () =>
        {
            Canvas[] canvases = UnityEngine.Object.FindObjectsOfType<Canvas>();
            foreach (Canvas canvas in canvases)
            {
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay && canvas.gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    canvas.enabled = true;
                }
            }
        };

        shooter.Open(PhotoShoot.Type.PhotoShoot);
        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
    }

    void PushDispatcBtn()
    {
        // The dispatch request is ignored while zoomed.
        if (m_isZoom == false)
            m_ControllerAction.Invoke(SceneId.HelloWalk);
    }

    public void ChangeDispMode()
    {
        // endAnim is always true, so the XOR below just flips m_isNowDispText on each zoomed call.
        bool endAnim = true;

        if(m_isZoom)
        {
            m_isNowDispText ^= endAnim;

            string dispAnim;
            // Showing plays MessageIn with a fresh comment, and hiding plays MessageOut. For
            // example, the first tap after zooming flips false to true, so MessageIn and
            // SetComment run.
            if (m_isNowDispText)
            {
                dispAnim = "MessageIn";
                calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
                SetComment();
            }
            else
            {
                dispAnim = "MessageOut";
                calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
            }
            //テキスト位置が上
            if (m_isDispUpText)
            {
                // A window still inactive from entering zoom is simply activated instead of
                // triggered, so its first appearance comes from activation rather than from the
                // MessageIn trigger.
                if (m_TopMessage.obj.activeSelf == false)
                {
                    m_TopMessage.obj.SetActive(true);
                }
                else
                {
                    StartAnim(dispAnim, m_TopMessage.anim);
                }
            }
            //テキスト位置が下
            else
            {
                if (m_BottomMessage.obj.activeSelf == false)
                {
                    m_BottomMessage.obj.SetActive(true);
                }
                else
                {
                    StartAnim(dispAnim, m_BottomMessage.anim);
                }
            }
        }
        else
        {
            //アニメーション開始
            string dispAnim = "ToZoom";
            calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);

            //他をアクティブを閉じる
            m_TopMessage.obj.SetActive(false);
            m_BottomMessage.obj.SetActive(false);
            
            m_isZoom = true;
            m_isNowDispText = false;
            m_isFirstComment = true;
            StartAnim(dispAnim, m_ZoomAnimator);
        }
    }

    /// <summary>
    /// コメントセット
    /// </summary>
    private void SetComment()
    {
        string dispText = string.Empty;

        int rndNum = 0;
        // Phrases for this id and current rank are copied into a new list, so the sort below does
        // not reorder the source collection.
        var list = new System.Collections.Generic.List<MatsuPhraseData>(calvonor.Singleton<MasterDataManager>.instance.GetMatsuPhraseDataList(m_MatsuData.matsu_id, m_MatsuData.rank));
        //最初のコメントは柔軟に
        if (m_isFirstComment)
        {
            //限界最終から
            list.Sort((x, y) => y.rank - x.rank);
            //最大値を検索
            int maxRank = list[0].rank;
            // Sorting puts the highest rank first, and the loop then takes entries while their
            // rank equals that maximum, stopping at the first lower one. For example, ranks 3, 3,
            // 2, 1 give a pool of the two rank-3 phrases.
            System.Collections.Generic.List<MatsuPhraseData> tmpList = new System.Collections.Generic.List<MatsuPhraseData>();
            //限界足りてないコメントまでをリストにする
            for (int i = 0; i < list.Count; i++)
            {
                if (maxRank <= list[i].rank)
                {
                    tmpList.Add(list[i]);
                }
                else
                {
                    break;
                }
            }
            //リストの中で決める
            rndNum = Random.Range(0, tmpList.Count);
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count minus 1.
            dispText = tmpList[rndNum].phrase;
            m_isFirstComment = false;
        }
        else
        {
            //完全にランダムに
            rndNum = UnityEngine.Random.Range(0, list.Count);
            // Later comments pick uniformly from every phrase returned for the rank, not only the
            // top-rank ones.
            dispText = list[rndNum].phrase;
        }
        // Both windows get the same text, so whichever position is active shows it.
        m_TopMessage.message.text = dispText;
        m_BottomMessage.message.text = dispText;
    }

    void StartAnim(string triggerName, Animator anim)
    {
        anim.SetTrigger(triggerName);
    }

    void OnDestroy()
    {
        // Unloads with the same id and flag that CoLoadIcon loaded with; an entry not found in
        // Initialize skips this.
        if (m_MatsuData != null)
        {
            ResourceUtility.UnloadMatsuPrefabL(m_MatsuData.matsu_id, false);
        }
    }
}
