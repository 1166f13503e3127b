/*
 * Jiisiki recycle request that lists the owned item ids involved.
 */
using System.Collections.Generic;

[System.Serializable]
public class ReqPlayerRecycleJiisiki : ReqBase
{
	public List<int> own_item_ids;
}
