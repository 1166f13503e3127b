/*
 * Shows a detail window for one dispatch slot. Setup stores the slot's info, wires the three
 * buttons, and builds the status panel and a background picked by the character's rarity. Start
 * then loads the large character image. Update keeps the change button locked while showing the
 * remaining cool time as minutes and seconds, and unlocks it when the time runs out. The move and
 * change handlers pass the slot number to callbacks set by the window's owner.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Sound;

/// <summary>
/// 詳細ウインドウ
/// </summary>
public class DetailWinControl : WindowBase
{
    /// <summary>
    /// 戻る
    /// </summary>
    [SerializeField]
    private Button BtnMove;

    /// <summary>
    /// 変更
    /// </summary>
    [SerializeField]
    private Button BtnChange;

    /// <summary>
    /// 閉じる
    /// </summary>
    [SerializeField]
    private Button BtnClose;

    /// <summary>
    /// キャラルート
    /// </summary>
    [SerializeField]
    private GameObject CharaRoot;

    /// <summary>
    /// BGオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] CharaBG;

    /// <summary>
    /// 背景ルート
    /// </summary>
    [SerializeField]
    private GameObject CharaBGRoot;

    /// <summary>
    /// プレハブ
    /// </summary>
    [SerializeField]
    private GameObject StatusWindow;

	/// <summary>
	/// ステータスウィンドウルート
	/// </summary>
	[SerializeField]
	private GameObject StatusWindowRoot;

    /// <summary>
    /// タイマー表示
    /// </summary>
    [SerializeField]
    private GameObject BtnTimer;


    /// <summary>
    /// Btn_Changeの中なる分テキスト
    /// </summary>
    Text textMin;

    /// <summary>
    /// Btn_Changeの中なる秒数テキスト
    /// </summary>
    Text textSec;

    /// <summary>
    /// 読み込んだキャラ画像
    /// </summary>
    ResourceLoadOperation charaImageLoadOperation;

    /// <summary>
    /// Slot data given to Setup; Start, Update, the button handlers and OnDestroy all read it, so
    /// Setup must run before them.
    /// </summary>
    private HakenManager.HakenInfo hinfo;

   /// <summary>
   /// 戻る
   /// </summary>
    public System.Action<int> onClickMove;

    /// <summary>
    /// 変更
    /// </summary>
    public System.Action<int> onClickChange;

   /// <summary>
   /// 処理
   /// </summary>
   /// <param name="info"></param>
    public void Setup(HakenManager.HakenInfo info)
    {
        hinfo = info;

        BtnMove.onClick.AddListener(OnBtnMovePress);
        BtnChange.onClick.AddListener(OnBtnChangePress);
        BtnClose.onClick.AddListener(OnBtnClosePress);

        // The minute and second labels are found by child path under the change button, so that
        // button's hierarchy must contain "Timer/Min" and "Timer/Second".
        textMin = BtnChange.transform.FindChild("Timer/Min").GetComponent<Text>();
        textSec = BtnChange.transform.FindChild("Timer/Second").GetComponent<Text>();

        // The change button starts locked; Update unlocks it once the cool time reaches zero.
        BtnChange.interactable = false;


        //キャラデータ関係


        // キャラステータス表示
        int matsuId = hinfo.matsuId;
        var statusObj = GameObject.Instantiate(StatusWindow);
        var status = statusObj.GetComponent<CharaStatus>();
        statusObj.transform.SetParent(StatusWindowRoot.transform, false);


        // レアリティに応じてBG切り替え
        var CharBGObj = GameObject.Instantiate(CharaBG[calvonor.Singleton<MasterDataManager>.instance.GetMatsuData(matsuId).rarity-1]);
        CharBGObj.transform.SetParent(CharaBGRoot.transform, false);

        var cBg = CharBGObj.GetComponent<CharaDitailBg>();
        cBg.Setup(matsuId);

        status.Setup(matsuId, CharaStatus.DispType.None);
        status.Open();


    }

    private void Start()
    {
        StartCoroutine(CoLoadCharaImage());
    }


    void Update() {
        // Once the button is interactable this block is skipped, so the timer text is no longer
        // written.
        if (!BtnChange.interactable) {
            // coolTime is only read here, so the countdown moves only as other code lowers it, as
            // HakenManager.UpdateTimer does for the infos it holds.
            if (hinfo.coolTime <= 0) {
                BtnChange.interactable = true;

                //btnタイマーオブジェクトを非表示にする
                BtnTimer.SetActive(false);

            } else {
                // The fraction is dropped before splitting, so 125.7 seconds gives 125, then Min 2
                // and Second 5, shown as "02" and "05".
                int nowSec = (int)hinfo.coolTime;
                int Min = nowSec / 60;
                int Second = nowSec % 60;
                textMin.text = Min.ToString("00");
                textSec.text = Second.ToString("00");

            }
        }

    }


    /// <summary>
    /// "戻る"
    /// </summary>
    private void OnBtnMovePress() {

        if (onClickMove != null) {
            onClickMove(hinfo.no);
        }

        // Unlike the change handler, moving also closes the window after the callback.
        Close();
    }

    /// <summary>
    /// 変更
    /// </summary>
    private void OnBtnChangePress() {
        if (onClickChange != null) {
            onClickChange(hinfo.no);
        }
    }

	/// <summary>
	/// 閉じる
	/// </summary>
	private void OnBtnClosePress() {

		calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
		this.Close();
	}






	/// <summary>
	/// キャラ画像の読込
	/// </summary>
	private IEnumerator CoLoadCharaImage()
	{
		// The operation is kept in a field so OnDestroy can tell whether a load was started and
		// needs its unload.
		this.charaImageLoadOperation = ResourceUtility.LoadMatsuPrefabL(hinfo.matsuId);
		yield return this.charaImageLoadOperation;

		var prefab = this.charaImageLoadOperation.GetAsset<GameObject>();
		// A missing prefab ends the load without adding anything under CharaRoot.
		if(prefab == null){
			yield break;
		}
		GameObject.Instantiate(prefab, this.CharaRoot.transform, false);
	}

    private void OnDestroy()
    {
        // The unload runs only when a load was started, and it uses the same matsuId that the load
        // used.
        if(this.charaImageLoadOperation != null){
            ResourceUtility.UnloadMatsuPrefabL(hinfo.matsuId);
        }
    }

}
