/*
 * Runs the title screen's registration and migration dialog flows as chains of dialogs. Init fills
 * a table of open actions indexed by DialogType, and OpenDialog calls through that table. Each
 * dialog's Open method creates the dialog only when its m_Disp field is null, wires its callbacks,
 * then opens it. To move on, a callback sets onClosed and then closes the dialog, so the next
 * dialog opens only after this one has closed. Registration and migration keep their entries in
 * shared fields, and migration makes its server requests from here, behind the network indicator.
 */
using UnityEngine;
using UnityEngine.Events;
using calvonor;

/// <summary>
/// Drives the title-screen dialogs by DialogType: each dialog is instantiated from its prefab when
/// opened, kept in its m_Disp field until it closes and is destroyed, and moves on by setting onClosed before Close
/// so the next dialog opens only after this one has finished closing.
/// </summary>
public class TitleDialogManager : MonoBehaviour {
  /// <summary>
  /// Holds the value parsed in the player ID dialog's OK handler, and 0 until that handler has run.
  /// </summary>
  public int MigrationId {
    get { return m_InputMigrationId; }
  }

  /// <summary>
  /// 各ダイアログ遷移の行き来で使う列挙型
  /// </summary>
  public enum DialogType {
    RegistrationInputName,          // 登録_名前入力
    RegistrationInputNameConfirm,   // 登録_名前確認
    RegistrationSelectMatu,           // 登録_おそ松選択
    RegistrationSelectOsiMatuConfirm, // 登録_おそ松確認
    MigrationStart,                 // 引き継ぎ_開始確認    
    MigrationInputId,               // 引き継ぎ_プレイヤーID入力
    MigrationInputCode,             // 引き継ぎ_コード入力
    MigrationInquiryCancel,         // 引き継ぎ_中止確認
    MigrationInquiryProblem,        // 引き継ぎ_引き継ぎエラー
    MigrationCollation,             // 引き継ぎ_最終確認
    MigrationOSError,               // 引き継ぎ_OSエラー
    TermsOfUse,                     // 利用規約
    /// <summary>
    /// Count sentinel for the twelve real types before it, used as the size of
    /// m_OpenDialogActionList, so it must stay last.
    /// </summary>
    num,
  }

  #region Serialaize

  /// <summary>登録_名前入力</summary>
  [SerializeField, Tooltip("登録_名前入力")]
  private UiRegistrationInputName m_RegistrationInputName;

  /// <summary>登録_名前入力(生成後格納用)</summary>
  private UiRegistrationInputName m_DispRegistrationInputName;

  /// <summary>登録_名前確認</summary>
  [SerializeField, Tooltip("登録_名前確認")]
  private UiRegistrationInputNameConfirm m_RegistrationInputNameConfirm;

  /// <summary>登録_名前確認(生成後格納用)</summary>
  private UiRegistrationInputNameConfirm m_DispRegistrationInputNameConfirm;

  /// <summary>登録_おそ松選択</summary>
  [SerializeField, Tooltip("登録_おそ松選択")]
  private UiRegistrationSelectMatu m_RegistrationSelectMatu;

  /// <summary>登録_おそ松選択(生成後格納用)</summary>
  private UiRegistrationSelectMatu m_DispRegistrationSelectMatu;


  /// <summary>登録_おそ松選択確認</summary>
  [SerializeField, Tooltip("登録_おそ松確認")]
  private UiRegistrationSelectOsiMatuConfirm m_RegistrationSelectOsiMatuConfirm;

  /// <summary>登録_おそ松選択確認(生成後格納用)</summary>
  private UiRegistrationSelectOsiMatuConfirm m_DispRegistrationSelectOsiMatuConfirm;

  /// <summary>引き継ぎ_開始確認</summary>
  [SerializeField, Tooltip("引き継ぎ_開始確認")]
  private UiMigrationStart m_MigrationStart;

