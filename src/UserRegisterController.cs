/*
 * Drives first-time registration. Start hides the network indicator and then fades the screen in,
 * and UI events store the player name and favorite matsu type in GameDataManager. OnRegister sends
 * set_name, then set_favorite_matsu_type, then fades out and loads the DataSetup scene, each step
 * starting from the previous request's callback.
 */
using System;
using calvonor;
using UnityEngine;

public class UserRegisterController : MonoBehaviour
{
    void Start()
    {
        SingletonMono<NetworkIndicator>.instance.Undisp(() =>
        {
            SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN);
        });

        // Default used if the player never changes the selection.
        Singleton<GameDataManager>.instance.favoriteMatsuType = MatsuType.Oso;
        
    }

    public void OnPlayerNameEndEdit(string name)
    {
        Singleton<GameDataManager>.instance.playerName = name;
    }

    public void OnFavoriteMatsuTypeChanged(int index)
    {
        // The selection index is offset by one: index 0 stores (MatsuType)1.
        Singleton<GameDataManager>.instance.favoriteMatsuType = (MatsuType)(index + 1);
    }

    public void OnRegister()
    {
        SingletonMono<NetworkIndicator>.instance.Disp();
        RequestPlayerSetName();
    }

    private void RequestPlayerSetName()
    {
        ReqPlayerSetName req = new ReqPlayerSetName();
        req.name = Singleton<GameDataManager>.instance.playerName;
        // The callback ignores result and error, so the next request is made whether or not this
        // one succeeded.
        Singleton<NetworkManager>.instance.Request<ResPlayerSetName>("player/set_name", req, (NetworkClient.Result result, string error, ResPlayerSetName res) =>
        {
            RequestPlayerSetFavoriteMatsuType();
        });
    }

    private void RequestPlayerSetFavoriteMatsuType()
    {
        ReqPlayerSetFavoriteMatsuType req = new ReqPlayerSetFavoriteMatsuType();
        req.favorite_matsu_type = (int)Singleton<GameDataManager>.instance.favoriteMatsuType;
        // Sends the enum's int value, the same index + 1 stored by OnFavoriteMatsuTypeChanged.
        Singleton<NetworkManager>.instance.Request<ResPlayerSetFavoriteMatsuType>("player/set_favorite_matsu_type", req, (NetworkClient.Result result, string error, ResPlayerSetFavoriteMatsuType res) =>
        {
            GotoNextScene();   
        });
    }

    private void GotoNextScene()
    {
        // シーン移動
        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, 
                                                 () => SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.DataSetup, false));
    }
}
