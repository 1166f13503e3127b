/*
 * Target spot response that carries a list of OpsTargetSpotData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResOpsGetTargetSpots : ResBase
{
	public List<OpsTargetSpotData> spots;
}
