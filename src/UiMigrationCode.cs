/*
 * Shows a migration code in a text field and closes itself when its close button is pressed, after
 * playing a sound effect.
 */
using calvonor;
using UnityEngine;
using UnityEngine.UI;

// 引き継ぎコードをコードの表示の処理
public class UiMigrationCode : WindowBase
{
    [SerializeField,Tooltip("閉じるボタン")]
    Button m_CloseBtn;

    [SerializeField,Tooltip("引き継ぎコード")]
    Text m_MigrationCode;

    public void Init( string code ) 
    {
        m_CloseBtn.onClick.AddListener( delegate {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_GAME_START);
            Close();
        });

        m_MigrationCode.text = code;
    }
}