  /// <summary>引き継ぎ_開始確認(生成後格納用)</summary>
  private UiMigrationStart m_DispMigrationStart;

  /// <summary>引き継ぎ_プレイヤーID入力</summary>
  [SerializeField, Tooltip("引き継ぎ_プレイヤーID入力")]
  private UiMigrationInput m_MigrationInputId;

  /// <summary>引き継ぎ_プレイヤーID入力(生成後格納用)</summary>
  private UiMigrationInput m_DispMigrationInputId;

  /// <summary>引き継ぎ_コード入力</summary>
  [SerializeField, Tooltip("引き継ぎ_コード入力")]
  private UiMigrationInput m_MigrationInputCode;

  /// <summary>引き継ぎ_コード入力(生成後格納用)</summary>
  private UiMigrationInput m_DispMigrationInputCode;

  /// <summary>引き継ぎ_中止確認</summary>
  [SerializeField, Tooltip("引き継ぎ_中止確認")]
  private UiMigrationInquiryCancel m_MigrationInquiryCancel;

  /// <summary>引き継ぎ_中止確認(生成後格納用)</summary>
  private UiMigrationInquiryCancel m_DispMigrationInquiryCancel;

  /// <summary>引き継ぎ_引き継ぎエラー</summary>
  [SerializeField, Tooltip("引き継ぎ_引き継ぎエラー")]
  private UiMigrationInquiryProblem m_MigrationInquiryProblem;

  /// <summary>引き継ぎ_引き継ぎエラー(生成後格納用)</summary>
  private UiMigrationInquiryProblem m_DispMigrationInquiryProblem;

  /// <summary>引き継ぎ_最終確認</summary>
  [SerializeField, Tooltip("引き継ぎ_最終確認")]
  private UiMigrationCollation m_MigrationCollation;

  /// <summary>引き継ぎ_最終確認(生成後格納用)</summary>
  private UiMigrationCollation m_DispMigrationCollation;

  /// <summary>利用規約</summary>
  [SerializeField, Tooltip("利用規約")]
  private UiTermsOfUse m_TermsOfUse;

  /// <summary>利用規約(生成後格納用)</summary>
  private UiTermsOfUse m_DispTermsOfUse;


  /// <summary>入力した名前</summary>
  private string m_InputName;

  /// <summary>選択したおそ松 おそ松IDとして使用 0 origin 未選択は-1</summary>
  private int m_SelectMatsuType;
  
  /// <summary>現在のプレイヤーID</summary>
  private int m_PrevPlayerID;

  /// <summary>入力した引き継ぎID</summary>
  private int m_InputMigrationId;

  /// <summary>入力した引き継ぎコード</summary>
  private string m_InputMigrationCode;

  /// <summary>レスポンスから取得したUUID</summary>
  private string m_IssueUUID;

  /// <summary>確認ダイアログで承認後に、承認時のコードを押した時に戻る先として使用する。</summary>
  private DialogType m_BackMigrationDialogType;

  /// <summary>確認ダイアログで取得した名前</summary>
  private string m_MigrationName;

  #endregion Serialaize

  /// <summary>初回起動時の終了アクション</summary>
  private UnityAction m_FirstBootEndAction;

  /// <summary>利用規約のキャンセルアクション</summary>
  private UnityAction m_TermsCancelAction;

  /// <summary>引き継ぎ終了時のアクション</summary>
  private UnityAction m_MigrationEndAction;
  
  /// <summary>引き継ぎキャンセル時のアクション</summary>
  private UnityAction m_MigrationCancelAction;

  /// <summary>各確認ダイアログの切り替え時に使用するアクションのリスト</summary>
  private UnityAction[] m_OpenDialogActionList = new UnityAction[(int)DialogType.num];

