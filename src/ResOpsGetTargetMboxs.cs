/*
 * Target mbox response with an integer expire_time and a list.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResOpsGetTargetMboxs : ResBase
{
	public int expire_time;
	public List<OpsTargetMboxData> target_mboxs;
}
