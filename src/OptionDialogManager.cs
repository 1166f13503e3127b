/*
 * Opens the option screen's account dialogs, which show or issue a migration code, change the
 * player name and pick a favourite matsu. It chains them into flows by assigning each dialog's
 * onOk, onCancel and onClosed handlers. Init fills a table of open functions indexed by
 * DialogType, and OpenDialog dispatches through that table, so Init must run before any flow
 * starts. Each server call shows the NetworkIndicator and handles its result inside the callback
 * given to Undisp. Values pass between steps through shared fields: the code text, the entered
 * name, the selected icon index and the caller's finish action.
 */
using calvonor;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// オプションのダイアログを管理するクラス
/// </summary>
public class OptionDialogManager : MonoBehaviour {
    /// <summary>
    /// The member order gives each value's slot in m_OpenDialogActionList. num is not a dialog but
    /// the count (seven), which sizes that array.
    /// </summary>
    public enum DialogType {
        MigrationCode,              // 引き継ぎ_コード表示
        MigrationPublish,           // 引き継ぎ_コードの発行
        MigrationPublishConfirm,    // 引き継ぎ_コードの発行確認
        RegistrationInputName,      // 登録_名前入力
        RegistrationInputNameConfirm,// 登録_名前確認
        RegistrationSelectMatsu,    // 登録_おそ松選択
        RegistrationSelectOsiMatsuConfirm,// 登録_おそ松確認
        num
    }

    /// <summary>
    /// Each serialized prefab is instantiated on open into the matching m_Disp field, which holds
    /// it until the dialog closes and is destroyed.
    /// </summary>
    [SerializeField,Tooltip("引き継ぎ_コード表示")]
    UiMigrationCode m_MigrationCode;
    UiMigrationCode m_DispMigrationCode;

    [SerializeField,Tooltip("引き継ぎ_コードの発行")]
    UiMigrationPublish m_MigrationPublish;
    UiMigrationPublish m_DispMigrationPublish;

    [SerializeField,Tooltip("引き継ぎ_コードの発行確認")]
    UiMigrationPublishConfirm m_MigrationPublishConfirm;
    UiMigrationPublishConfirm m_DispMigrationPublishConfirm;

    [SerializeField,Tooltip("登録_名前入力")]
    UiRegistrationInputName m_RegistrationInputName;
    UiRegistrationInputName m_DispRegistrationInputName;

    [SerializeField,Tooltip("登録_名前確認")]
    UiRegistrationInputNameConfirm m_RegistrationInputNameConfirm;
    UiRegistrationInputNameConfirm m_DispRegistrationInputNameConfirm;

    [SerializeField,Tooltip("登録_おそ松選択")]
    UiRegistrationSelectMatu m_RegistrationSelectMatu;
    UiRegistrationSelectMatu m_DispRegistrationSelectMatu;
    
    [SerializeField,Tooltip("登録_おそ松確認")]
    UiRegistrationSelectOsiMatuConfirm m_RegistrationSelectOsiMatuConfirm;
    UiRegistrationSelectOsiMatuConfirm m_DispRegistrationSelectOsiMatuConfirm;

    /// <summary>
    /// Code shown by the code dialog. It is set from the server response before that dialog opens,
    /// both after the lookup and after issuing a new code.
    /// </summary>
    string m_MigrationCodeText;
    /// <summary>
    /// Name copied out of the input dialog in its onClosed handler, then passed to the confirm
    /// dialog's Init and used for the set_name request.
    /// </summary>
    string m_InputName;
    
    /// <summary>
    /// Zero-based icon index read from the selection dialog. The confirm step adds 1 to it to get
    /// the MatsuType value.
    /// </summary>
    int m_SelectMatsuType;
    /// <summary>
    /// Callback from the latest public OpenDialogRegistration call. Each such call replaces it, and
    /// the cancel and retry paths pass it back in so it survives re-entry.
    /// </summary>
    UnityAction m_FinishAction;

    /// <summary>
    /// Entries stay null until Init runs, and invoking a null entry from OpenDialog throws
    /// NullReferenceException.
    /// </summary>
    UnityAction[] m_OpenDialogActionList = new UnityAction[(int)DialogType.num];

    /// <summary>
    /// Calling this again only overwrites the same slots with equivalent lambdas.
    /// </summary>
    public void Init()
    {
        // ダイアログ表示の関数ポインタ
        SetOpenDialogAction( DialogType.MigrationCode,(() => OpenDialogMigrationCode() ));
        SetOpenDialogAction( DialogType.MigrationPublish,(() => OpenDialogMigrationPublish() ));
        SetOpenDialogAction( DialogType.MigrationPublishConfirm,(() => OpenDialogMigrationPublishConfirm() ));
        SetOpenDialogAction( DialogType.RegistrationInputName,(() => OpenDialogRegistrationInputName() ));
        SetOpenDialogAction( DialogType.RegistrationInputNameConfirm,(() => OpenDialogRegistrationInputNameConfirm() ));
        SetOpenDialogAction( DialogType.RegistrationSelectMatsu,(() => OpenDialogRegistrationSelectMatu() ));
        SetOpenDialogAction( DialogType.RegistrationSelectOsiMatsuConfirm,(() => OpenDialogRegistrationSelectOsiMatuConfirm() ));
    }

