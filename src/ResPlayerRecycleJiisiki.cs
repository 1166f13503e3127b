/*
 * Recycle response returning the remaining owned items and gacha_tiket_num.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResPlayerRecycleJiisiki : ResBase
{
	public List<OwnItemData> own_items;
	public int gacha_tiket_num;
}
