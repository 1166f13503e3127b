/*
 * Plain record of one logged point, with its time, speed and distance values.
 */
using UnityEngine;

public class GpsLogData  {

	public double lat;
	public double lng;
	public long timeStamp;
	public double speed;
	public double dist;

}