    //
    // 各オプション表示
    //

    /// <summary>
    /// 引き継ぎ_コード表示
    /// </summary>
    public void OpenMigrationCodeDialog()
    {
        // The indicator stays up for the request, and the branch below runs in the callback handed
        // to Undisp.
        SingletonMono<NetworkIndicator>.instance.Disp();
		ReqHikitsugiIssuePassword reqHikitsugiIssuePassword = new ReqHikitsugiIssuePassword();
		// A lookup only: a null or empty password means no code exists yet, so the publish prompt
		// opens instead of the code view.
		reqHikitsugiIssuePassword.issue	= false;	// 発行しない
		Singleton<NetworkManager>.instance.Request<ResHikitsugiIssuePassword>("hikitsugi/issue_password",reqHikitsugiIssuePassword,delegate (NetworkClient.Result result,string error,ResHikitsugiIssuePassword res){
            SingletonMono<NetworkIndicator>.instance.Undisp(delegate (){
                // The network check turns a failure into an error dialog and sends no callback, so
                // res is always a response here.
                if (res.password != null && res.password != string.Empty)  
                {
                    m_MigrationCodeText = res.password;
                    OpenDialog( DialogType.MigrationCode );
                }
                else                                                        
                {
                    OpenDialog( DialogType.MigrationPublish );
                }
            });
		});
    }

    /// <summary>
    /// ダイアログ表示関数のポインタ登録
    /// </summary>
    /// <param name="type"></param>
    /// <param name="action"></param>
    void SetOpenDialogAction(DialogType type, UnityAction action)
    {
        // Casting the enum gives the slot, so passing num would index past the end.
        m_OpenDialogActionList[(int)type] = action;
    }

    /// <summary>
    /// ダイアログを表示
    /// </summary>
    /// <param name="type"></param>
    void OpenDialog(DialogType type)
    {
        m_OpenDialogActionList[(int)type]();
    }

    /// <summary>
    /// 引き継ぎコードのダイアログ表示
    /// </summary>
    void OpenDialogMigrationCode()
    {
        // The dialog is created and wired only while the field is null. Otherwise the held
        // instance is reopened and Init is not called again, so the code text is applied only at
        // creation.
        if( m_DispMigrationCode == null )
        {
            m_DispMigrationCode = Instantiate(m_MigrationCode);
            m_DispMigrationCode.Init(m_MigrationCodeText);
        }
        m_DispMigrationCode.Open();
    }

    /// <summary>
    /// 引き継ぎコード発行のダイアログ表示
    /// </summary>
    void OpenDialogMigrationPublish()
    {
        if( m_DispMigrationPublish == null )
        {
            m_DispMigrationPublish = Instantiate(m_MigrationPublish);
            m_DispMigrationPublish.Init();
            // OK sets onClosed just before Close(), so the confirm step opens from the close
            // handler. Cancel closes without chaining anything.
            m_DispMigrationPublish.onOk = delegate
            {
                m_DispMigrationPublish.onClosed = delegate
                {
                    OpenDialog( DialogType.MigrationPublishConfirm );
                };
                m_DispMigrationPublish.Close();
            };
            m_DispMigrationPublish.onCancel = delegate
            {
                m_DispMigrationPublish.Close();
            };
        }
        m_DispMigrationPublish.Open();
    }

    /// <summary>
    /// 引き継ぎコード発行確認のダイアログ表示
    /// </summary>
    void OpenDialogMigrationPublishConfirm()
    {
        if( m_DispMigrationPublishConfirm == null )
        {
            m_DispMigrationPublishConfirm = Instantiate(m_MigrationPublishConfirm);
            m_DispMigrationPublishConfirm.Init();
            // OK first issues a new code. Only after that request succeeds is onClosed pointed at
            // the code dialog and this dialog closed. On failure the callback never runs and this
            // dialog stays open.
            m_DispMigrationPublishConfirm.onOk = delegate
            {
                IssueDispMigrationCode(delegate {
                    m_DispMigrationPublishConfirm.onClosed = delegate
                    {
                        OpenDialog( DialogType.MigrationCode );
                    };
                    m_DispMigrationPublishConfirm.Close();
                });
            };
            // Cancel goes back one step, to the publish prompt.
            m_DispMigrationPublishConfirm.onCancel = delegate
            {
                m_DispMigrationPublishConfirm.onClosed = delegate
                {
                    OpenDialog( DialogType.MigrationPublish );
                };
                m_DispMigrationPublishConfirm.Close();
            };
        }
        m_DispMigrationPublishConfirm.Open();
    }

