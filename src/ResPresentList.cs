/*
 * Present-list response that carries a list of OwnPresentData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResPresentList : ResBase
{
	public List<OwnPresentData> list;
}
