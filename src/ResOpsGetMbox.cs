/*
 * Mbox response returning the matsu, the items, the mbox and the presents.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResOpsGetMbox : ResBase
{
	public OwnMatsuData own_matsu;
	public List<OwnItemGetData> own_items;
	public OwnMboxData own_mbox;
	public List<OwnPresentData> own_presents;
}
