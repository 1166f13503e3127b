/*
 * Base component for objects placed on the map. Subclasses override the type, target type,
 * lifecycle hooks and position-persistence hooks, and this class holds the shared timing fields
 * and the distance and billboard helpers. IsLoadPosition reads saved coordinates through
 * GetOpsTargetPositionData, and the stored position list is looked up in game data by object type.
 * Removal runs DeleteGeneratePosition first and then destroys the game object.
 */
using UnityEngine;
using System.Collections.Generic;
using calvonor;

public class MapObject : MonoBehaviour
{
    public enum Type
    {
        None,
        Matsu,
        MatsuBox,
        Spot,
    }

    /// <summary>
    /// Zero is the target type of objects that have none; the generator uses it as the lookup key
    /// for mbox and spot entries.
    /// </summary>
    public static readonly int NON_TARGET_TYPE = 0;

    protected static readonly string SORTING_LAYER_NAME = "MapObject";

    public virtual Type mapObjectType { get { return Type.None; } }
    protected int m_ObjectId;
    public int objectId { get { return m_ObjectId; } }
    public virtual int targetType { get { return NON_TARGET_TYPE; } }

    protected float m_CurrentTime;
    protected float m_SurvivalTime;
    public float survivalTime { get { return m_SurvivalTime; } }

    protected float m_RestAppearTime;
    public float restAppearTime { get { return m_RestAppearTime; } }
    
    protected bool m_IsRequestDestroy;
    public bool isRequestDestroy { get { return m_IsRequestDestroy; } }
    /// <summary>
    /// A survival time of -1 marks an object with no time limit; any other value, zero included,
    /// counts as limited.
    /// </summary>
    public bool isEnableTimeLimit { get { return m_SurvivalTime != -1; } }
    public virtual void Initialize() { }
    public virtual void UpdateEveryFrame() { }

    /// <summary>
    /// Pitch becomes the negated camera pitch, yaw becomes the camera yaw plus 180, and roll is
    /// zeroed. Nothing changes when there is no main camera.
    /// </summary>
    protected virtual void Billboard()
    {
        Camera camera = Camera.main;
        if (camera)
        {
            Vector3 euler = transform.eulerAngles;
            Vector3 angle = camera.transform.eulerAngles;
            euler.x = -angle.x;
            euler.y = 180 + camera.transform.eulerAngles.y;
            euler.z = 0;
            transform.eulerAngles = euler;
        }
    }

    protected virtual void OnDestroy()
    {

    }

    public virtual void OnGenerate()
    {
    }

    public virtual void OnRemove()
    {
        DeleteGeneratePosition();

        Destroy(gameObject);
    }

    public virtual void OnTouch()
    {
    }

    public virtual void OnLocationChanged()
    {
    }

    /// <summary>
    /// Only Matsu objects have a stored position list; every other type gets null here, and the
    /// setter ignores them.
    /// </summary>
    protected List<OpsTargetPositionData> GetOpsTargetPositionDataList()
    {
        switch( mapObjectType )
        {
        case Type.Matsu:
            {
                return GameDataManager.instance.opsPositionData.matsuPositions;
            }
        }
        return null;
    }

    protected void SetOpsTargetPositionDataList( List<OpsTargetPositionData> i_list )
    {
        switch( mapObjectType )
        {
        case Type.Matsu:
            {
                GameDataManager.instance.opsPositionData.matsuPositions = i_list;
            }
            break;
        }
    }

    protected virtual OpsTargetPositionData GetOpsTargetPositionData()
    {
        return null;
    }

    /// <summary>
    /// Returns false with both outputs at zero when the subclass supplies no saved data.
    /// </summary>
    protected bool IsLoadPosition( out float o_lat, out float o_lon )
    {
        var work = GetOpsTargetPositionData();
        if (work != null)
        {
            o_lat = work.lat;
            o_lon = work.lon;
            return true;
        }

        o_lat = 0.0f;
        o_lon = 0.0f;
        return false;
    }

    protected virtual void SetGeneratePosition()
    {

    }

    protected virtual void SaveGeneratePosition()
    {

    }

    protected virtual void DeleteGeneratePosition()
    {

    }

    /// <summary>
    /// Height is ignored: points (0,5,0) and (3,0,4) are 5 apart.
    /// </summary>
    protected float GetDistanceXZ( Vector3 i_pos )
    {
        var p1 = new Vector2( i_pos.x, i_pos.z );
        var p2 = new Vector2( transform.position.x, transform.position.z );
        return Vector2.Distance( p1, p2 );
    }

    protected float GetDistanceXYZ(Vector3 i_pos)
    {
        return Vector3.Distance(i_pos, transform.position);
    }
}
