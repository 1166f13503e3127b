/*
 * Wraps one marker added to the Online Maps 3D control. The constructor records position and type,
 * takes the next serial number as a unique id, and registers a 3D marker whose customData carries
 * that id and type. GetMarker later finds that marker again by scanning the control's 3D markers
 * for the id. SerialNo is static and shared by every instance, so ids count up across all markers
 * created.
 */
using UnityEngine;

public class SoltazoMarker
{
	/// <summary>
	/// Payload stored in each 3D marker's customData; GetMarker and Marker both cast customData to
	/// this type.
	/// </summary>
	public class CustomInfo
	{
		public int uniqueId;
		public SoltazoMarker.eType type;	//	マーカーの種類

		public CustomInfo( int _id, SoltazoMarker.eType _type )
		{
			uniqueId = _id;
			type = _type;
		}
	}

	//-------------------------------------------------------------
	//	マーカーの種類を定義.
	//-------------------------------------------------------------
	public enum eType
	{
		Haken = 0,	//	松さん.
		Target,		//	妖怪.
		Goal,		// ゴール位置
		Guide,		// 案内表示
		Range,		// 範囲
	}

	//-------------------------------------------------------------
	//> ★static
	//-------------------------------------------------------------
	public static int SerialNo = 0;

	// ★static.
	//-------------------------------------------------------------

	//-------------------------------------------------------------
	//	property.
	//-------------------------------------------------------------
	private SoltazoMarker.eType type;

	private int uniqueId;

	private OnlineMaps api;
	private OnlineMapsControlBase ctrBase;
	private OnlineMapsControlBase3D ctrBase3d;

	private double latitude;
	private double longitude;

	//----------------------------------------------
	//プロパティ.
	//----------------------------------------------
	public SoltazoMarker.eType Type
	{
		get { return this.type; }
	}
	public int UniqueId
	{
		get { return this.uniqueId; }
 	}
	public double Latitude
	{
		get { return this.latitude; }
 	}
	public double Longitude
	{
		get { return this.longitude; }
 	}
	// プロパティ.
	//---------------------------------------------

	public int hakenIdx;// 松さん.
	/// <summary>
	/// The constructor sets only one of these: targetId for Target markers and hakenIdx for every
	/// other type, leaving the other at 0.
	/// </summary>
	public int targetId;// ターゲット.

	//-------------------------------------------------------------
	//	コンストラクタ.
	//-------------------------------------------------------------
	public SoltazoMarker( double _lat, double _lng, eType _type, int _no, GameObject _prefab )
	{
		api = OnlineMaps.instance;

		latitude = _lat;
		longitude = _lng;
        type = _type;

		// マーカー作成.
		uniqueId = SerialNo = (SerialNo+1);
		// マーカー種類
		if( type == eType.Target )
		{// ターゲット.
			targetId = _no;
		}else
		{// 松さん.
			hakenIdx = _no;
		}
	
		ctrBase = api.gameObject.GetComponent<OnlineMapsControlBase>();
		if (ctrBase is OnlineMapsControlBase3D) {
			ctrBase3d = (OnlineMapsControlBase3D)ctrBase;
		}

		// 3D表示用インスタンスでマーカー登録.
		OnlineMapsMarker3D mk = ctrBase3d.AddMarker3D(_lng, _lat, _prefab);
		// ユニークIDを登録.
		mk.customData = new SoltazoMarker.CustomInfo( uniqueId, _type );

	}

	// ユニークIDでマーカー検索.
	public OnlineMapsMarker3D GetMarker()
	{
		OnlineMapsMarker3D mk = null;
		// Linear scan that returns null when no marker carries this id. The cast requires every 3D
		// marker's customData to be a CustomInfo.
		for( int idx=0; idx<ctrBase3d.markers3D.Length; idx++ )
		{
            int chk_id = ((CustomInfo)ctrBase3d.markers3D[idx].customData).uniqueId;
			if( chk_id == uniqueId )
			{
				mk = ctrBase3d.markers3D[idx];
				break;
			}
		}

		return mk;
	}

}