  /// <summary>
  /// 初期化
  /// </summary>
  public void Init() {
    // Must run before OpenUserRegisterDialog or OpenMigrationDialog, because OpenDialog invokes
    // whatever sits in the table. The calls below set all twelve slots.
    SetOpenDialogAction(DialogType.RegistrationInputName,
                        OpenDialogRegistrationInputName);
    SetOpenDialogAction(DialogType.RegistrationInputNameConfirm,
                        OpenDialogRegistrationInputNameConfirm);
    SetOpenDialogAction(DialogType.RegistrationSelectMatu,
                        OpenDialogRegistrationSelectMatu);
    SetOpenDialogAction(DialogType.RegistrationSelectOsiMatuConfirm,
                        OpenDialogRegistrationSelectOsiMatuConfirm);
    SetOpenDialogAction(DialogType.MigrationStart,
                        OpenDialogMigrationStart);
    SetOpenDialogAction(DialogType.MigrationInputId,
                        OpenDialogMigrationInputId);
    SetOpenDialogAction(DialogType.MigrationInputCode,
                        OpenDialogMigrationInputCode);
    SetOpenDialogAction(DialogType.MigrationInquiryCancel,
                        OpenDialogMigrationInquiryCancel);
    SetOpenDialogAction(DialogType.MigrationInquiryProblem,
                        OpenDialogMigrationInquiryProblem);
    SetOpenDialogAction(DialogType.MigrationCollation,
                        OpenDialogMigrationCollation);
    SetOpenDialogAction(DialogType.MigrationOSError,
                        OpenDialogMigrationOSError);
    SetOpenDialogAction(DialogType.TermsOfUse,
                        OpenDialogTermsOfUse);

    // Remembered here so that every migration abort path (cancel confirmation, migration error, OS
    // error) can put back the ID that the code dialog's OK replaced.
    m_PrevPlayerID = GameDataManager.instance.playerId;
  }

  /// <summary>
  /// 通信同意BOXからの呼び出し
  /// </summary>
  /// <param name="cancelAction">利用規約のNG時に使用するアクション</param>
  /// <param name="FinishAction">全ての遷移が終わり、確認ダイアログが全て非表示になった時に使用するアクション</param>
  /// <param name="dialogType">最初に開くダイアログタイプ</param>
  public void OpenUserRegisterDialog(UnityAction cancelAction, UnityAction FinishAction, DialogType dialogType = DialogType.TermsOfUse) {
    // -1 means no selection, so the character selection dialog starts with nothing checked and its
    // Next button disabled.
    m_SelectMatsuType = -1;
    m_FirstBootEndAction = FinishAction;
    m_TermsCancelAction = cancelAction;
    // With the default TermsOfUse, the chain runs terms, name input, name confirm, selection, and
    // selection confirm, then calls FinishAction.
    OpenDialog(dialogType);
  }

  /// <summary>
  /// 各ダイアログのオープンする時のアクションをセットする
  /// </summary>
  private void SetOpenDialogAction(DialogType type,UnityAction action) {
    // Indexes by the enum's integer value, for example MigrationStart is slot 4.
    m_OpenDialogActionList[(int)type] = action;
  }

  /// <summary>
  /// ダイアログをオープン
  /// </summary>
  /// <param name="type">開くダイアログタイプ</param>
  private void OpenDialog(DialogType type) {
    // A slot left unset by Init would be null here and the call would fail.
    m_OpenDialogActionList[(int)type]();
  }

  #region 通常起動時のダイアログ遷移

  /// <summary>
  /// 登録_名前入力
  /// </summary>
  private void OpenDialogRegistrationInputName() {
    // Callbacks are wired only when the dialog is created, so an instance that is reopened keeps
    // its first set of handlers.
    if (m_DispRegistrationInputName == null) {
      m_DispRegistrationInputName = Instantiate(m_RegistrationInputName);
      m_DispRegistrationInputName.Init();
      m_DispRegistrationInputName.SetDispCloseBtn(false);
      // No Close call is made here, because the dialog's Next button calls OnOk and then Close
      // itself. onOk only has to choose what happens after closing.
      m_DispRegistrationInputName.onOk = () => {
        m_DispRegistrationInputName.onClosed = () => {
          // inputName is the trimmed text captured on end-edit, read only once the dialog has
          // closed.
          m_InputName = m_DispRegistrationInputName.inputName;
          OpenDialog(DialogType.RegistrationInputNameConfirm);
        };
      };
    }

    m_DispRegistrationInputName.Open();
  }

