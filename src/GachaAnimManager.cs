/*
 * Drives the gacha draw presentation: it picks a draw animation prefab by rarity, waits until that
 * animation's pictures are loaded, and can follow it with a result screen. Init instantiates the
 * animation and starts polling its load state. StartAnim either plays at once or is stored in
 * m_LoadFinishAction until CoLoadPicture finishes. When results are shown, CreateGachaResultAnim
 * builds a hidden result screen and CoLoadStart loads an icon and a frame for each item, while
 * StartGachaResultAnim fades to white and opens the result once both the fade and the loading are
 * done. Closing the result fades back, restores the saved fade color, unloads the assets and calls
 * the end action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ガチャエフェクト管理
/// </summary>

public class GachaAnimManager : MonoBehaviour
{
    // ガチャリザルト
    [SerializeField, Tooltip("ガチャリザルト")]
    GachaResult m_Result;
    /// <summary>
    /// Created once and then reused, because CreateGachaResultAnim instantiates it only while it is
    /// null.
    /// </summary>
    GachaResult							m_DispResult;	//生成済みリザルト
    // ガチャアニメ_通常
    [SerializeField, Tooltip("ガチャアニメ_通常")]
    GachaGet							m_GachaAnimNormal;
    // ガチャアニメ_シークレット
    [SerializeField, Tooltip("ガチャアニメ_シークレット")]
    GachaGet							m_GachaAnimSecret;
     // ガチャアニメ_スター
    [SerializeField, Tooltip("ガチャアニメ_スター")]
    GachaGet							m_GachaAnimSter;
    GachaGet                                                            m_DispGachaAnim;        // 生成済みガチャアニメ
    bool m_isLoadAllFinish;             // 演出読み込みが終わったか
    bool m_ResultLoadFinish;    // リザルト読み込みが終わったか
    Color m_FadeDefaultColor;   // フェードのデフォルト色
    UnityAction m_AnimEndAction;    // アニメーション終了時のアクション
    UnityAction m_LoadFinishAction;     // 読み込み完了時のアクション
    UnityAction m_ResultLoadFinishAction;       // リザルトの読み込み完了時のアクション
    List<bool> m_isLoadFinishList = new List<bool>();

    /// <summary>
    /// Prefabs gathered by CoLoadItemImage and CoLoadBgImage, each tagged with its item index so it
    /// can be put back in item order. An item whose prefab is missing gets no entry.
    /// </summary>
    List<LoadData> m_LoadIconList = new List<LoadData>();
    List<LoadData> m_LoadBgList = new List<LoadData>();

    List<ItemData> m_ResultItemData = new List<ItemData>();

    // アイテムの次数管理用
    private class LoadData
    {
        /// <summary>
        /// Position of the owning item in m_ResultItemData.
        /// </summary>
        public int  order;
        public GameObject obj;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(List<ItemData> resultData, UnityAction animEndAction, MatsuRarity rarity, bool isResultSkip = false)
    {
        // Normal is the default, and any rarity other than Star or Limited keeps it.
        GachaGet gachaAnimPrefab = m_GachaAnimNormal;
        // The result sequence runs only when there are items to show and skipping was not
        // requested.
        bool isResultAnim = resultData.Count > 0 && !isResultSkip;

        // Holds the same list object the caller passed, so the Clear in ReleaseResultImage also
        // empties the caller's list.
        m_ResultItemData = resultData;
        // Drops any start left queued by an earlier Init, so it cannot fire for the new animation.
        m_LoadFinishAction = null;

        switch (rarity)
        {
            case MatsuRarity.Star:
                gachaAnimPrefab = m_GachaAnimSter;
                break;
            case MatsuRarity.Limited:
                gachaAnimPrefab = m_GachaAnimSecret;
                break;
        }
        m_AnimEndAction = animEndAction;

        // ガチャアニメ終了時のアクション作成
        UnityAction endAnimAction = () => {
            // This path is used only when no result screen follows. Otherwise StartGachaResultAnim
            // takes over, and the end action runs from CloseGachaResult.
            calvonor.SingletonMono<AudioManager>.instance.PlayBgm(BgmId.SHOP);
            m_AnimEndAction();
        };

        UnityAction playCallBack = endAnimAction;

        if ( isResultAnim ) {
            playCallBack = new UnityAction (StartGachaResultAnim);
        }

        // If the chosen prefab is unassigned, nothing is instantiated and no loading starts.
        if ( gachaAnimPrefab != null )
        {
            m_DispGachaAnim = Instantiate(gachaAnimPrefab);
            m_DispGachaAnim.Init(playCallBack, rarity);
            StartCoroutine(CoLoadPicture());
            if ( isResultAnim ) {
                // Result loading starts here, so it can run while the draw animation is playing.
                CreateGachaResultAnim();
            }
        }
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    /// <param name="action">演出開始時のアクション</param>
    public void StartAnim(UnityAction action)
    {
        m_DispGachaAnim.gameObject.SetActive(true);
        // If loading has already finished, the animation starts at once. Otherwise the start is
        // queued and CoLoadPicture runs it.
        if (m_isLoadAllFinish)
        {
            OnStartAnim(action);
            return;
        }
        // 読み込み終わってないなら終わったらやるよう予約
        m_LoadFinishAction = () =>
        {
            OnStartAnim(action);
        };
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    private void OnStartAnim(UnityAction action)
    {
        // The caller's action runs before the animation starts.
        action();
        m_DispGachaAnim.StartAnim();
    }

    /// <summary>
    /// アニメーション終了時処理
    /// </summary>
    public void CloseAnimWindow()
    {
        m_DispGachaAnim.CloseAnimWindow();
    }

    /// <summary>
    /// 読み込み完了チェック
    /// </summary>
    /// <returns></returns>
    IEnumerator CoLoadPicture()
    {
        while (true)
        {
            // Polled once per frame until all three picture loaders of the animation report that
            // they are loaded.
            m_isLoadAllFinish = m_DispGachaAnim.IsLoadEnd();
            if (m_isLoadAllFinish)
            {
                break;
            }
            yield return null;
        }
        // One more frame passes before the queued start runs.
        yield return null;
        if (m_LoadFinishAction != null)
        {
            m_LoadFinishAction();
            // Cleared after running, so the queued start fires only once.
            m_LoadFinishAction = null;
        }
    }


    /// <summary>
    /// ガチャリザルト演出作成
    /// </summary>
    private void CreateGachaResultAnim()
    {
        m_LoadIconList.Clear();
        m_LoadBgList.Clear();
        if ( m_DispResult == null ) {
            m_DispResult = Instantiate (m_Result);
            // CloseGachaResult becomes the result's close callback, which leads to the fade back
            // and the unloading.
            m_DispResult.Init (m_ResultItemData , new UnityAction (CloseGachaResult));
            m_DispResult.gameObject.SetActive (false);
        }

        StartCoroutine(CoLoadStart());

    }

    /// <summary>
    /// ガチャリザルト演出開始
    /// </summary>
    private void StartGachaResultAnim () {
        //フェードの色を保存
        m_FadeDefaultColor = calvonor.SingletonMono<FadeManager>.instance.GetColor();
        //フェードの色を白色にする
        Color col = Color.white;
        // The fade color is saved before it is switched to white, and CloseGachaResult restores it
        // later.
        calvonor.SingletonMono<FadeManager>.instance.SetColor(col);
        //白にフェードインする
        calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () => {
            // Whichever finishes later, the fade or the loading, opens the result. If loading is
            // still running, CoLoadStart calls the stored action when it is done.
            if(m_ResultLoadFinish) {
                OnStartGachaResultAnim();
            } else {
                m_ResultLoadFinishAction = OnStartGachaResultAnim;
            }
        });
    }

    private void OnStartGachaResultAnim () {
        calvonor.SingletonMono<FadeManager>.instance.Off();
        m_DispResult.gameObject.SetActive (true);
        m_DispResult.StartAnim ();
    }

    /// <summary>
    /// ガチャリザルト閉じたら呼び出し
    /// </summary>
    private void CloseGachaResult () {
        calvonor.SingletonMono<FadeManager>.instance.On();
        //フェードを黒にする
        calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN, () => {
            //退避した色に戻す
            calvonor.SingletonMono<FadeManager>.instance.SetColor(m_FadeDefaultColor);

            ReleaseResultImage();

            //opsのBGMのみ再生
            calvonor.SingletonMono<AudioManager>.instance.PlayBgm(BgmId.SHOP);

            if (m_AnimEndAction != null) {
                m_AnimEndAction();
            }
        });
    }

    /// <summary>
    /// 背景、アンクルパネルほか読み込み演出
    /// </summary>
    /// <returns></returns>
       IEnumerator CoLoadStart () {
           // Reset so that StartGachaResultAnim waits for this run.
           m_ResultLoadFinish = false;
        int loadCount = 0;
        while(true) {
            // Each item loads its icon and then its frame, one after the other. An empty list
            // would make index 0 out of range, but Init starts this only when there are items.
            yield return StartCoroutine ( CoLoadItemImage ( m_ResultItemData [ loadCount ].icon_id , loadCount ) );
            yield return StartCoroutine (CoLoadBgImage (m_ResultItemData [ loadCount ] , loadCount ));
          // The loop stops once every item has been tried; an entry is added only when
          // its prefab was found.
          if ( loadCount + 1 >= m_ResultItemData.Count )
            {
                break;
            }
            loadCount++;
        }

          // printu下枠の順番に応じて生成
         m_LoadIconList.Sort((LoadData x , LoadData y) =>{
             // Sorts by ascending item index.
             return x.order - y.order ;
         });
          // Marked finished before the icons are created, so the result can open while the loop
          // below still adds one icon and one frame per frame.
          m_ResultLoadFinish = true;
        // Runs to the length of the longer list, because a missing prefab can leave the two lists
        // different sizes. For example, with 3 icons and 2 frames, the last pass creates only the
        // third icon.
        for(int i = 0;i < Mathf.Max(m_LoadIconList.Count, m_LoadBgList.Count); i++ ) {
            if (i < m_LoadIconList.Count) m_DispResult.CreateIcon(m_LoadIconList[i].obj);
            if (i < m_LoadBgList.Count) m_DispResult.CreateBg(m_LoadBgList[i].obj);
            yield return null;
        }
        // Runs the result start that the fade callback queued, if the fade ended first.
        if (m_ResultLoadFinishAction != null)
        {
            m_ResultLoadFinishAction();
        }
    }

          /// <summary>
    /// アイコン画像読み込み
    /// </summary>
    /// <param name="iconID">アイコンID</param>
    private IEnumerator CoLoadItemImage(int iconID, int index)
    {
        ResourceLoadOperation itemLoadOperation = null;

        // リソース読み込み
        itemLoadOperation = ResourceUtility.LoadItemIcon(iconID);
        // Waits for the load to complete before reading its asset.
        yield return itemLoadOperation;

        // オブジェクト生成
        GameObject prefab = itemLoadOperation.GetAsset<GameObject>();
        if (prefab == null)
        {
            yield break;    // プレハブが見つからない
        }

        //アイテムの生成順番データの追加
        var loadData = new LoadData ();
        // The item's position, used later for sorting.
        loadData.order = index ;
        loadData.obj = prefab;
        m_LoadIconList.Add(loadData);
    }

    /// <summary>
    /// アイテムの形に応じた枠読み込み
    /// </summary>
    /// <param name="item"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private IEnumerator CoLoadBgImage(ItemData item,int index)
    {
        // The frame depends on the type and rarity of the item, looked up through the item type's
        // master data.
        int ItemID = calvonor.Singleton<MasterDataManager>.instance.GetJiisikiData (item.item_type_id).matsu_id;
        MatsuData MatsuData = calvonor.Singleton<MasterDataManager>.instance.GetMatsuData (ItemID);

        ResourceLoadOperation itemLoadOperation = null;

        // リソース読み込み
        itemLoadOperation = ResourceUtility.LoadMatsuDetailBg((MatsuType)MatsuData.type, MatsuData.rarity);
        yield return itemLoadOperation;

        // オブジェクト生成
        GameObject prefab = itemLoadOperation.GetAsset<GameObject>();
        if (prefab == null)
        {
            yield break;    // プレハブが見つからない
        }
        //アイテムの生成順番データの追加
        var loadData = new LoadData ();
        loadData.order = index ;
        loadData.obj = prefab;
        m_LoadBgList.Add(loadData);
    }

    /// <summary>
    /// リザルトの画像を破棄
    /// </summary>
    private void ReleaseResultImage()
    {
        // Reuses OnDestroy to unload each item's icon and frame, then clears the list so a later
        // OnDestroy has nothing left to unload.
        OnDestroy();
        m_ResultItemData.Clear();
    }

    private void OnDestroy()
    {
        // Unloads with the same keys that CoLoadItemImage and CoLoadBgImage used to load.
        foreach (ItemData itemData in m_ResultItemData)
        {
            ResourceUtility.UnloadItemIcon(itemData.icon_id);
            int ItemID = calvonor.Singleton<MasterDataManager>.instance.GetJiisikiData (itemData.item_type_id).matsu_id;
            MatsuData MatsuData = calvonor.Singleton<MasterDataManager>.instance.GetMatsuData (ItemID);
            ResourceUtility.UnloadMatsuDetailBg((MatsuType)MatsuData.type, MatsuData.rarity);
        }
    }
}
