/*
 * GPS update response returning dist and the current dispatch matsus.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResGpsinfoUpdate : ResBase
{
	public int dist;
	public List<DispatchMatsuData> dispatch_matsus;
}
