/*
 * Serializable area spanned between a start point and an end point.
 */
using System;

[Serializable]
public class HellowalkAreaData {

	public int id;
	public double slat;
	public double slng;
	public double elat;
	public double elng;

	/// <summary>
	/// This is the midpoint of the two latitudes, so slat 10 and elat 20 give 15.
	/// </summary>
	public double clat{
		 get{ return slat + (elat - slat) / 2; }
	}
	public double clng{
		 get{ return slng + (elng - slng) / 2; }
	}
}
