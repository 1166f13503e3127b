/*
 * Drives the battle result scene through a small state machine run from Update. Start resets the
 * footer, the audio and the battle return data, initializes the UI manager, looks up the captured
 * owned entry and wires the back and camera buttons, then queues Load. Each state does its entry
 * work only on the frame it is entered, and the asynchronous steps advance by setting m_NextState
 * from their completion callbacks: Load waits for LoadSoltazo's callback, FadeIn waits for the
 * fade, ResultAnim waits for a mouse press, and CharaStatus opens the status panel. The back
 * button fades out and loads the next scene; the camera button opens the photo shoot for the same
 * entry.
 */
using System.Collections;
using UnityEngine;

public class BattleResultMain : MonoBehaviour
{
    public enum State
    {
        None,
        Load,
        FadeIn,
        ResultAnim,
        CharaStatus,
    }

    /// <summary>
    /// m_NextState holds a pending transition. Update copies it into m_CurrState on the next frame
    /// and sets m_IsStateEdge for that one frame only, so the entry work in each case runs once.
    /// </summary>
    State m_CurrState;
    State m_NextState;
    bool m_IsStateEdge;
    OwnMatsuData m_OwnMatsuData;

    void Start()
    {
        calvonor.SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Ops);
        calvonor.SingletonMono<AudioManager>.instance.StopBgm();
        calvonor.Singleton<GameDataManager>.instance.ClearBattleReturnData();
        calvonor.SingletonMono<BattleResultUIManager>.instance.Initialize();

        //結果詳細
        m_OwnMatsuData = calvonor.Singleton<GameDataManager>.instance.GetOwnMatsuData(calvonor.Singleton<GameDataManager>.instance.captureOwnMatsuId);
        // When the entry is missing, Start returns before setting m_NextState and before wiring
        // the buttons, so the state machine stays in None and nothing is loaded or faded in.
        if (m_OwnMatsuData == null)
        {
            Debug.Log("not found own matsu! id:" + calvonor.Singleton<GameDataManager>.instance.captureOwnMatsuId);
            return;
        }
        calvonor.SingletonMono<BattleResultUIManager>.instance.SetNameBase(m_OwnMatsuData);
        // The New marker shows only when rank equals 1.
        calvonor.SingletonMono<BattleResultUIManager>.instance.SetActiveNew(m_OwnMatsuData.rank == 1);
        calvonor.SingletonMono<BattleResultUIManager>.instance.SetBackButtonAction(OnButtonClickBack);
        calvonor.SingletonMono<BattleResultUIManager>.instance.SetCameraButtonAction(OnButtonClickCamera);

        m_NextState = State.Load;
    }

    void Update()
    {
        m_IsStateEdge = false;
        if (m_NextState != State.None)
        {
            m_CurrState = m_NextState;
            m_NextState = State.None;
            m_IsStateEdge = true;
        }
        switch (m_CurrState)
        {
            case State.Load:
                if (m_IsStateEdge)
                {
                    // The background load is started but not waited on; only LoadSoltazo's
                    // callback moves the scene on to FadeIn.
                    calvonor.SingletonMono<BattleResultUIManager>.instance.LoadBackGround(m_OwnMatsuData.matsu_id);
                    calvonor.SingletonMono<BattleResultUIManager>.instance.LoadSoltazo(m_OwnMatsuData.matsu_id, () =>
                    {
                        m_NextState = State.FadeIn;
                    });
                }
                break;
            case State.FadeIn:
                if (m_IsStateEdge)
                {
                    calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN, () =>
                    {
                        m_NextState = State.ResultAnim;
                    });
                }
                break;
            case State.ResultAnim:
                if (m_IsStateEdge)
                {
                    //バトル結果演出
                    calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.BATTLE_RESULT_GET);
                    // The result sound effect plays at once, and CoBgmPlayWait starts the result
                    // BGM one second later.
                    StartCoroutine(CoBgmPlayWait(1.0f));
                }
                // GetMouseButton is true on every frame the button is held. The first such frame
                // plays the animation and queues CharaStatus, which takes over at the start of the
                // next Update, so this check does not repeat.
                if (Input.GetMouseButton(0))
                {
                    calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
                    calvonor.SingletonMono<BattleResultUIManager>.instance.PlayResultAnim();
                    m_NextState = State.CharaStatus;
                }
                break;
            case State.CharaStatus:
                if (m_IsStateEdge)
                {
                    calvonor.SingletonMono<BattleResultUIManager>.instance.SetupCharaStatus(true);
                }
                break;
        }
    }

    void OnButtonClickBack()
    {
        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
        var nextScene = calvonor.Singleton<GameDataManager>.instance.nextSceneIdBattle;
        // A stored next scene of Boot is replaced by Ops, so this button never loads the boot
        // scene.
        if(nextScene == SceneId.Boot)
        {
            nextScene = SceneId.Ops;
        }
        // The next scene is loaded only from the fade-out's completion callback, after the screen
        // has faded.
        calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
        {
            calvonor.SingletonMono<soltazo.SceneManager>.instance.LoadScene(nextScene);
        });
    }

    void OnButtonClickCamera()
    {
        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
        var shooter = calvonor.SingletonMono<CommonObject>.instance.CreatePhotoShoot();
        shooter.Setup(m_OwnMatsuData.matsu_id);
        shooter.Open(PhotoShoot.Type.PhotoShoot);
    }

    IEnumerator CoBgmPlayWait(float waitTime = 1.0f)
    {
        yield return new WaitForSeconds(waitTime);

        calvonor.SingletonMono<AudioManager>.instance.PlayBgm(BgmId.RESULT, 0.3f);
    }
}
