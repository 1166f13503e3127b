/*
 * Batch counterpart of ResPresentOpenPresent, with lists in place of the single values.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResPresentOpenPresents : ResBase
{
	public List<OwnItemGetData> items;
	public List<OwnDtxData> own_dtxs;
	public List<int> not_opened_ids;
	public List<OwnPresentData> own_presents;
}