  /// <summary>
  /// 登録_名前確認
  /// </summary>
  private void OpenDialogRegistrationInputNameConfirm() {
    if (m_DispRegistrationInputNameConfirm == null) {
      m_DispRegistrationInputNameConfirm = Instantiate(m_RegistrationInputNameConfirm);
      // Closing destroys this dialog, so after going back and entering a different name the next
      // confirmation is created afresh with the name then in m_InputName.
      m_DispRegistrationInputNameConfirm.Init(m_InputName);
      // The name is written to the game data only on confirmation. Cancel returns to name input
      // without storing it.
      m_DispRegistrationInputNameConfirm.onOk = () => {
        GameDataManager.instance.playerName = m_InputName;
        m_DispRegistrationInputNameConfirm.onClosed = () => {
          OpenDialog(DialogType.RegistrationSelectMatu);
        };
        m_DispRegistrationInputNameConfirm.Close();
      };
      m_DispRegistrationInputNameConfirm.onCancel = () => {
        m_DispRegistrationInputNameConfirm.onClosed = () => {
          OpenDialog(DialogType.RegistrationInputName);
        };
        m_DispRegistrationInputNameConfirm.Close();
      };
    }

    m_DispRegistrationInputNameConfirm.Open();
  }

  /// <summary>
  /// 登録_おそ松選択
  /// </summary>
  private void OpenDialogRegistrationSelectMatu() {
    if (m_DispRegistrationSelectMatu == null) {
      m_DispRegistrationSelectMatu= Instantiate(m_RegistrationSelectMatu);
      // Passes the earlier choice, so a dialog created again after a cancel comes up with the
      // previous character already checked (-1 on first entry).
      m_DispRegistrationSelectMatu.Init(m_SelectMatsuType);
      m_DispRegistrationSelectMatu.SetDispCloseBtn(false);
      // As with name input, the Next button itself calls Close after OnOk, so only the after-close
      // step is set.
      m_DispRegistrationSelectMatu.onOk = () => {
        m_DispRegistrationSelectMatu.onClosed = () => {
          // The checked toggle is read after closing and kept as a 0-origin index for the confirm
          // step and the final save.
          m_SelectMatsuType = m_DispRegistrationSelectMatu.GetSelectIconID();
          OpenDialog(DialogType.RegistrationSelectOsiMatuConfirm);
        };
      };
    }

    m_DispRegistrationSelectMatu.Open();
  }

  /// <summary>
  /// 登録_おそ松選択確認
  /// </summary>
  private void OpenDialogRegistrationSelectOsiMatuConfirm() {
    if (m_DispRegistrationSelectOsiMatuConfirm == null) {
      m_DispRegistrationSelectOsiMatuConfirm= Instantiate(m_RegistrationSelectOsiMatuConfirm);
      // Reads the index from the selection dialog instance, so that instance must still be
      // assigned at this point.
      m_DispRegistrationSelectOsiMatuConfirm.Init(m_DispRegistrationSelectMatu.GetSelectIconID());
      m_DispRegistrationSelectOsiMatuConfirm.onOk = () => {
        // The cast applies to the index before adding one, so index 0 is stored as MatsuType value
        // 1 and index 5 as value 6.
        GameDataManager.instance.favoriteMatsuType = (MatsuType)m_SelectMatsuType +1;
        m_DispRegistrationSelectOsiMatuConfirm.onClosed = () => {
          // This is the end of the registration chain, and it hands control back through the
          // action given to OpenUserRegisterDialog.
          m_FirstBootEndAction();
        };
        m_DispRegistrationSelectOsiMatuConfirm.Close();
      };
      m_DispRegistrationSelectOsiMatuConfirm.onCancel = () => {
        m_DispRegistrationSelectOsiMatuConfirm.onClosed = () => {
          // Goes back to selection, where m_SelectMatsuType still holds the last choice.
          OpenDialog(DialogType.RegistrationSelectMatu);
        };
        m_DispRegistrationSelectOsiMatuConfirm.Close();
      };
    }

    m_DispRegistrationSelectOsiMatuConfirm.Open();
  }

