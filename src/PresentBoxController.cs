/*
 * Sets up the present screen on start: footer, BGM, the manager's setup, and a back action that
 * fades out and then loads the profile scene.
 */
using System;
using UnityEngine;
using calvonor;

public class PresentBoxController : MonoBehaviour {
    [Tooltip("プレゼントUI管理")]
    [SerializeField]
    private PresentBoxManager m_PresentMng = null;

    void Start() {
        //フッター
        FooterManager.instance.SetType(FooterManager.Type.Profile);
        //BGM
        AudioManager.instance.PlayBgm(BgmId.INVENTORY);
        //初期セットアップ
        m_PresentMng.Setup();
        //戻るボタン化設定
        m_PresentMng.SetBackBtnAction(ChangeScane);
    }

    //プロフィール画面へ戻る
    private void ChangeScane(){
        // The scene load runs from the fade-out completion callback, so it only happens once the
        // screen is covered.
        FadeManager.instance.Play(FadeManager.Type.OUT, () => {
            soltazo.SceneManager.instance.LoadScene(SceneId.Profile);
        });
    }
}
