/*
 * Battle-finish response with the result, matsu status, favorite points and held jiisiki.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResJbattleFinish : ResBase
{
	public int result;							//自軍の勝敗
	public OwnMatsuData own_matsu;				//自軍松ステータス
	public int favorite_pt;						//大好きマツPT
	public int favorite_pt_add;					//増加した大好きマツPT
	public List<OwnItemData> own_items;			//持ってるじーしき
}
