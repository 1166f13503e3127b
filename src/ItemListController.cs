/*
 * Shows the item list scene and decides which scene comes next after the player backs out, uses an
 * item, opens a box, declines agreement, or uses a jiisiki. Start plays the shop BGM, hands
 * callbacks to the UI manager and clears shared use state. A jiisiki use runs in stages.
 * StartLoadEffectIcon loads the icon, hands it to the effect and fades out. The fade callback
 * raises m_isSetupFinish, and the next Update picks the destination and starts the use effect.
 * Every route leaves through ChangeScene, which releases UI images, fades out and then loads the
 * scene.
 */
using calvonor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム一覧
/// </summary>
public class ItemListController : MonoBehaviour
{
    // アイテムリストタイプ
    private enum ListType
    {
        Item,       // アイテム
        Jisiki,     // じしき
        MatsuBox,   // マツ箱
        Num         // 項目数
    }

    [SerializeField]
    [Tooltip("UIアイテムリストの管理")]
    private UIItemListManager m_UIItemListMng = null;

    [SerializeField]
    [Tooltip("じいしき使用演出")]
    private JiisikiUseEffect m_JiisikiUseEfffect = null;

    private bool m_isSetupFinish = false;

    #region MonoBehaviour function
    void Start()
    {
        SingletonMono<AudioManager>.instance.PlayBgm(BgmId.SHOP);

        // もどるボタンアクション設定
        m_UIItemListMng.SetBtnAction(() =>
        {
            PushBackBtn();
        });

        // UI初期化
        m_UIItemListMng.Init();

        // 演出初期化
        m_JiisikiUseEfffect.Init();

        // アイテム使用時のアクション設定
        m_UIItemListMng.SetUseItemAction(UseItemAction);

        // じしき使用時のアクション設定
        m_UIItemListMng.SetUseJiisikiAction(StartLoadEffectIcon);

        // じしき箱を開ける
        m_UIItemListMng.SetOpenLockMBoxAction(() =>
        {
            ChangeScene(SceneId.MatsuBoxAnim);
        });

        // 同意しない場合のアクション設定
        m_UIItemListMng.SetNotAgreeAction(() =>
        {
            PushBackBtn(false);
        });

        // リセット
        GameDataManager.instance.isUseJiisiki = false;
        GameDataManager.instance.useJiisikiTargetMatsuData = null;
        GameDataManager.instance.useItemID = 0;
        m_isSetupFinish = false;
    }

    void Update()
    {
        // Only the fade-out callback in CoLoadIcomImage sets this flag. Clearing it at the end of
        // the block means the effect and the scene change start once per load.
        if(m_isSetupFinish)
        {
            // 使用するアイテムデータ
            ItemData useItemData = MasterDataManager.instance.GetItemData(GameDataManager.instance.useItemID);

            // じしきデータ
            JiisikiData useJisikiData = MasterDataManager.instance.GetJiisikiData(useItemData.item_type_id);

            // 次シーンID設定
            SceneId nextScene = useJisikiData.type == (int)JiisikiType.Remote ? 
                SceneId.HelloWalk : SceneId.Ops;

            // じしき使用演出開始
            m_JiisikiUseEfffect.StartUseJiisikiEffect(() =>
            {
                ChangeScene(nextScene);
            });

            m_isSetupFinish = false;
        }
    }
    #endregion

    #region Public function
    /// <summary>
    /// 戻るボタンが押された時の処理
    /// </summary>
    public void PushBackBtn(bool isPlaySe = true)
    {
        // The not-agree action passes false here, so that exit skips the cancel sound.
        if(isPlaySe)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
        }

        SceneId nextSceneId = GameDataManager.instance.nextSceneIdItemList;
        // A stored destination of Boot is replaced with Ops, so backing out never returns to the
        // boot scene.
        if(nextSceneId == SceneId.Boot)
        {
            nextSceneId = SceneId.Ops;
        }
        GameDataManager.instance.isUseItem = false;
        ChangeScene(nextSceneId); 
    }
    #endregion

    #region Private function
    /// <summary>
    /// アイコン画像読み込み開始
    /// </summary>
    private void StartLoadEffectIcon(int iconID)
    {
        StartCoroutine(CoLoadIcomImage(iconID));
    }

    /// <summary>
    /// アイテム使用時の処理
    /// </summary>
    private void UseItemAction()
    {
        GameDataManager.instance.isUseItem = true;
        ChangeScene(SceneId.Ops);
    }

    /// <summary>
    /// シーン変更直前処理
    /// </summary>
    /// <param name="nextSceneID"></param>
    private void ChangeScene(SceneId nextSceneID)
    {
        // UI画像を破棄
        m_UIItemListMng.OnChangeScene();

        // じしきの使用時は次シーンが歩くシーンの場合はフェードアウト色は白色
        if (nextSceneID == SceneId.HelloWalk && GameDataManager.instance.isUseJiisiki)
        {
            // The white fade applies only when both conditions hold. Any other transition keeps
            // whatever fade colour is already set.
            FadeManager.instance.SetColor(Color.white);
        }

        FadeManager.instance.Play(FadeManager.Type.OUT, () =>
        {
            soltazo.SceneManager.instance.LoadScene(nextSceneID, false);
        });
    }
    #endregion

    #region Coroutine
    /// <summary>
    /// アイコン画像読み込みコルーチン
    /// </summary>
    /// <param name="useIconID"></param>
    /// <returns></returns>
    private System.Collections.IEnumerator CoLoadIcomImage(int useIconID)
    {
        // 画像を読み込む
        ResourceLoadOperation loadIconOperation = ResourceUtility.LoadItemIcon(useIconID);
        yield return loadIconOperation;
        GameObject prefab = loadIconOperation.GetAsset<GameObject>();
        // If no prefab is loaded, the coroutine ends before the fade, so m_isSetupFinish stays
        // false and neither the effect nor a scene change happens.
        if(prefab == null)
        {
            yield break;
        }

        // 画像を設定
        m_JiisikiUseEfffect.SetLoadIcomImage(prefab);

        // フェードアウト再生
        FadeManager.instance.Play(FadeManager.Type.OUT, () =>
        {
            m_isSetupFinish = true;
        });
    }
    #endregion

}
