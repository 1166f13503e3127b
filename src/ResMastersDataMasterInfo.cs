/*
 * Master info response that lists a master_name and an update_time string for each master.
 */
using System.Collections.Generic;

[System.Serializable]
public class MasterDataInfo
{
	public string master_name;
	public string update_time;
}

[System.Serializable]
public class ResMasterDataMasterInfo : ResBase
{
	public List<MasterDataInfo> data;
}
