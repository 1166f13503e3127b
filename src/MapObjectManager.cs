/*
 * Keeps the live matsu, matsu box and spot objects in three lists, creating them through
 * m_Generater and removing them when they ask to be destroyed or drop out of a new target list.
 * ReqGetTargets and RegistGetTargetsCoroutine pass the request work to m_Requester, and each
 * ReqGenerateOrRemove overload reconciles one list against the target data it is given. Every
 * update and reconcile pass collects objects into the shared scratch list m_RemoveList and removes
 * them only after its loop ends, so no list is changed while it is being enumerated. It also picks
 * the map object from raycast hits, checks for water under a position and plays each sound effect
 * at most once per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using calvonor;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary> マップ上のオブジェクト管理 </summary>
public class MapObjectManager : SingletonMono<MapObjectManager>
{
    [Tooltip("マップオブジェクト発生")]
    [SerializeField] private MapObjectGenerater m_Generater;
    [Tooltip("マップオブジェクトリクエスト(通信)")]
    [SerializeField] MapObjectRequester m_Requester;
    /// <summary>
    /// Added to appear_time of matsu targets flagged is_new during the first API request; 0 adds no
    /// delay.
    /// </summary>
    [Tooltip("初回リクエストで発生したときのラグ(新規発生のみ適応)")]
    [SerializeField] int m_FirstGenerateLagTime = 0;

    /// <summary>
    /// A non-null handle means that check coroutine has already been started, which
    /// RegistGetTargetsCoroutine uses to avoid starting it twice.
    /// </summary>
    Coroutine m_CoReqGetTargetMatsu = null;
    Coroutine m_CoReqGetTargetMatsuBox = null;
    Coroutine m_CoReqGetTargetSpots = null;

    public float cameraDistanceDisp = 70.0f;
    public float cameraDistanceHide = 60.0f;

    /// <summary>
    /// Lists hold the base MapObject type; mapObjectType decides which list an object belongs to,
    /// and the typed properties below cast back.
    /// </summary>
    List<MapObject> m_MatsuList = new List<MapObject>();
    List<MapObject> m_MatsuBoxList = new List<MapObject>();
    List<MapObject> m_SpotList = new List<MapObject>();
    /// <summary>
    /// Scratch list shared by the update and reconcile passes; each pass expects it empty on entry
    /// and clears it before returning.
    /// </summary>
    List<MapObject> m_RemoveList = new List<MapObject>();
    /// <summary>
    /// Sound effect ids already played this frame; emptied one frame after the first entry is
    /// added.
    /// </summary>
    List<string> m_PlaySeList = new List<string>();

    static MatsuObject CnvToMatsuObject(MapObject i_mapObject)
    {
        return (MatsuObject)i_mapObject;
    }
    static MatsuBoxObject CnvToMatsuBoxObject(MapObject i_mapObject)
    {
        return (MatsuBoxObject)i_mapObject;
    }
    static SpotObject CnvToSpotObject(MapObject i_mapObject)
    {
        return (SpotObject)i_mapObject;
    }

    /// <summary>
    /// Each access builds a new list by casting every element, so changes to the returned list do
    /// not affect the manager, and an element of the wrong subtype throws InvalidCastException.
    /// </summary>
    public List<MatsuObject> matsuList { get { return m_MatsuList.ConvertAll<MatsuObject>(CnvToMatsuObject); } }
    public List<MatsuBoxObject> matsuBoxList { get { return m_MatsuBoxList.ConvertAll<MatsuBoxObject>(CnvToMatsuBoxObject); } }
    public List<SpotObject> spotList { get { return m_SpotList.ConvertAll<SpotObject>(CnvToSpotObject); } }
    /// <summary>
    /// Sorts nearest to the main camera first by squared distance, which avoids a square root and
    /// keeps the same order; with da 4 and db 9 it returns -1, so a comes first.
    /// </summary>
    static int CmpByDistance(MapObject a, MapObject b)
    {
        Vector3 origin = Camera.main.transform.position;
        float da = (a.transform.position - origin).sqrMagnitude;
        float db = (b.transform.position - origin).sqrMagnitude;
        if(da < db) { return -1; }
        if(da > db) { return 1; }
        // Equal distances fall back to instance ID, higher first, so ties still get a consistent
        // order.
        int aid = a.transform.GetInstanceID();
        int bid = b.transform.GetInstanceID();
        if(aid > bid) { return -1; }
        if(aid < bid) { return 1; }

        return 0;
    }

    protected override void InitializeSingleton()
    {
        
    }

    /// <summary>
    /// Loads the requester's stored request times; SaveOpsRequestTimeData is the matching write.
    /// </summary>
    public void Initialize()
    {
        m_Requester.LoadOpsRequestTimeData();
    }

    /// <summary>座標が水面上でないかどうか </summary>
    public bool IsEnablePosition(Vector3 i_pos)
    {
        // The input y is ignored: the ray starts at y 1 and, with length 1, only hits surfaces
        // between y 1 and y 0, so (5, 30, 2) is tested from (5, 1, 2).
        Ray ray = new Ray(new Vector3(i_pos.x, 1.0f, i_pos.z), -transform.up);

        RaycastHit rayHit = new RaycastHit();
        if (Physics.Raycast(ray, out rayHit, 1.0f))
        {
            Renderer renderer = rayHit.collider.GetComponent<Renderer>();
            // Water is detected by a substring of the hit renderer's material name; a hit with no
            // Renderer counts as land.
            if (renderer && renderer.material.name.Contains("Map_Water"))
            {
                return false;
            }
        }

        // A miss also counts as an enabled position.
        return true;
    }

    public int GetCount(MapObject.Type i_type)
    {
        switch (i_type)
        {
            case MapObject.Type.Matsu: return this.m_MatsuList.Count;
            case MapObject.Type.MatsuBox: return this.m_MatsuBoxList.Count;
            case MapObject.Type.Spot: return this.m_SpotList.Count;
        }

        // Types without a list give 0.
        return 0;
    }

    public void PlaySe(string i_seId)
    {
        if (m_PlaySeList.Contains(i_seId) == false)
        {
            AudioManager.instance.PlaySe(i_seId, false);

            // Checking for an empty list before Add means only the first new id of a frame starts
            // the clearing coroutine.
            if (m_PlaySeList.Count == 0)
            {
                StartCoroutine(CoClearPlaySeList());
            }

            m_PlaySeList.Add(i_seId);
        }
    }

    public IEnumerator CoClearPlaySeList()
    {
        // Waiting one frame lets every caller in the current frame see the same list, so three
        // objects playing the same id in one frame produce one sound.
        yield return null;
        m_PlaySeList.Clear();
    }

    /// <summary>
    /// 呼び出し時に対象をリクエスト
    /// 対象の生成、フラグコントロールに成功するとリクエストを解除＆次リクエスト日時を格納する
    /// 失敗時は自分で解除するまでずっとリクエスト状態
    /// </summary>
    public void ReqGetTargets(MapObjectRequester.ReqReason i_matsuReason, MapObjectRequester.ReqReason i_matsuBoxReason)
    {
        this.m_Requester.ReqGetTargetMatsu(i_matsuReason);
        this.m_Requester.ReqGetTargetMatsuBox(i_matsuBoxReason);
        // Spots take no request reason, unlike matsu and matsu boxes.
        this.m_Requester.ReqGetTargetSpots();
    }
    /// <summary>
    /// リクエストが通るまでチェックを続けるコルーチンを開始する
    /// </summary>
    public void RegistGetTargetsCoroutine()
    {
        if (m_CoReqGetTargetMatsu == null)
        {
            // Started on m_Requester, so each coroutine belongs to the requester and is tied to
            // that component's lifetime rather than this one's.
            m_CoReqGetTargetMatsu = m_Requester.StartCoroutine(this.m_Requester.CoReqCheckGetTargetMatsu());
        }
        if (m_CoReqGetTargetMatsuBox == null)
        {
            m_CoReqGetTargetMatsuBox = m_Requester.StartCoroutine(this.m_Requester.CoReqCheckGetTargetMatsuBox());
        }
        if (m_CoReqGetTargetSpots == null)
        {
            m_CoReqGetTargetSpots = m_Requester.StartCoroutine(this.m_Requester.CoReqCheckGetTargetSpots());
        }
    }
    /// <summary>
    /// リクエスト時刻セーブ
    /// 主にゲームオーバーなどの移動しないでシーンを遷移するときに呼び出す
    /// </summary>
    public void SaveOpsRequestTimeData()
    {
        this.m_Requester.SaveOpsRequestTimeData();
    }

    public MapObject GetMapObjectFromRaycastHit(RaycastHit[] i_hits)
    {
        //距離順にソート
        System.Array.Sort(i_hits, delegate (RaycastHit a, RaycastHit b)
        {
            if (a.distance < b.distance) return -1;
            if (a.distance > b.distance) return 1;
            return 0;
        }
        );

        List<MapObject> v_listHit = new List<MapObject>();
        foreach (RaycastHit rayhit in i_hits)
        {
            // GetComponentInParent maps a child collider to its owning MapObject, so one object
            // can be added more than once.
            MapObject mapObject = rayhit.collider.gameObject.GetComponentInParent<MapObject>();
            if (mapObject)
            {
                v_listHit.Add(mapObject);
            }
        }

        if (v_listHit.Count == 0)
        {
            return null;
        }

        // The second sort replaces the hit-distance order: the result is the object whose
        // transform is nearest the camera, not the nearest hit point.
        v_listHit.Sort(CmpByDistance);
        return v_listHit[0];
     }

    public string GetDebugText()
    {
        string v_strAll = string.Empty;
        string v_strTmp1 = string.Empty;
        string v_strTmp2 = string.Empty;
        string v_strTmp3 = string.Empty;
        string v_strTmp4 = string.Empty;
        int inCapCount = 0;
        foreach (MatsuObject matsu in matsuList)
        {
            // Only matsu not yet generated contribute their debugText; every matsu is checked for
            // capture range.
            if (matsu.isGenerate == false)
            {
                v_strTmp4 += "\n" + matsu.debugText;
            }
            if (matsu.isWithinCaptureRange) { inCapCount++; }
        }
        v_strTmp1 = string.Format("---Matsu Count:{0} inCaptureRange:{1} posCount{2}",GetCount(MapObject.Type.Matsu), inCapCount, GameDataManager.instance.opsPositionData.matsuPositions.Count);

        v_strAll += v_strTmp1 + v_strTmp2 + v_strTmp3 + v_strTmp4;

        // Reset so the box section lists only boxes.
        v_strTmp4 = string.Empty;
        foreach (MatsuBoxObject matsuBox in matsuBoxList)
        {
            if (matsuBox.isGenerate == false)
            { v_strTmp4 += "\n" + matsuBox.debugText; }
        }
        v_strTmp1 = string.Format("\n---Mbox Count:{0}", GetCount(MapObject.Type.MatsuBox));

        v_strAll += v_strTmp1 + v_strTmp2 + v_strTmp3 + v_strTmp4;
        
        return v_strAll;
    }

    public void UpdateEveryFrame()
    {
        // Spots get no per-frame update.
        this.UpdateEveryFarame(this.m_MatsuList);
        this.UpdateEveryFarame(this.m_MatsuBoxList);
    }

    private void UpdateEveryFarame(List<MapObject> i_list)
    {
        foreach( MapObject mapObject in i_list )
        {
            // Destroy requests are collected and removed after the loop, since Remove changes the
            // list being enumerated.
            mapObject.UpdateEveryFrame();

            if( mapObject.isRequestDestroy )
            {
                this.m_RemoveList.Add( mapObject );
            }
        }

        if (this.m_RemoveList.Count > 0)
        {
            this.Remove(this.m_RemoveList.ToArray());
            this.m_RemoveList.Clear();
        }
    }

    public void UpdateLocationChanged()
    {
        this.UpdateLocationChanged( this.m_MatsuList );
        this.UpdateLocationChanged( this.m_MatsuBoxList );
        this.UpdateLocationChanged( this.m_SpotList );

        // The requester is notified after every list has been updated and pruned.
        this.m_Requester.UpdateLocationChanged();
    }

    private void UpdateLocationChanged(List<MapObject> i_list)
    {
        foreach (MapObject mapObject in i_list)
        {
            mapObject.OnLocationChanged();

            if (mapObject.isRequestDestroy)
            {
                this.m_RemoveList.Add(mapObject);
            }
        }

        if (this.m_RemoveList.Count > 0)
        {
            this.Remove(this.m_RemoveList.ToArray());
            this.m_RemoveList.Clear();
        }
    }

    /// <summary> 松  </summary>
    public bool Generate(OpsTargetMatsuData i_data)
    {
        // The generator signals failure with a null result, and only non-null objects are added.
        MatsuObject v_genMapObject = this.m_Generater.Generate(i_data);
        if (v_genMapObject)
        {
            this.m_MatsuList.Add(v_genMapObject);
        }

        return v_genMapObject ? true : false;
    }

    /// <summary> 松箱 </summary>
    public bool Generate(OpsTargetMboxData i_data)
    {
        MatsuBoxObject v_genMapObject = this.m_Generater.Generate(i_data);
        if (v_genMapObject)
        {
            this.m_MatsuBoxList.Add(v_genMapObject);
        }

        return v_genMapObject ? true : false;
    }
    /// <summary> 依頼所 </summary>
    public void Generate(OpsTargetSpotData i_data)
    {
        // Unlike the other overloads, failure is not reported.
        SpotObject v_genMapObject = this.m_Generater.Generate(i_data);
        if (v_genMapObject)
        {
            this.m_SpotList.Add(v_genMapObject);
        }
    }

    /// <summary>
    /// マップオブジェクトの検索
    /// </summary>
    /// <param name="i_type">マップオブジェクトの種類</param>
    /// <param name="i_match">検索対象を論理式で指定する</param>
    /// <returns>検索できなければnull</returns>
    public MapObject Find(MapObject.Type i_type, System.Predicate<MapObject> i_match)
    {
        switch (i_type)
        {
            // List.Find returns the first match, or null when none matches.
            case MapObject.Type.Matsu: return this.m_MatsuList.Find(i_match);
            case MapObject.Type.MatsuBox: return this.m_MatsuBoxList.Find(i_match);
            case MapObject.Type.Spot: return this.m_SpotList.Find(i_match);
        }

        return null;
    }

    public MapObject Find(MapObject.Type i_type, int i_objectId, int i_targetType)
    {
        // An object is identified by the pair of objectId and targetType.
        return this.Find(i_type, m => m.objectId == i_objectId && m.targetType == i_targetType);
    }

    public bool Contains(MapObject.Type i_type, System.Predicate<MapObject> i_match)
    {
        return this.Find(i_type, i_match) != null;
    }

    public bool Contains(MapObject.Type i_type, int i_objectId, int i_targetType)
    {
        return this.Find(i_type, i_objectId, i_targetType) != null;
    }
    
    public void Remove(MapObject i_mapObject)
    {
        // The == comparison is Unity's, so a destroyed object is treated as null as well.
        if (i_mapObject == null)
        {
            return;
        }

        // OnRemove runs only when an object with the same id pair is in the list of its type, so
        // removing the same object twice calls OnRemove once.
        if (this.Contains(i_mapObject.mapObjectType, i_mapObject.objectId, i_mapObject.targetType))
        {
            switch (i_mapObject.mapObjectType)
            {
                case MapObject.Type.Matsu: this.m_MatsuList.Remove(i_mapObject); break;
                case MapObject.Type.MatsuBox: this.m_MatsuBoxList.Remove(i_mapObject); break;
                case MapObject.Type.Spot: this.m_SpotList.Remove(i_mapObject); break;
            }

            i_mapObject.OnRemove();
        }
    }

    public void Remove(MapObject.Type i_type, int i_objectId, int i_targetType)
    {
        this.Remove(this.Find(i_type, i_objectId, i_targetType));
    }

    public void Remove(MapObject[] i_mapObjects)
    {
        // Takes an array so callers can pass a copy of m_RemoveList and clear the original
        // afterwards.
        for (int i = 0, max = i_mapObjects.Length; i < max; i++)
        {
            this.Remove(i_mapObjects[i]);
        }
    }

    /// <summary> 松 生成orリクエスト消滅　リクエストの対象を該当する存在しなければ生成する。返り値はFirst用なので見なくてOK </summary>
    public bool ReqGenerateOrRemove(List<OpsTargetMatsuData> i_targets)
    {
        bool bResut = false;
        // Every existing matsu starts marked for removal; each one matched by a target is kept and
        // updated. With A and B existing and targets B and C, B is updated, C is generated and A
        // is removed.
        m_RemoveList.AddRange(m_MatsuList);
        foreach (var target in i_targets)
        {
            MatsuObject mapObject = (MatsuObject)this.Find(MapObject.Type.Matsu, target.id, target.type);
            if (mapObject)
            {
                mapObject.OnRequestGetTargetsSameObjectId(target);
                this.m_RemoveList.Remove(mapObject);
            }
            else
            {
                //初回時はいきなり出すインパクトが強いので遅延「追加」 is_newが1(true)でないと初回ではない(生成済み状態なので)
                if (calvonor.SingletonMono<OpsManager>.instance.isFirstRequestApi == true && target.is_new) { target.appear_time = target.appear_time + m_FirstGenerateLagTime; };

                // The result is true when at least one target flagged is_new was generated
                // successfully.
                if (Generate(target) && target.is_new)
                {
                    bResut = true;
                }
            }
        }

        if (this.m_RemoveList.Count > 0)
        {
            this.Remove(this.m_RemoveList.ToArray());
            this.m_RemoveList.Clear();
        }

        return bResut;
    }

    /// <summary> 松箱 生成orリクエスト消滅　リクエストの対象を該当する存在しなければ生成する。返り値はFirst用なので見なくてOK </summary>
    public bool ReqGenerateOrRemove(List<OpsTargetMboxData> i_targets)
    {
        bool bResut = false;
        m_RemoveList.AddRange(m_MatsuBoxList);
        foreach (var target in i_targets)
        {
            // Boxes are looked up with NON_TARGET_TYPE, so an existing box matches only when its
            // targetType equals that constant.
            MatsuBoxObject mapObject = (MatsuBoxObject)this.Find(MapObject.Type.MatsuBox, target.id, MapObject.NON_TARGET_TYPE);
            if (mapObject)
            {
                mapObject.OnRequestGetTargetsSameObjectId(target);
                this.m_RemoveList.Remove(mapObject);
            }
            else if (Generate(target) && target.is_new)
            {
                bResut = true;
            }
        }

        if (this.m_RemoveList.Count > 0)
        {
            this.Remove(this.m_RemoveList.ToArray());
            this.m_RemoveList.Clear();
        }

        return bResut;
    }

    /// <summary> 依頼所 生成orリクエスト消滅　リクエストの対象を該当する存在しなければ生成する</summary>
    public void ReqGenerateOrRemove(List<OpsTargetSpotData> i_targets)
    {
        // Unlike matsu and boxes, a spot that is still listed is kept without being refreshed from
        // the target data.
        this.m_RemoveList.AddRange(m_SpotList);
        foreach (var target in i_targets)
        {
            SpotObject mapObject = (SpotObject)this.Find(MapObject.Type.Spot, target.id, MapObject.NON_TARGET_TYPE);
            if (mapObject)
            {
                this.m_RemoveList.Remove(mapObject);
            }
            else
            {
                Generate(target);
            }
        }

        if (this.m_RemoveList.Count > 0)
        {
            // Spots left in the list were absent from the targets and are removed together after
            // the loop.
            this.Remove(this.m_RemoveList.ToArray());
            this.m_RemoveList.Clear();
        }
    }
}
