/*
 * Serializable record that holds a coordinate, a range, a map_x/map_y cell, life points and a
 * usability flag.
 */
using System;

[Serializable]
public class JiisikiData {

	public int id;
	public int type;
	public int matsu_id;
	public double lat;
	public double lng;
	public int range;
	public int map_x;
	public int map_y;
	public int life_pt;

	public int is_usable;
}
