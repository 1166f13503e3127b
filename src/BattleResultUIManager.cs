/*
 * Runs the battle result scene's UI. It hides every rarity name plate, then shows the one matching
 * the entry's rarity and fills its texts. It loads the model prefab and the background
 * asynchronously and parents the instances into the layout, creates the status panel, and forwards
 * button listeners. BattleResultMain calls Initialize first, then the setters, then the loaders,
 * and finally SetupCharaStatus. The m_MatsuId stored during the model load is the shared key that
 * the status panel and both unload paths depend on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BattleResultUIManager : calvonor.SingletonMono<BattleResultUIManager>
{
    //UIパーツ一覧ルート
    [SerializeField]
    [TooltipAttribute("UiBattleResultのUI")]
    UIPlaceUiBattleResult m_UiPlaceUiBattleResult;

    //キャラステータス用ベースプレハブ
    [SerializeField]
    [TooltipAttribute("キャラステータス")]
    CharaStatus m_CharaStatusBase;
    CharaStatus m_CharaStatus;

    GameObject m_MatsuObjectGet;
    GameObject m_MatsuObjectDitail;
    int m_MatsuId;

    //バトル結果演出用アニメーションコントローラー
    AnimTriggerController m_AnimCntl;

    public void Initialize()
    {
        // An AnimTriggerController is added to the layout object at runtime, with trigger index 0
        // mapped to the ToStatus hash; PlayResultAnim fires it by that index.
        m_AnimCntl = m_UiPlaceUiBattleResult.gameObject.AddComponent<AnimTriggerController>();
        m_AnimCntl.Setup(m_UiPlaceUiBattleResult.GetComponent<Animator>(),
            new AnimTriggerController.TriggerInfo[] { new AnimTriggerController.TriggerInfo(0, Animator.StringToHash("ToStatus")) }
        );

        // All five name plates start hidden; SetNameBase later re-enables at most one of them.
        m_UiPlaceUiBattleResult.mobNameBase.parent.SetActive(false);
        m_UiPlaceUiBattleResult.sMobNameBase.parent.SetActive(false);
        m_UiPlaceUiBattleResult.starNameBase.parent.SetActive(false);
        m_UiPlaceUiBattleResult.secretNameBase.parent.SetActive(false);
        m_UiPlaceUiBattleResult.eventNameBase.parent.SetActive(false);
    }

    public void PlayResultAnim()
    {
        m_AnimCntl.Play(0);
    }

    public void SkipResultAnim()
    {

    }

    /// <summary>
    /// Reads the controller's isPlay to report whether the result animation is still running.
    /// </summary>
    public bool IsPlayResultAnim()
    {
        return m_AnimCntl.isPlay;
    }

    public void LoadSoltazo(int i_matsuId, UnityAction i_loaded)
    {
        StartCoroutine(CoLoadSoltazo(i_matsuId, i_loaded));
    }

    public IEnumerator CoLoadSoltazo(int i_matsuId, UnityAction i_loaded)
    {
        // Stored before the load finishes, so RemoveSoltazo and SetupCharaStatus use this id.
        m_MatsuId = i_matsuId;
        var operation = ResourceUtility.LoadMatsuPrefabL(m_MatsuId, false);
        yield return operation;

        //プレハブからオブジェクト実体化
        m_MatsuObjectGet = Instantiate<GameObject>(operation.GetAsset<GameObject>());
        // The second instance is cloned from the first instance, not from the prefab, so it copies
        // the first's state at this point. One goes under the get parent and one under the detail
        // parent.
        m_MatsuObjectDitail = Instantiate<GameObject>(m_MatsuObjectGet);

        //実体化オブジェクトを親オブジェクトに子付
        m_MatsuObjectGet.transform.SetParent(m_UiPlaceUiBattleResult.matsuParentGet, false);
        m_MatsuObjectDitail.transform.SetParent(m_UiPlaceUiBattleResult.matsuParentDitail, false);

        // Switching both objects off and on again in the same frame makes Unity run their disable
        // and enable steps once more after they are parented.
        m_MatsuObjectGet.SetActive(false);
        m_MatsuObjectDitail.SetActive(false);

        //アニメーション再生時点で再生されるようにしたい為
        m_MatsuObjectGet.SetActive(true);
        m_MatsuObjectDitail.SetActive(true);

        // The callback is optional; BattleResultMain passes one that advances to FadeIn.
        if(i_loaded != null)
        {
            i_loaded();
        }
    }

    public void RemoveSoltazo()
    {
        // m_MatsuId stays 0 until CoLoadSoltazo runs, and a value of 0 skips the unload.
        if (m_MatsuId == 0)
        {
            return;
        }

        ResourceUtility.UnloadMatsuPrefabL(m_MatsuId, false);
    }

    //結果用キャラステータス生成
    public void SetupCharaStatus(bool isOpen = true)
    {
        // Each call instantiates a new panel from m_CharaStatusBase under the status parent and
        // replaces the m_CharaStatus reference, so Open and Close act only on the latest panel.
        m_CharaStatus = Instantiate(m_CharaStatusBase, m_UiPlaceUiBattleResult.charaStatusParent, false);
        // Reads m_MatsuId, so a model load must have started first; BattleResultMain reaches
        // CharaStatus only after the load callback has fired.
        m_CharaStatus.Setup(m_MatsuId, CharaStatus.DispType.Result);
        m_CharaStatus.SetResultParam(m_MatsuId, true);
        if(isOpen)
        {
            OpenCharaStatus();
        }
    }

    public void OpenCharaStatus()
    {
        m_CharaStatus.Open();
    }

    public void CloseCharaStatus()
    {
        m_CharaStatus.Close();
    }

    //背景用のプレハブ読み込み開始
    public void LoadBackGround(int MatsuID)
    {
        StartCoroutine(CoLoadBg(MatsuID));
    }

    //背景用のプレハブ読み込み
    IEnumerator CoLoadBg(int MatsuID)
    {
        // The master data's type and rarity for this id choose which background asset loads;
        // RemoveBackGround looks up the same pair to unload it.
        var data = calvonor.Singleton<MasterDataManager>.instance.GetMatsuData(MatsuID);

        var operation = ResourceUtility.LoadMatsuDetailBg((MatsuType)data.type, data.rarity);
        yield return operation;

        var prefab = operation.GetAsset<GameObject>();
        // A load that yields no GameObject ends quietly and leaves the background parent empty.
        if (prefab == null)
        {
            yield break;
        }
        Instantiate(prefab, m_UiPlaceUiBattleResult.backGround.transform, false);
    }

    //背景用のプレハブ削除
    public void RemoveBackGround()
    {
        // Needs m_MatsuId from CoLoadSoltazo to find the type and rarity to unload.
        if (m_MatsuId == 0)
        {
            return;
        }

        var data = calvonor.Singleton<MasterDataManager>.instance.GetMatsuData(m_MatsuId);
        ResourceUtility.UnloadMatsuDetailBg((MatsuType)data.type, data.rarity);
    }

    // The BattleResult and MatsuBoxAnim scenes release the matsu's prefab and background when left.
    void OnDestroy()
    {
        RemoveSoltazo();
        RemoveBackGround();
    }

    UIPlaceUiBattleResult.NameBase GetNameBase(int i_rarity)
    {
        // The rarity is cast to MatsuRarity and four values map to plates. No case returns the
        // event plate, so it stays hidden after Initialize, and any unmatched rarity returns null.
        switch ((MatsuRarity)i_rarity)
        {
            case MatsuRarity.Mob:
                return m_UiPlaceUiBattleResult.mobNameBase;
            case MatsuRarity.SuperMob:
                return m_UiPlaceUiBattleResult.sMobNameBase;
            case MatsuRarity.Star:
                return m_UiPlaceUiBattleResult.starNameBase;
            case MatsuRarity.Limited:
                return m_UiPlaceUiBattleResult.secretNameBase;
        }

        return null;
    }

    public void SetNameBase(OwnMatsuData i_data)
    {
        MatsuData matsuData = i_data.matsuData;
        var nameBase = GetNameBase(matsuData.rarity);
        if(nameBase != null)
        {
            nameBase.parent.SetActive(true);
            // Each text is written only when it is assigned: the top text gets the nickname and
            // the bottom text the main name.
            if (nameBase.textTop)
            {
                nameBase.textTop.text = matsuData.GetNickname();
            }
            if (nameBase.textUnder)
            {
                nameBase.textUnder.text = matsuData.GetMainName();
            }
        }
    }
    public void SetActiveNew(bool i_new)
    {
        m_UiPlaceUiBattleResult.newObject.SetActive(i_new);
    }

    public void SetActiveObj(bool i_obj)
    {
        m_UiPlaceUiBattleResult.gameObject.SetActive(i_obj);
    }

    public void SetBackButtonAction(UnityAction i_pushed)
    {
        // AddListener appends, so calling this again adds a second listener rather than replacing
        // the first.
        m_UiPlaceUiBattleResult.backButton.onClick.AddListener(i_pushed);
    }

    public void SetCameraButtonAction(UnityAction i_pushed)
    {
        m_UiPlaceUiBattleResult.cameraButton.onClick.AddListener(i_pushed);
    }
}
