/*
 * Starts the shop scene: it sets the footer and BGM, gives ShopListManager the back action, and
 * then calls Setup.
 */
using UnityEngine;
using calvonor;
using soltazo;

public class ShopController : MonoBehaviour {


    [SerializeField,Tooltip("ショップリストUI管理")]
    private ShopListManager m_ShopListMng;

	// Use this for initialization
	void Start () {

        SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Ops);
        SingletonMono<AudioManager>.instance.PlayBgm(BgmId.SHOP);

        m_ShopListMng.SetBackBtnAction(ChangeScane);

        m_ShopListMng.Setup();

    }
	
    void ChangeScane()
    { 
        // Boot counts as no destination and falls back to Ops. The stored value is reset to Ops,
        // so later visits return there unless it is set again.
        SceneId nextScene = GameDataManager.instance.nextSceneIdShop;
        if (nextScene == SceneId.Boot)
        {
            nextScene = SceneId.Ops;
        }

        // 遷移先を元に戻しておく
        GameDataManager.instance.nextSceneIdShop = SceneId.Ops;

        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
        {
            SingletonMono<SceneManager>.instance.LoadScene(nextScene);
        });
    }

}