  #endregion 通常起動時のダイアログ遷移

  #region 引継ぎ時のダイアログ遷移

  /// <summary>
  /// 通信同意BOXからの呼び出し
  /// </summary>
  /// <param name="cancelAction">不一致と判断された時に使用するアクション</param>
  /// <param name="FinishAction">全ての遷移が終わり、確認ダイアログが全て非表示になった時に使用するアクション</param>
  public void OpenMigrationDialog(UnityAction cancelAction, UnityAction FinishAction) {
    // The chain runs start, player ID, and code, which requests a UUID. Then comes the final
    // check, which requests the name, and its OK performs the migration. Any step can branch off
    // to the cancel confirmation or an error dialog.
    m_MigrationEndAction = FinishAction;
    m_MigrationCancelAction = cancelAction;
    OpenDialog(DialogType.MigrationStart);
  }

  /// <summary>
  /// 引継ぎ_開始確認
  /// </summary>
  private void OpenDialogMigrationStart() {
    if (m_DispMigrationStart == null) {
      m_DispMigrationStart = Instantiate(m_MigrationStart);
      m_DispMigrationStart.Init();
      m_DispMigrationStart.onOk = () => {
        m_DispMigrationStart.onClosed = () => {
          OpenDialog(DialogType.MigrationInputId);
        };
        m_DispMigrationStart.Close();
      };
      m_DispMigrationStart.onCancel = () => {
        m_DispMigrationStart.onClosed = () => {
          // Nothing has changed yet at this first step, so cancelling here does not restore the
          // player ID.
          m_MigrationCancelAction();
        };
        m_DispMigrationStart.Close();
      };
    }
    m_DispMigrationStart.Open();
  }

  /// <summary>
  /// 引継ぎ_プレイヤーID入力
  /// </summary>
  private void OpenDialogMigrationInputId() {
    if (m_DispMigrationInputId == null) {
      m_DispMigrationInputId = Instantiate(m_MigrationInputId);
      m_DispMigrationInputId.Init();

      m_DispMigrationInputId.onOk = () => {
        // int.Parse is given the raw input text, and the result is kept for the player ID change,
        // the final check display and the migration data.
        m_InputMigrationId = int.Parse(m_DispMigrationInputId.InputValue);
        m_DispMigrationInputId.onClosed = () => {
          OpenDialog(DialogType.MigrationInputCode);
        };
        m_DispMigrationInputId.Close();
      };

      m_DispMigrationInputId.onCancel = () => {
        // Records where to return to if the user then declines to abort.
        m_BackMigrationDialogType = DialogType.MigrationInputId;
        m_DispMigrationInputId.onClosed = () => {
          OpenDialog(DialogType.MigrationInquiryCancel);
        };
        m_DispMigrationInputId.Close();
      };
    }

    m_DispMigrationInputId.Open();
  }

