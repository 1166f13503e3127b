/*
 * Lets each of eight debug buttons open one fixed tutorial type directly. Start registers a
 * listener on every button that passes its own TutorialType to CreateTutorial. CreateTutorial asks
 * the shared CommonObject singleton for a Tutorial, initializes it and then opens the page for
 * that type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start dereferences every Button field, so each one must be assigned in the inspector. If one is
/// missing, Start throws at that button and the listeners after it are never registered.
/// </summary>
public class DebugTutorialController : MonoBehaviour
{
    // チュートリアルボタンリスト
    [SerializeField, Tooltip("OPSチュートリアルボタン")]
    private Button m_OpsTutorialBtn;
    [SerializeField, Tooltip("じゃんけんチュートリアルボタン")]
    private Button m_BattleTutorialBtn;
    [SerializeField, Tooltip("ハローウォークチュートリアルボタン")]
    private Button m_HalloWorkTutorialBtn;
    [SerializeField, Tooltip("DTXチュートリアルボタン")]
    private Button m_DTXTutorialBtn;
    [SerializeField, Tooltip("捕獲失敗チュートリアルボタン")]
    private Button m_BattleCatchMissTutorialBtn;
    [SerializeField, Tooltip("バトル終了時のOPSチュートリアルボタン")]
    private Button m_OpsBattleEndTutorialBtn;
    [SerializeField, Tooltip("開錠しない松ボックスのチュートリアルボタン")]
    private Button m_MatsuBoxTutorialBtn;
    [SerializeField, Tooltip("ハローウォークの移動先選択チュートリアルボタン")]
    private Button m_HalloWorkMovingSelectTutorialBtn;

    // 起動時実行処理
    void Start()
    {
        // ボタンタップ時の処理を登録
        m_OpsTutorialBtn.onClick.AddListener(() =>
        {
            // Each tap calls CreateTutorial again. No state in this class records that a tutorial
            // has already been shown.
            CreateTutorial(TutorialType.Ops);
        });

        m_BattleTutorialBtn.onClick.AddListener(() =>
        {
            CreateTutorial(TutorialType.Battle);
        });

        m_HalloWorkTutorialBtn.onClick.AddListener(() =>
        {
            CreateTutorial(TutorialType.HalloWork);
        });

        m_DTXTutorialBtn.onClick.AddListener(() =>
        {
            CreateTutorial(TutorialType.DTX);
        });

        m_BattleCatchMissTutorialBtn.onClick.AddListener(() =>
        {
            CreateTutorial(TutorialType.Battle_CatchMiss);
        });

        m_OpsBattleEndTutorialBtn.onClick.AddListener(() =>
        {
            CreateTutorial(TutorialType.Ops_BattleEnd);
        });

        m_MatsuBoxTutorialBtn.onClick.AddListener(() =>
        {
            CreateTutorial(TutorialType.MatsuBox);
        });

        m_HalloWorkMovingSelectTutorialBtn.onClick.AddListener(() =>
        {
            CreateTutorial(TutorialType.HalloWork_MovingSelect);
        });
    }

    /// <summary>
    /// チュートリアル生成
    /// </summary>
    void CreateTutorial(TutorialType type)
    {
        // ● 共通UIの初期化
        // チュートリアルの初期化
        Tutorial tutorial = calvonor.SingletonMono<CommonObject>.instance.CreateTutorial();
        // Init is called before Open, so the tutorial is set up before the page for the chosen
        // type is shown.
        tutorial.Init(false);			// 切断できないUIにする

        // ● 説明を開く
        tutorial.Open(type, 1, null);
    }
}
