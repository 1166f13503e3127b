/*
 * Runs the character detail scene. Start hides the network indicator, fades in once it is gone,
 * and initializes the detail view with the dispatch flag, the selected id and ChangeScene as its
 * callback. A request for any scene other than HelloWalk goes straight to GotoNextScene. HelloWalk
 * first passes a location check that proceeds, shows an error, or asks for confirmation through an
 * out-of-range window. GotoNextScene clears the selected id, and unless the target is the list,
 * its saved scroll position, before fading out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharaDetailController : MonoBehaviour
{
    //キャラ詳細
    [SerializeField]
    [TooltipAttribute("キャラ詳細")]
    CharaDitail m_CharaDitail;

    //範囲外派遣時の警告ウインドウ
    [SerializeField]
    [TooltipAttribute("範囲外派遣確認ウインドウ")]
    OutOfRangeDispatchConfirmWindow m_OutOfRangeDispatchConfirmWindow;

    //GPSを強制使用するかのフラグ
    [SerializeField]
    [TooltipAttribute("GPSを強制使用フラグ")]
    bool m_ForcedUseGps = false;

    //GPS強制使用時の緯度
    [SerializeField]
    [TooltipAttribute("GPSを緯度")]
    double m_GpsLatitude = 35.6974983215332;
    //GPS強制使用時の経度
    [SerializeField]
    [TooltipAttribute("GPSを経度")]
    double m_GpsLongitude = 139.669494628906;

    void Start()
    {
        calvonor.SingletonMono<NetworkIndicator>.instance.Undisp(() =>
        {
            calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN);
        });
        m_CharaDitail.Initialize(
            calvonor.Singleton<GameDataManager>.instance.isDispatch,
            calvonor.Singleton<GameDataManager>.instance.dispDetaikMatsuID,
            ChangeScene
        );
    }

    void ChangeScene(SceneId ID)
    {
        if (ID != SceneId.HelloWalk)
        {
            GotoNextScene(ID);
        }
        else
        {
            CheckOutOfRangeDispatch();
        }


    }

    void CheckOutOfRangeDispatch()
    {
        // GPS must be running unless m_ForcedUseGps is set. With forcing on, the inspector
        // latitude and longitude replace the reading below, so a stopped GPS is not treated as an
        // error.
        if (calvonor.Singleton<GpsManager>.instance.isRunning == false && !m_ForcedUseGps)
        {
            //位置情報が取得できなかった場合はエラー
            SystemDialogError error = calvonor.SingletonMono<CommonObject>.instance.CreateSystemDialogError();
            error.SetText("GPSの情報を取得する事が\nできませんでした\n\n電波の状況が悪いか\nGPSの機能がOFFに\nなっている可能性が\nあります\n\nGPSの状況をご確認の上\n電波状況の良い場所へ\n移動してください");
            error.Open();
        }
        else
        {
            //位置情報取得
            var gpsData = calvonor.Singleton<GpsManager>.instance.GetLastData();
            double lat = gpsData.latitude;
            double lng = gpsData.longitude;

            if (m_ForcedUseGps)
            {
                lat = m_GpsLatitude;
                lng = m_GpsLongitude;
            }

            //範囲チェック
            if (calvonor.Singleton<MasterDataManager>.instance.CheckInsideHellowalkArea(lat, lng) == true)
            {
                // Inside an area, the displayed id is copied into the dispatch id before leaving.
                // GotoNextScene then resets the displayed id to -1, so this copy has to come
                // first.
                calvonor.Singleton<GameDataManager>.instance.dispatchMatsuID = calvonor.Singleton<GameDataManager>.instance.dispDetaikMatsuID;
                GotoNextScene(SceneId.HelloWalk);
            }
            else
            {
                // Outside every area, the nearest area is looked up. A null result means none was
                // found, and the user only sees an error.
                HellowalkAreaData hellowalkAreaData = calvonor.Singleton<MasterDataManager>.instance.GetNearHellowalkArea(lat, lng);
                if (hellowalkAreaData == null)
                {
                    //一応の対処をしておく
                    SystemDialogError error = calvonor.SingletonMono<CommonObject>.instance.CreateSystemDialogError();
                    error.SetText("現在の場所では使用できません");
                    error.Open();
                    return;
                }
                lat = hellowalkAreaData.clat;
                lng = hellowalkAreaData.clng;

                //範囲外確認
                var window = Instantiate<OutOfRangeDispatchConfirmWindow>(m_OutOfRangeDispatchConfirmWindow);

                // Pressing OK only registers onClosed, so the dispatch id copy and the scene
                // change happen after the window has finished closing. Nothing here runs if OK is
                // never pressed.
                window.onOk = () =>
                {
                    window.onClosed = new Action(() =>
                    {
                        calvonor.Singleton<GameDataManager>.instance.dispatchMatsuID = calvonor.Singleton<GameDataManager>.instance.dispDetaikMatsuID;
                        GotoNextScene(SceneId.HelloWalk);
                    });
                };
                window.Open();
            }
        }
    }

    private void GotoNextScene(SceneId ID)
    {
        // The list scroll position is kept only when going back to CharaList; every other
        // destination resets it to 0 before the selected id is set to -1.
        if (ID != SceneId.CharaList)
        {
            calvonor.Singleton<GameDataManager>.instance.prevCharaListScrollPosY = 0f;
        }
        calvonor.Singleton<GameDataManager>.instance.dispDetaikMatsuID = -1;
        calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () =>
        {
            calvonor.SingletonMono<soltazo.SceneManager>.instance.LoadScene(ID);
        });
    }
}