  /// <summary>
  /// 引継ぎ_コード入力
  /// </summary>
  private void OpenDialogMigrationInputCode() {
    if (m_DispMigrationInputCode == null) {
      m_DispMigrationInputCode = Instantiate(m_MigrationInputCode);
      m_DispMigrationInputCode.Init();

      m_DispMigrationInputCode.onOk = () => {
        m_InputMigrationCode = m_DispMigrationInputCode.InputValue;
        // Switches the current player ID to the entered one before the request. Every abort path
        // after this point restores m_PrevPlayerID.
        GameDataManager.instance.SetPlayerId(m_InputMigrationId);

        SingletonMono<NetworkIndicator>.instance.Disp();
        ReqHikitsugiIssueUuid req = new ReqHikitsugiIssueUuid();
        req.password = m_InputMigrationCode;
        req.os_cd = CommonDefaines.OS_CD;

        // The code dialog stays open while the request runs, and it is closed only inside the
        // callback, once the result has chosen which dialog follows.
        Singleton<NetworkManager>.instance.Request<ResHikitsugiIssueUuid>(
            "hikitsugi/issue_uuid",
            req,
            (NetworkClient.Result result, string error, ResHikitsugiIssueUuid res) => {
          SingletonMono<NetworkIndicator>.instance.Undisp(() => {
            // Any nonzero err_no aborts. A wrong-OS code leads to the OS error message, and every
            // other code leads to the migration error dialog.
            if (res.err_no != 0) {

              if (res.err_no == NetworkCode.API_CODE_WRONG_OS) {
                m_DispMigrationInputCode.onClosed = () => {
                  OpenDialog(DialogType.MigrationOSError);
                };
              } else {
                m_DispMigrationInputCode.onClosed = () => {
                  OpenDialog(DialogType.MigrationInquiryProblem);
                };
              }
              m_DispMigrationInputCode.Close();
              return;
            }

            // Kept for the final step, where it is sent with the code to perform the migration.
            m_IssueUUID = res.uuid;

            // On success, closing the code dialog leads to the final check, which makes its own
            // name request.
            m_DispMigrationInputCode.onClosed = () => {
              OpenDialog(DialogType.MigrationCollation);
            };
            m_DispMigrationInputCode.Close();
          });
        }, false);
      };

      m_DispMigrationInputCode.onCancel = () => {
        m_BackMigrationDialogType = DialogType.MigrationInputCode;
        m_DispMigrationInputCode.onClosed = () => {
          OpenDialog(DialogType.MigrationInquiryCancel);
        };
        m_DispMigrationInputCode.Close();
      };
    }

    m_DispMigrationInputCode.Open();
  }

  /// <summary>
  /// 引継ぎ_中止確認
  /// </summary>
  private void OpenDialogMigrationInquiryCancel() {
    if (m_DispMigrationInquiryCancel == null) {
      m_DispMigrationInquiryCancel = Instantiate(m_MigrationInquiryCancel);
      m_DispMigrationInquiryCancel.Init();
      m_DispMigrationInquiryCancel.onOk = () => {
        m_DispMigrationInquiryCancel.onClosed = () => {
          // Confirming the abort restores the original player ID before handing control back.
          GameDataManager.instance.SetPlayerId(m_PrevPlayerID);
          m_MigrationCancelAction();
        };
        m_DispMigrationInquiryCancel.Close();
      };
      m_DispMigrationInquiryCancel.onCancel = () => {
        m_DispMigrationInquiryCancel.onClosed = () => {
          // m_BackMigrationDialogType is set by every dialog that opens this one (player ID, code
          // and final check), so declining the abort returns to the dialog that asked.
          OpenDialog(m_BackMigrationDialogType);
        };
        m_DispMigrationInquiryCancel.Close();
      };
    }

    m_DispMigrationInquiryCancel.Open();
  }

  /// <summary>
  /// 引継ぎ_引継ぎエラー
  /// </summary>
  private void OpenDialogMigrationInquiryProblem() {
    if (m_DispMigrationInquiryProblem == null) {
      m_DispMigrationInquiryProblem = Instantiate(m_MigrationInquiryProblem);
      m_DispMigrationInquiryProblem.Init();
      // This dialog has no OK or cancel wiring, so closing it by any means restores the player ID
      // and ends the migration as cancelled.
      m_DispMigrationInquiryProblem.onClosed = () => {
        GameDataManager.instance.SetPlayerId(m_PrevPlayerID);
        m_MigrationCancelAction();
      };
    }

    m_DispMigrationInquiryProblem.Open();
  }

