/*
 * Hellowalk target response with an integer expire_time and a target list.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResHellowalkGetHwTargets : ResBase
{
	public int expire_time;
	public List<HwTargetData> targets;
}
