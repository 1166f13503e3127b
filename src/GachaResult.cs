/*
 * Steps through drawn items one at a time, showing each item's icon, background and a name plate
 * chosen by rarity, with an in-and-out animation. The caller creates one icon and one background
 * per item through CreateIcon and CreateBg, in item order, then calls Init and then StartAnim.
 * Each item plays its In animation; then a tap, or m_IconDispTime of waiting, moves on. After the
 * last item the finish action runs and the object destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class GachaResult : MonoBehaviour
{

    [Tooltip("アイコンの表示時間")]
    [SerializeField] private float m_IconDispTime;

    [Tooltip("アイテム表示場所")]
    [SerializeField] private Transform m_ItemIconRoot;
    [Tooltip("背景の表示場所")]
    [SerializeField] private Transform m_BgRoot;

    // アニメーション
    [Tooltip("アニメーション")]
    [SerializeField] private Animator m_Anim = null;
    /// <summary>
    /// Trigger hashes for each item's entry and exit animations. In and Out are each reset before
    /// the other is set.
    /// </summary>
    public static readonly int ANIM_TRIGGER_IN = Animator.StringToHash("In");
    public static readonly int ANIM_TRIGGER_OUT = Animator.StringToHash("Out");

    [System.Serializable]
    public class NamePlate
    {
        public GameObject plate;
        public Text name;
    }


    private enum PlateType
    {
        Mob = 0, SMob, Star, Secret, Event, Num
    }

    [Tooltip("名前表示")]
    [SerializeField] private NamePlate[] m_NamePlate = new NamePlate[(int)PlateType.Num];

    int m_DispIndex;                                                        // 現在いるアイコン番号
    int m_PrevDispIndex;                                                    // 前のアイコンのインデックス
    private List<ItemData> m_ItemDataList = new List<ItemData>();           // 渡されたアイテムのリスト
    private List<GameObject> m_IconList = new List<GameObject>();           // 現在のアイテムアイコンリスト
    private List<GameObject> m_BgList = new List<GameObject>();             // アイテムアイコンの演出BG
    private bool m_isDispWait;                                              // 演出用待機
    private bool m_isInputEnabled;                                          // 入力受付
    private bool m_isPlayStartBgm;                                          // 演出開始の音を再生する
    private float m_ElapsedTime;                                            // タイム管理
    private UnityAction m_FinishAction;                                     // 終了判定
    /// <summary>
    /// Held so a tap can stop a pending wait, and cleared when the wait finishes. Update starts the
    /// exit wait only while this is null.
    /// </summary>
    private IEnumerator m_CoWaitAnim;                                       // アニメ待機用コルーチン

    private void Update()
    {
        // Input is accepted only after the In animation has finished. The flag is cleared at once,
        // so a held button counts only once.
        if (m_isInputEnabled && Input.GetMouseButton(0))
        {
            // タップ処理
            m_isDispWait = false;
            m_isInputEnabled = false;

            // With items left, a tap skips the Out animation: the state restarts from time 0, In
            // is triggered and the next item is shown at once.
            if (m_DispIndex + 1 < m_IconList.Count)
            {
                // アニメ待機中ならキャンセル
                if (m_CoWaitAnim != null)
                {
                    StopCoroutine(m_CoWaitAnim);
                    m_CoWaitAnim = null;
                }

                m_Anim.Play("UiGachaResult", 0, 0.0f);
                m_Anim.SetTrigger(ANIM_TRIGGER_IN);
                NextItem();
            }
            else
            {
                // On the last item the Out animation plays first, and NextItem, which ends the
                // sequence, runs after it.
                if (m_CoWaitAnim == null)
                {
                    m_Anim.ResetTrigger(ANIM_TRIGGER_IN);
                    m_Anim.SetTrigger(ANIM_TRIGGER_OUT);
                    m_CoWaitAnim = CoWaitAnim(NextItem);
                    StartCoroutine(m_CoWaitAnim);
                }
            }

        }
        else if (m_isDispWait)
        {
            // 自動送り
            m_ElapsedTime += Time.deltaTime;
            // With m_IconDispTime at 2, the Out animation starts on the first frame on which the
            // accumulated time passes 2 seconds.
            if (m_ElapsedTime > m_IconDispTime)
            {
                m_isDispWait = false;
                m_Anim.ResetTrigger(ANIM_TRIGGER_IN);
                m_Anim.SetTrigger(ANIM_TRIGGER_OUT);
                m_CoWaitAnim = CoWaitAnim(NextItem);
                StartCoroutine(m_CoWaitAnim);
            }
        }
    }

    /// <summary>
    /// 掘り出し物抽選結果画面を開く
    /// </summary>
    /// <param name="iconData"></param>
    /// <param name="action"></param>
    public void Init(List<ItemData> iconData, UnityAction action = null) {
        // アニメーション停止
        m_Anim.speed = 0f;

        // The animator speed was set to 0 just above and stays frozen until StartAnim sets it back
        // to 1. The indexes are reset so the first item shown is index 0.
        m_ItemDataList = iconData;
        m_DispIndex = 0;
        m_PrevDispIndex = -1;
        m_isPlayStartBgm = true;
        m_FinishAction = action;
    }

    /// <summary>
    /// アニメーションをスタートする
    /// </summary>
    public void StartAnim() {
        // アニメーション開始
        m_Anim.speed = 1f;
        SetDispResultParam();
    }

    /// <summary>
    /// 次のアイテムを出す
    /// </summary>
    public void NextItem() {
        // The sequence ends when the index passes the number of created icons, so the icons must
        // match the item list in count.
        m_DispIndex++;
        if (m_DispIndex >= m_IconList.Count) {
            if (m_FinishAction != null) {
				m_FinishAction();
            }
            Destroy(gameObject);
        } else {
            SetDispResultParam();
        }
    }

    /// <summary>
    /// 表示パラメーターをセットする
    /// </summary>
    private void SetDispResultParam()
    {
        // A null entry is skipped by moving straight on to the next index.
        var getItem = m_ItemDataList[m_DispIndex];
        m_isInputEnabled = false;
        if (getItem != null)
        {
        
            // レア度に応じて名前の背景を表示
            int matsuId = MasterDataManager.instance.GetJiisikiData(getItem.item_type_id).matsu_id;
            int rarity = MasterDataManager.instance.GetMatsuData( matsuId ).rarity;
            m_NamePlate[(int)PlateType.Mob].plate.SetActive(rarity == (int)MatsuRarity.Mob);
            m_NamePlate[(int)PlateType.SMob].plate.SetActive(rarity == (int)MatsuRarity.SuperMob);
            m_NamePlate[(int)PlateType.Star].plate.SetActive(rarity == (int)MatsuRarity.Star);
            m_NamePlate[(int)PlateType.Secret].plate.SetActive(rarity == (int)MatsuRarity.Limited);
            // Only the plate matching the rarity is shown, and the Event plate is always hidden.
            // The name is then written to the plate at index rarity − 1; for example, rarity 2
            // writes to m_NamePlate[1], the SMob plate.
            m_NamePlate[(int)PlateType.Event].plate.SetActive(false);

            // 名前セット
            m_NamePlate[rarity - 1].name.text = getItem.name;
            // 出たアイテムのアイコンを表示
            if (m_PrevDispIndex >= 0) {
                // Hides the previous item's icon and background before showing the current one.
                m_IconList[m_PrevDispIndex].SetActive(false);
                m_BgList[m_PrevDispIndex].SetActive(false);
            }
            m_IconList[m_DispIndex].SetActive(true);
            m_BgList[m_DispIndex].SetActive(true);

            m_PrevDispIndex = m_DispIndex;
        
            // 入手演出
            AudioManager.instance.PlaySe(SeId.BATTLE_RESULT_GET);
            // The result BGM starts once per Init, one second after the first item appears.
            if(m_isPlayStartBgm)
            {
                // 一度だけ再生
                StartCoroutine(CoBgmPlayWait(1.0f));
                m_isPlayStartBgm = false;
            }

            // アニメーション
            m_Anim.ResetTrigger(ANIM_TRIGGER_OUT);
            m_Anim.SetTrigger(ANIM_TRIGGER_IN);
            // Input and the auto-advance timer start only after this item's In animation has
            // finished.
            m_CoWaitAnim = CoWaitAnim(() =>
            {
                m_isDispWait = true;
                m_isInputEnabled = true;
                m_ElapsedTime = 0;
            });
            StartCoroutine(m_CoWaitAnim);
        }
        else
        {
            NextItem();
        }
    }

    /// <summary>
    /// アイテムアイコンのプレハブ生成
    /// </summary>
    /// <param name="icon"></param>
    public void CreateIcon(GameObject icon )
    {
        var CreateIcon = Instantiate(icon, m_ItemIconRoot, false);
        CreateIcon.SetActive(false);
        m_IconList.Add(CreateIcon);
    }

    /// <summary>
    /// 背景のプレハブ生成
    /// </summary>
    /// <param name="bg"></param>
    public void CreateBg( GameObject bg )
    {
        var CreateBg = Instantiate(bg, m_BgRoot, false);
        CreateBg.SetActive(false);
        m_BgList.Add(CreateBg);
    }

    /// <summary>
    /// アニメーション待機
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    private IEnumerator CoWaitAnim(UnityAction action = null)
    {
        // Waits one frame so the animator can act on the trigger set just before, and only then
        // waits on layer 0.
        yield return null;

        yield return new WaitForAnimation(m_Anim,0);

        if (action != null)
        {
            action();
        }
        // Cleared so that Update knows no wait is pending.
        m_CoWaitAnim = null;
    }

    /// <summary>
    /// BGMを再生させる
    /// </summary>
    /// <param name="waitTime"></param>
    /// <returns></returns>
    private IEnumerator CoBgmPlayWait(float waitTime = 1.0f)
    {
        // リザルトBGM再生
        yield return new WaitForSeconds(waitTime);
        AudioManager.instance.PlayBgm(BgmId.RESULT, 0.3f);        
    }

}
