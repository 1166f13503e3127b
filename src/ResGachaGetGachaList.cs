/*
 * Gacha-list response that carries a list of GachaData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResGachaGetGachaList : ResBase
{
	public List<GachaData> list;
}
