using System;

/// <summary>
/// gacha/get_gacha_list: one gacha.
/// </summary>
[Serializable]
public class GachaData
{
	/// <summary>ガチャID</summary>
	public int id;
	/// <summary>名前</summary>
	public string name;
	/// <summary>説明</summary>
	public string explanation;
	/// <summary>並び順</summary>
	public int order;
	/// <summary>抽選ID (not 0 = jiisiki gacha)</summary>
	public int lot_id;
	/// <summary>単発のコイン</summary>
	public int price_one;
	/// <summary>10連のコイン</summary>
	public int price_ten;
	/// <summary>単発のチケット</summary>
	public int ticket_one;
	/// <summary>10連のチケット</summary>
	public int ticket_ten;
}
