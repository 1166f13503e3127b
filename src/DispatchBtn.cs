/*
 * Drives one dispatch slot button. Start adds pointer down, up, enter and exit handlers to the
 * icon frame. Update times how long the pointer is held, so one press reports either a short click
 * or a long press through onClickDispatch, never both. SetState, SetSelect and SetText change what
 * the slot shows. SetChara loads the character prefab and keeps one load open, releasing it when
 * the character changes or the button is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class DispatchBtn : MonoBehaviour
{
    /// <summary>
    /// Seconds the pointer must stay down and inside the icon before a press counts as a long
    /// press.
    /// </summary>
    private const float LongPressTime = 0.5f;
    [SerializeField]
    private Transform trnsLock;
    [SerializeField]
    private Transform trnsIconFrame;
    [SerializeField]
    private Transform trnsIconWait;
    [SerializeField]
    private Transform trnsIconNoDispatch;
    [SerializeField]
    private Transform trnsChara;
    [SerializeField]
    private Transform trnsChoose;
    [SerializeField]
    private TextMeshProUGUI objText;
    [SerializeField]
    private UIActiveSkill uiActiveSkill;
    [SerializeField]
    private float selectedScale;
    [SerializeField]
    private Transform tutorialArrowRoot;
    [SerializeField]
    private GameObject tutorialArrowPrefab;

    private int matsuId;
    /// <summary>
    /// Id whose prefab is held by resourceLoadOperation; it can differ from matsuId until
    /// CoLoadChara runs, and it is the id used for the unload.
    /// </summary>
    private int loadedMatsuId;

    private ResourceLoadOperation resourceLoadOperation;

    /// <summary>
    /// Slot index given by the controller and passed back in every callback.
    /// </summary>
    public int idx { get; set; }
    private float scale = 1;
    private Transform selfTrn;
    private float timer;
    private bool btnPress;
    private bool btnEnter;

    private GameObject tutorialArrow;

    /// <summary>
    /// The flag is true for a long press and false for a short click.
    /// </summary>
    public System.Action<int, bool> onClickDispatch; //true:長押し
    public System.Action<int> onClickNoDispatch;
    public System.Action<int> onClickLock;

    private void Awake() {
        selfTrn = this.transform;
    }

    // Use this for initialization
    void Start ()
    {
        Button btn = trnsIconFrame.GetComponent<Button>();
        // Handlers are added through an EventTrigger so both the press and the release can be
        // seen; the Button's own onClick is not used here.
        EventTrigger trigger = btn.gameObject.AddComponent<EventTrigger>();

        trigger.triggers = new List<EventTrigger.Entry>();

        EventTrigger.Entry downEvent = new EventTrigger.Entry();
        downEvent.eventID = EventTriggerType.PointerDown;
        downEvent.callback.AddListener((data) => { OnBtnDown((PointerEventData)data); });
        trigger.triggers.Add(downEvent);

        EventTrigger.Entry upEvent = new EventTrigger.Entry();
        upEvent.eventID = EventTriggerType.PointerUp;
        upEvent.callback.AddListener((data) => { OnBtnUp((PointerEventData)data); });
        trigger.triggers.Add(upEvent);

        EventTrigger.Entry EnterEvent = new EventTrigger.Entry();
        EnterEvent.eventID = EventTriggerType.PointerEnter;
        EnterEvent.callback.AddListener((data) => { OnBtnEnter((PointerEventData)data); });
        trigger.triggers.Add(EnterEvent);

        EventTrigger.Entry ExitEvent = new EventTrigger.Entry();
        ExitEvent.eventID = EventTriggerType.PointerExit;
        ExitEvent.callback.AddListener((data) => { OnBtnExit((PointerEventData)data); });
        trigger.triggers.Add(ExitEvent);
    }

    void Update()
    {
        // Time counts only while a press is active; leaving the icon or releasing clears the press
        // and stops the count.
        if (btnPress)
        {
            timer += UnityEngine.Time.deltaTime;
            // Time held outside the icon still counts, so moving back inside after 0.5 seconds
            // fires the long press on that frame.
            if (btnEnter && timer > LongPressTime)
            {
                OnBtnLongPress();
            }
        }
        
    }

    private void OnBtnDown(PointerEventData data)
    {
        btnPress = true;
        timer = 0;
    }

    private void OnBtnUp(PointerEventData data)
    {
        // OnBtnLongPress clears btnPress, so after a long press this release finds false and sends
        // no short click; a 0.3 second hold sends a short click, a 0.6 second hold only the long
        // press.
        bool wasPressed = btnPress;
        btnPress = false;
        if (btnEnter && wasPressed)
        {
            if (onClickDispatch != null)
            {
                onClickDispatch(idx, false);
            }
        }
    }

    private void OnBtnEnter(PointerEventData data)
    {
        btnEnter = true;
    }

    private void OnBtnExit(PointerEventData data)
    {
        // Leaving the icon cancels the press, so releasing outside sends nothing.
        btnEnter = false;
        btnPress = false;
        timer = 0;
    }

    private void OnBtnLongPress()
    {
        if (onClickDispatch != null)
        {
            onClickDispatch(idx, true);
        }
        // Clearing the press makes the long press fire once per hold rather than every frame.
        btnPress = false;
        timer = 0;
    }

    public void SetState(HakenManager.eStat stat,bool sameStartAndGoal)
    {
        // Lock does not touch trnsIconWait, so it keeps the active state set by an earlier call.
        if(stat == HakenManager.eStat.Lock)
        {
            trnsLock.gameObject.SetActive(true);
            trnsIconFrame.gameObject.SetActive(false);
            trnsIconNoDispatch.gameObject.SetActive(false);
        }
        else
        {
            trnsLock.gameObject.SetActive(false);
            if (stat == HakenManager.eStat.Wait)
            {
                trnsIconFrame.gameObject.SetActive(true);
                // The wait icon shows only when start and goal differ.
                trnsIconWait.gameObject.SetActive(!sameStartAndGoal);
                trnsIconNoDispatch.gameObject.SetActive(false);
            }
            else if(stat == HakenManager.eStat.Haken)
            {
                trnsIconFrame.gameObject.SetActive(true);
                trnsIconWait.gameObject.SetActive(false);
                trnsIconNoDispatch.gameObject.SetActive(false);
            }
            else if(stat == HakenManager.eStat.None)
            {
                trnsIconFrame.gameObject.SetActive(false);
                trnsIconWait.gameObject.SetActive(false);
                trnsIconNoDispatch.gameObject.SetActive(true);
            }
        }
    }


    public void SetText(string str)
    {
        objText.text = str;
    }

    public void SetSelect(bool val)
    {
        // selectedScale applies only while selected; unselected falls back to 1.
        scale = val ? selectedScale : 1;
        trnsChoose.gameObject.SetActive(val);
    }

    public void SetChara(int _matsuId)
    {
        // A repeated id returns early, so nothing reloads; matsuId starts at 0, so SetChara(0) on
        // a new button also does nothing.
        if(matsuId == _matsuId)
        {
            return;
        }
        matsuId = _matsuId;
        //アクティブスキル
        MatsuData mtdata = calvonor.Singleton<MasterDataManager>.instance.GetMatsuData(matsuId);
        if (mtdata != null)
        {
            MatsuType type = (MatsuType)mtdata.type;
            uiActiveSkill.Setup(calvonor.Singleton<GameDataManager>.instance.GetActiveSkillListForHelloWalk(type));// 松の属性
        }

        StartCoroutine(CoLoadChara());
    }

    private IEnumerator CoLoadChara()
    {
        // The open load is reused when it is for the same id; otherwise the previous id's prefab
        // is unloaded before the new one loads, so at most one load is held.
        if (resourceLoadOperation == null || loadedMatsuId != matsuId)
        {
            if (resourceLoadOperation != null)
            {
                ResourceUtility.UnloadMatsuPrefabMF(loadedMatsuId);
            }
            resourceLoadOperation = ResourceUtility.LoadMatsuPrefabMF(matsuId);
            loadedMatsuId = matsuId;
        }
        ResourceLoadOperation op = resourceLoadOperation;
        yield return op;

        // Old children are removed only after the load finishes, so the previous character stays
        // visible while the new one loads.
        foreach (Transform t in this.trnsChara)
        {
            UnityEngine.Object.Destroy(t.gameObject);
        }


        GameObject prefab = op.GetAsset<GameObject>();
        if (prefab != null)
        {
            UnityEngine.Object.Instantiate(prefab,this.trnsChara,false);
        }
    }
    private void OnDestroy()
    {
        if (resourceLoadOperation != null)
        {
            // Unloads using the matsuId that was last loaded.
            ResourceUtility.UnloadMatsuPrefabMF(loadedMatsuId);
        }
    }

    /// <summary>
    /// 未派遣ボタンの押下を通知する
    /// </summary>
    public void OnClickNoDispatch() {
        if (onClickNoDispatch != null) {
            onClickNoDispatch(idx);
        }
    }

    /// <summary>
    /// ロック中ボタンを選択していることをわからせるようにする
    /// </summary>
    public void OnClickLock() {
        if (onClickLock != null) {
            onClickLock(idx);
        }
    }

    /// <summary>
    /// チュートリアル矢印のアクティブ処理
    /// </summary>
    /// <param name="isDisp">If set to <c>true</c> is disp.</param>
    public void SetDispTutorialArrow(bool isDisp) {
        if (isDisp) {
            // The arrow is created on first show and only hidden afterwards, so repeated calls
            // reuse one instance.
            if (tutorialArrow == null) {
                tutorialArrow = GameObject.Instantiate(tutorialArrowPrefab, tutorialArrowRoot, false);
            }
            tutorialArrow.SetActive(true);
        } else {
            if (tutorialArrow != null) {
                tutorialArrow.SetActive(false);
            }
        }
    }
}
