/*
 * Batch form of the present-open request, taking a list of ids.
 */
using System.Collections.Generic;

[System.Serializable]
public class ReqPresentOpenPresents : ReqBase
{
	public List<int> own_present_ids;
}