    /// <summary>
    /// 引き継ぎコードの発行
    /// </summary>
    /// <param name="action">引き継ぎコード発行完了時の処理</param>
    void IssueDispMigrationCode(UnityAction action = null)
    {	
        SingletonMono<NetworkIndicator>.instance.Disp();
		ReqHikitsugiIssuePassword reqHikitsugiIssuePassword = new ReqHikitsugiIssuePassword();
		// Same endpoint as the lookup in OpenMigrationCodeDialog, but with issue set to true.
		reqHikitsugiIssuePassword.issue	= true;	// 発行する
		Singleton<NetworkManager>.instance.Request<ResHikitsugiIssuePassword>("hikitsugi/issue_password",reqHikitsugiIssuePassword,delegate (NetworkClient.Result result,string error,ResHikitsugiIssuePassword res){
            SingletonMono<NetworkIndicator>.instance.Undisp(delegate (){
                // On any non-success result, both the stored code and the completion callback are
                // skipped.
                if(result != NetworkClient.Result.Success) 
                {
                    return;
                }
                // Stored before action runs, so a code dialog created from the callback is
                // initialised with the new code.
                m_MigrationCodeText = res.password;
                
                if( action != null ) action();
            });
		});
    }

    /// <summary>
    /// なまえ入力のダイアログ表示
    /// </summary>
    public void OpenDialogRegistrationInputName( UnityAction action = null )
    {
        // Stored first so the confirm step and its retry paths can hand the same callback back in.
        m_FinishAction = action;
        if( m_DispRegistrationInputName == null )
        {
            m_DispRegistrationInputName = Instantiate(m_RegistrationInputName);
            m_DispRegistrationInputName.Init();
            m_DispRegistrationInputName.SetDispCloseBtn(true);
            // OK only sets onClosed here. The name must be in m_InputName before the confirm
            // dialog is created, because its Init reads that field.
            m_DispRegistrationInputName.onOk = delegate
            {
                m_DispRegistrationInputName.onClosed = delegate
                {
                    m_InputName = m_DispRegistrationInputName.inputName;
                    OpenDialog( DialogType.RegistrationInputNameConfirm );
                };
            };
        }
        m_DispRegistrationInputName.Open();
    }

    /// <summary>
    /// なまえ変更確認のダイアログ表示
    /// </summary>
    void OpenDialogRegistrationInputNameConfirm()
    {
        if( m_DispRegistrationInputNameConfirm == null )
        {
            m_DispRegistrationInputNameConfirm = Instantiate(m_RegistrationInputNameConfirm);
            // Closing destroys this dialog, so each open creates it afresh with the name just
            // entered.
            m_DispRegistrationInputNameConfirm.Init( m_InputName );
            m_DispRegistrationInputNameConfirm.onOk = delegate
            {
                // The name is written to GameDataManager before the request, and the request reads
                // it back from there.
                Singleton<GameDataManager>.instance.playerName = m_InputName;
							
                SingletonMono<NetworkIndicator>.instance.Disp();
                ReqPlayerSetName reqPlayerSetName = new ReqPlayerSetName();
                reqPlayerSetName.name = Singleton<GameDataManager>.instance.playerName;
                
                Singleton<NetworkManager>.instance.Request<ResPlayerSetName>("player/set_name",reqPlayerSetName,delegate (NetworkClient.Result result,string error,ResPlayerSetName res)
                {
                    SingletonMono<NetworkIndicator>.instance.Undisp(delegate (){
                        // Any nonzero err_no stops here. For the NG-word code only, the confirm
                        // dialog closes, a message is shown, and name input reopens with the same
                        // finish action. Other codes return with the confirm dialog still open.
                        if( res.err_no != 0 )
                        {
                            if( res.err_no == NetworkCode.API_CODE_INCLUDE_NG_WORD )    // エラー（入力した名前にNGワード）
                            {
                                m_DispRegistrationInputNameConfirm.onClosed = delegate
                                {
                                    SystemDialogOk sys = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                                    sys.SetText("入力された名前に\n不適切な単語が含まれているため\n登録する事ができませんでした\n");
                                    sys.onClosed = delegate
                                    {
                                        OpenDialogRegistrationInputName( m_FinishAction );  // 入力しなおし
                                    };
                                    sys.Open();
                                };
                                m_DispRegistrationInputNameConfirm.Close();
                            }
                            return;
                        }
                    
                        // On success, the cool time from the response is stored and the finish
                        // action runs before this dialog is closed.
                        Singleton<GameDataManager>.instance.changeNameCoolTime = res.change_name_cool_time;
                        if( m_FinishAction != null ) m_FinishAction();  // オプションTOPまでのダイアログを閉じる
                        m_DispRegistrationInputNameConfirm.Close();
                    });
                });
            };
            m_DispRegistrationInputNameConfirm.onCancel = delegate
            {
                m_DispRegistrationInputNameConfirm.onClosed = delegate
                {
                    // Cancel returns to name input and keeps the caller's finish action.
                    OpenDialogRegistrationInputName( m_FinishAction );
                };
                m_DispRegistrationInputNameConfirm.Close();
            };
        }
        
        m_DispRegistrationInputNameConfirm.Open();
    }

