/*
 * A map spot shown with one of three model prefabs. On every location update it checks the
 * player's ground distance and requests its own removal beyond 600 units. When tapped, it opens an
 * info dialog with a sound if it has a name or text. OnGenerate(OpsTargetSpotData) stores the data
 * and runs a first distance check. SetModel, which is independent of OnGenerate, adds the visible
 * model as a child.
 */
using UnityEngine;
using calvonor;
using soltazo;
using System.Collections.Generic;

public class SpotObject : MapObject {

    public static readonly float TO_PLAYER_LOSS_RANGE = 600.0f;

    /// <summary>
    /// Stays null until SetModel is given a known model type.
    /// </summary>
    private GameObject m_DispObject;

    // スポットデータ
    private OpsTargetSpotData m_SpotData;
    // プレイヤーとの距離（Debug 用）
    public float m_DistanceToPlayer;

    // オブジェクト種別
    public override Type mapObjectType {
        get { return MapObject.Type.Spot; }
    }
    // 初期化.
    public override void Initialize() {
        // マップのソーティングレイヤ名に合わせる
        foreach (var r in GetComponentsInChildren<Renderer>()) {
            r.sortingLayerName = MapObject.SORTING_LAYER_NAME;
        }

        base.Initialize();
    }

    // 更新処理.
    public override void UpdateEveryFrame() {
        m_DistanceToPlayer = GetDistanceXZ( SingletonMono<OpsManager>.instance.playerPosition );
    }

    // 生成時.
    public override void OnGenerate() {
    }

    // 生成時.
    public void OnGenerate( OpsTargetSpotData i_data ) {

        Initialize();

        m_SpotData = i_data;
        m_ObjectId = i_data.id;

        // Runs the distance check at once, so a spot that is already too far away is flagged for
        // removal immediately.
        OnLocationChanged();

        base.OnGenerate();
    }

    // 削除時.
    public override void OnRemove() {
        base.OnRemove();
    }

    // タッチされた時.
    public override void OnTouch() {

        // The dialog opens when either the name or the text is non-empty; with both empty, a tap
        // only reaches the base class.
        if( !string.IsNullOrEmpty( m_SpotData.name ) || !string.IsNullOrEmpty( m_SpotData.text ) ) {
            UIStoreInfoWindow dialog = SingletonMono<CommonObject>.instance.CreateStoreInfoDialog();
            dialog.openSeId = string.Empty;
            dialog.SetName( m_SpotData.name );
            dialog.SetDescription( m_SpotData.text );
            dialog.Initialize();
            dialog.Open();

            PlayTapSe();
        }

        base.OnTouch();
    }

    // 位置情報更新時.
    public override void OnLocationChanged() {
        Vector3 playerPos = SingletonMono<OpsManager>.instance.playerPosition;
        // プレイヤーからの距離取得
        float distance = GetDistanceXZ( playerPos );

        if ( IsLoss( distance ) ) {
            m_IsRequestDestroy = true;
        }

        base.OnLocationChanged();
    }

    // 見えなくなったかどうか.
    private bool IsLoss( float i_distanceToPlayer ) {
        // 600m以内はロストしない
        if ( i_distanceToPlayer <= TO_PLAYER_LOSS_RANGE ) return false;
        // A distance of exactly 600 keeps the spot, while 600.1 requests removal.
        return true;
    }

    // モデルを設定する.
    public void SetModel( int i_modelType, List<GameObject> i_modelsOrigin ) {
        
        GameObject origin = null;
        // The list order differs from the enum order: red balloon is element 0, blue 1 and lantern
        // 2, so the list needs at least three entries. Unknown types return without a model.
        switch ( (ModelType)i_modelType ) {
        case ModelType.Lantern: origin = i_modelsOrigin[2]; break;
        case ModelType.RedBalloon: origin = i_modelsOrigin[0]; break;
        case ModelType.BlueBalloon: origin = i_modelsOrigin[1]; break;
        default: return;
        }

        // SetParent with false keeps the prefab's local position, rotation and scale relative to
        // this object.
        m_DispObject = Object.Instantiate<GameObject>( origin );
        m_DispObject.transform.SetParent( transform, false );
    }
    // タップ時のSE
    private void PlayTapSe() {

        // The sound is chosen from kind_cd, not from the type given to SetModel; other values play
        // nothing.
        ModelType modelType = (ModelType)m_SpotData.kind_cd;
        switch ( modelType ) {
        case ModelType.Lantern: SingletonMono<AudioManager>.instance.PlaySe( SeId.OPS_TAP_SPOT_LANTERN, false ); break;
        case ModelType.RedBalloon:
        case ModelType.BlueBalloon: SingletonMono<AudioManager>.instance.PlaySe( SeId.OPS_TAP_SPOT_ADBALLOON, false ); break;
        }
    }

    /// <summary>
    /// These values are compared both with kind_cd and with SetModel's model type.
    /// </summary>
    public enum ModelType {
        Lantern = 10,
        RedBalloon = 20, 
        BlueBalloon = 30,
    }
}
