/*
 * Serializable target record that ties ids and a type to a coordinate and a life_time.
 */
using System;

[Serializable]
public class HwTargetData {

	public int id;
	public int type;
	public int matsu_id;
	public int spot_id;
	public double lat;
	public double lng;
	public int life_time;

}