    /// <summary>
    /// お気に入りおそ松の選択ダイアログ表示
    /// </summary>
    public void OpenDialogRegistrationSelectMatu( UnityAction action = null )
    {
        m_FinishAction = action;
        if( m_DispRegistrationSelectMatu == null )
        {
            m_DispRegistrationSelectMatu = Instantiate(m_RegistrationSelectMatu);
            // favoriteMatsuType is one-based and the icon index is zero-based, so a stored type
            // whose int value is 3 preselects icon 2.
            m_DispRegistrationSelectMatu.Init( (int)Singleton<GameDataManager>.instance.favoriteMatsuType - 1 );
            m_DispRegistrationSelectMatu.SetDispCloseBtn( true );
            m_DispRegistrationSelectMatu.onOk = delegate
            {
                m_DispRegistrationSelectMatu.onClosed = delegate
                    {
                        // Read in onClosed, after the selection dialog finishes. The confirm step
                        // converts it back by adding 1.
                        m_SelectMatsuType = m_DispRegistrationSelectMatu.GetSelectIconID();
                        OpenDialog( DialogType.RegistrationSelectOsiMatsuConfirm );
                    };
            };
        }
        m_DispRegistrationSelectMatu.Open();
    }

    /// <summary>
    /// お気に入りおそ松選択確認ダイアログ表示
    /// </summary>
    void OpenDialogRegistrationSelectOsiMatuConfirm() 
    {
        if( m_DispRegistrationSelectOsiMatuConfirm == null )
        {
            m_DispRegistrationSelectOsiMatuConfirm = Instantiate(m_RegistrationSelectOsiMatuConfirm);
            // Closing destroys this dialog, so each open creates it afresh with the latest
            // selection.
            m_DispRegistrationSelectOsiMatuConfirm.Init(m_DispRegistrationSelectMatu.GetSelectIconID());
            m_DispRegistrationSelectOsiMatuConfirm.onOk = delegate
            {
                // For example, icon 0 becomes MatsuType value 1. As in the name flow, the local
                // value is set before the request, and the request reads it back.
                Singleton<GameDataManager>.instance.favoriteMatsuType = (MatsuType)(m_SelectMatsuType+1);
                                    
                SingletonMono<NetworkIndicator>.instance.Disp();
                ReqPlayerSetFavoriteMatsuType reqPlayerSetFavoriteMatsuType = new ReqPlayerSetFavoriteMatsuType();
                reqPlayerSetFavoriteMatsuType.favorite_matsu_type = (int)Singleton<GameDataManager>.instance.favoriteMatsuType;
                            
                Singleton<NetworkManager>.instance.Request<ResPlayerSetFavoriteMatsuType>("player/set_favorite_matsu_type",reqPlayerSetFavoriteMatsuType,delegate (NetworkClient.Result result,string error,ResPlayerSetFavoriteMatsuType res)
                {
                    SingletonMono<NetworkIndicator>.instance.Undisp(delegate (){
                        // A nonzero err_no returns with the confirm dialog still open. Only on
                        // success is the cool time stored and the dialog closed.
                        if( res.err_no != 0 )
                        {
                            return;
                        }
                    
                        Singleton<GameDataManager>.instance.changeFavoriteMatsuCoolTime = res.change_favorite_matsu_cool_time;
                        
                        m_DispRegistrationSelectOsiMatuConfirm.Close();
                    });
                });
            };
            
            // Cancel goes back to the selection dialog with the same finish action.
            m_DispRegistrationSelectOsiMatuConfirm.onCancel = delegate
            {
                m_DispRegistrationSelectOsiMatuConfirm.onClosed = delegate
                {
                    OpenDialogRegistrationSelectMatu( m_FinishAction );
                };

                m_DispRegistrationSelectOsiMatuConfirm.Close();
            };
            
            // Here the finish action is hooked to onBeginClose instead of being called in the
            // success branch, as the name flow does.
            m_DispRegistrationSelectOsiMatuConfirm.onBeginClose = delegate
            {
                if( m_FinishAction != null )
                    m_FinishAction();     // オプションTOPまでのダイアログを閉じる
            };
        }
        m_DispRegistrationSelectOsiMatuConfirm.Open();    
    }
}