  /// <summary>
  /// 引継ぎ_最終確認
  /// </summary>
  private void OpenDialogMigrationCollation() {
    // Runs the name request each time it is called, including after a return from the cancel
    // confirmation, so the name shown is always the latest response.
    SingletonMono<NetworkIndicator>.instance.Disp();
    ReqHikitsugiGetPlayerName req = new ReqHikitsugiGetPlayerName();
    req.password = m_InputMigrationCode;
    req.os_cd = CommonDefaines.OS_CD;

    Singleton<NetworkManager>.instance.Request<ResHikitsugiGetPlayerName>(
      "hikitsugi/get_player_name",
      req,
      (NetworkClient.Result result, string error, ResHikitsugiGetPlayerName res) => {
        SingletonMono<NetworkIndicator>.instance.Undisp(() => {
          // The code dialog has already closed by this point, so an error opens the OS error or
          // migration error dialog directly, without opening the check dialog.
          if (res.err_no != 0) {
            if (res.err_no == NetworkCode.API_CODE_WRONG_OS) {
              OpenDialog(DialogType.MigrationOSError);
            } else {
              OpenDialog(DialogType.MigrationInquiryProblem);
            }
            return;
          }

          m_MigrationName = res.name;

          // The response name and the entered ID are set only here, when the dialog is created.
          if (m_DispMigrationCollation == null) {
            m_DispMigrationCollation = Instantiate(m_MigrationCollation);
            m_DispMigrationCollation.Init();
            // Closing destroys this dialog, so each open creates it afresh with this response's
            // name and ID.
            m_DispMigrationCollation.SetUserName(res.name);
            m_DispMigrationCollation.SetUserID(m_InputMigrationId);
            // OK does not close the dialog. FinishMigration closes it once the server has
            // answered.
            m_DispMigrationCollation.onOk = () => {
              FinishMigration();
            };
            m_DispMigrationCollation.onCancel = () => {
              // Declining the abort returns here, which re-requests the name before showing the
              // dialog again.
              m_BackMigrationDialogType = DialogType.MigrationCollation;
              m_DispMigrationCollation.onClosed = () => {
                OpenDialog(DialogType.MigrationInquiryCancel);
              };
              m_DispMigrationCollation.Close();
            };
          }
          m_DispMigrationCollation.Open();
        });
      }, false);
  }

