using System;
using System.Collections.Generic;

/// <summary>
/// The sum of the skills in effect (GameDataManager.CalcSkillEffect); rates in percent.
/// </summary>
[Serializable]
public class SkillEffectData
{
	/// <summary>派遣ID ごとの効果</summary>
	public Dictionary<int, DispatchMatsuSkillEffectData> dispatchMatsuSkillEffectTable = new Dictionary<int, DispatchMatsuSkillEffectData>();
	/// <summary>マツ出現アップ</summary>
	public int matsuAppearRiseRate;
	/// <summary>箱出現アップ</summary>
	public int mboxAppearRiseRate;
	/// <summary>箱獲得アイテム増加</summary>
	public int mboxItemNumRiseRate;
	/// <summary>第四原子距離補正</summary>
	public int ownDtxDistRiseRate;
}
