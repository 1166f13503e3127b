/*
 * Dtx-open response with mbox id, dtx, matsu and obtained items.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResOpsOpenDtx : ResBase
{
	public int own_mbox_id;
	public OwnDtxData own_dtx;
	public OwnMatsuData own_matsu;
	public List<OwnItemGetData> own_items;
}
