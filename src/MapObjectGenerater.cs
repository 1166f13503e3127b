/*
 * Creates map objects from server target data. Each Generate skips ids the map object manager
 * already holds, instantiates the matching prefab under its parent, names it from the data ids and
 * hands the data to the new component. Matsu and mbox data must also resolve to a master record,
 * and creation returns null on a duplicate or a missing record. Spots are positioned from their
 * GPS coordinates before their model and data are applied.
 */
using UnityEngine;
using System.Collections.Generic;
using calvonor;

public class MapObjectGenerater : MonoBehaviour
{
    [Tooltip("松のプレハブ")]
    [SerializeField] private GameObject m_MatsuPrefab;
    [Tooltip("松の親")]
    [SerializeField] private Transform m_MatsuParent;

    [Tooltip("松ボックスのプレハブ")]
    [SerializeField] private GameObject m_MatsuBoxPrefab;
    [Tooltip("松ボックスの親")]
    [SerializeField] private Transform m_MatsuBoxParent;
    [Tooltip("松ボックスのマテリアル")]
    [SerializeField] private List<Material> m_MatsuBoxMaterials;
    [Tooltip("松ボックス用パーティクルのマテリアル")]
    [SerializeField] private List<Material> m_MatsuBoxPtcMaterials;

    [Tooltip("スポットのプレハブ")]
    [SerializeField] private GameObject m_SpotPrefab;
    [Tooltip("スポットの親")]
    [SerializeField] private Transform m_SpotParent;
    [Tooltip("スポットモデルのプレハブ")]
    [SerializeField] private List<GameObject> m_SpotModels;
    public MatsuObject Generate(OpsTargetMatsuData i_data)
    {
        // Matsu entries are keyed by id and their own type, so the same id with a different type
        // is still created.
        if( MapObjectManager.instance.Contains( MapObject.Type.Matsu, i_data.id, i_data.type ) )
        {
            Debug.Log("contains matsu! id" + i_data.id + "\n" );
            return null;
        }

        // データ取得
        var data = MasterDataManager.instance.GetMatsuData(i_data.matsu_id);

        if (data == null)
        {
            Debug.Log("not found matsuData! id:" + i_data.matsu_id);
            return null;
        }

        var go = GameObject.Instantiate(m_MatsuPrefab);
        go.transform.parent = m_MatsuParent;
        // Example: id 12, matsu_id 3 and type 1 give the name 12_3_1.
        go.name = i_data.id + "_" + i_data.matsu_id + "_" + i_data.type;

        MatsuObject mo = go.GetComponent<MatsuObject>();
        mo.OnGenerate( data, i_data );

        // The flags are read from the component after OnGenerate, so this check has to follow that
        // call; in every other case no position is set here.
        if( mo.isHighwRarity || !mo.isGenerateOps )
        {
            // 高レアリティか生成OPSでない場合はGPS座標を直接設定
            Vector3 v = GPSEncoder.GPSToUCS( (float)i_data.lat, (float)i_data.lng );
            go.transform.position = v;
        }

        return mo;
    }

    public MatsuBoxObject Generate(OpsTargetMboxData i_data)
    {
        if( MapObjectManager.instance.Contains( MapObject.Type.MatsuBox, i_data.id, MapObject.NON_TARGET_TYPE ) )
        {
            Debug.Log("contains mbox! id" + i_data.id + "\n" );
            return null;
        }

        // データ取得
        var data = MasterDataManager.instance.GetMboxData(i_data.mbox_id);

        if (data == null)
        {
            Debug.Log("not found mboxData! id:" + i_data.mbox_id);
            return null;
        }

        var go = GameObject.Instantiate(m_MatsuBoxPrefab);
        go.transform.parent = m_MatsuBoxParent;
        go.name = i_data.id + "_" + i_data.mbox_id;

        MatsuBoxObject mbo = go.GetComponent<MatsuBoxObject>();
        mbo.OnGenerate( data, i_data );
        // Master type 1 selects element 0 of both material lists, so each list needs one entry per
        // type, in type order.
        mbo.SetMaterial( m_MatsuBoxMaterials[ data.type-1 ] );
        mbo.SetMaterialPtc( m_MatsuBoxPtcMaterials[ data.type-1 ] );

        return mbo;
    }

    public SpotObject Generate(OpsTargetSpotData i_data)
    {
        if( MapObjectManager.instance.Contains( MapObject.Type.Spot, i_data.id, MapObject.NON_TARGET_TYPE ) )
        {
            Debug.Log("contains spot! id" + i_data.id + "\n" );
            return null;
        }

        var go = GameObject.Instantiate(m_SpotPrefab);
        go.transform.parent = m_SpotParent;
        go.name = i_data.id + "_" + i_data.kind_cd;

        // Spot coordinates are cast to float before being converted to world space.
        Vector3 v = GPSEncoder.GPSToUCS( (float)i_data.lat, (float)i_data.lng );
        go.transform.position = v;

        SpotObject so = go.GetComponent<SpotObject>();
        so.SetModel( i_data.kind_cd, m_SpotModels );
        so.OnGenerate( i_data );

        return so;
    }
}