  /// <summary>
  /// Performs the migration. On success it swaps the local identity for the migrated one and
  /// reports completion. On failure it closes the check dialog and opens the migration error
  /// dialog.
  /// </summary>
  private void FinishMigration() {
    SingletonMono<NetworkIndicator>.instance.Disp();
    MigrationData data = new MigrationData();
    // Gathers the UUID, player ID, code and name collected over the earlier steps.
    data.Uuid     = m_IssueUUID;
    data.PlayerID = m_InputMigrationId;
    data.Password = m_InputMigrationCode;
    data.Name     = m_MigrationName;

    // Stored before the request, then read back on success to apply the new identity.
    GameDataManager.instance.SetMigrationData(data);
    ReqHikitsugiDoHikitsugi req = new ReqHikitsugiDoHikitsugi();
    req.password = m_InputMigrationCode;
    req.uuid = m_IssueUUID;

    Singleton<NetworkManager>.instance.Request<ResHikitsugiDoHikitsugi>(
      "hikitsugi/do_hikitsugi",
      req,
      (NetworkClient.Result result, string error, ResHikitsugiDoHikitsugi res) => {
        SingletonMono<NetworkIndicator>.instance.Undisp(() => {
          if (res.err_no != 0) {
            m_DispMigrationCollation.onClosed = () => {
              OpenDialog(DialogType.MigrationInquiryProblem);
            };
            m_DispMigrationCollation.Close();
            return;
          }

          // The local UUID, player ID, option settings, battle return data, request time data and
          // name are all cleared first, so nothing from the previous account remains beside the
          // migrated values.
          GameDataManager.instance.ClearUUID();
          GameDataManager.instance.ClearPlayerId();
          GameDataManager.instance.ClearOptionSettingData();
          GameDataManager.instance.ClearBattleReturnData();
          GameDataManager.instance.ClearOpsRequestTimeData();
          GameDataManager.instance.playerName = string.Empty;

          // If nothing was stored, the cleared values stay empty. If data was stored, its UUID, ID
          // (also saved) and name become current.
          MigrationData migration = GameDataManager.instance.GetMigrationData();
          if (migration != null) {
            GameDataManager.instance.SetUUID(migration.Uuid);

            GameDataManager.instance.SetPlayerId(migration.PlayerID);
            GameDataManager.instance.SavePlayerId();

            GameDataManager.instance.playerName = migration.Name;
          }
          // Cleared once it has been applied, so the staging data does not outlive this run.
          GameDataManager.instance.ClearMigrationData();

          // 引き継ぎ完了通知
          m_DispMigrationCollation.onClosed = () => {
            // The completion notice is shown only after the check dialog has closed, and closing
            // the notice hands control back through the finish action.
            SystemDialogError dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogError();
            dialog.SetText("データの引き継ぎが完了しました");
            dialog.onClosed = () => {
              m_MigrationEndAction();
            };
            dialog.Open();
          };

          m_DispMigrationCollation.Close();
        });
      }, false);
  }

  /// <summary>
  /// 引継ぎ_OSエラー
  /// </summary>
  private void OpenDialogMigrationOSError() {
    // 改行で区切ると見づらくなるので、１文ごとに区切る
    string[] sentence = new string[] {
      "引き継ぎ前の端末とOSが異なるため", "引き継ぎを行えません", string.Empty,
      "処理を中断して", "タイトルに戻ります", string.Empty,
      "※iOS、Android間ではデータの", "引き継ぎを行うことができません", "ご了承ください"
    };

    SystemDialogError dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogError();
    string text = string.Empty;
    // Joins with a newline between entries and none after the last. Each empty entry therefore
    // becomes a blank line, for example {"a", "", "b"} gives "a\n\nb".
    for (int i = 0; i < sentence.Length; i++) {
      text += sentence[i];
      if (i != sentence.Length - 1) {
        text += "\n";
      }
    }

    dialog.SetText(text);
    // Closing the message restores the original player ID and ends the migration as cancelled.
    dialog.onClosed = () => {
      GameDataManager.instance.SetPlayerId(m_PrevPlayerID);
      m_MigrationCancelAction();
    };
    dialog.Open();
  }

  #endregion 引継ぎ時のダイアログ遷移

  /// <summary>
  /// 利用規約
  /// </summary>
  private void OpenDialogTermsOfUse() {
    if (m_DispTermsOfUse == null) {
      m_DispTermsOfUse = Instantiate(m_TermsOfUse);
      m_DispTermsOfUse.Init();

      m_DispTermsOfUse.onOk = () => {
        m_DispTermsOfUse.onClosed = () => {
          // Accepting the terms leads to the name input, the first registration step.
          OpenDialog(DialogType.RegistrationInputName);
        };
        m_DispTermsOfUse.Close();
      };

      m_DispTermsOfUse.onCancel = () => {
        m_DispTermsOfUse.onClosed = () => {
          // Declining the terms skips registration and calls the cancel action given to
          // OpenUserRegisterDialog.
          m_TermsCancelAction();
        };
        m_DispTermsOfUse.Close();
      };
    }

    m_DispTermsOfUse.Open();
  }
}
