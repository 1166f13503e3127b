using System;

/// <summary>
/// mst_matsu_phrase: one line a matsu says from a rank on.
/// </summary>
[Serializable]
public class MatsuPhraseData
{
	/// <summary>マツID</summary>
	public int matsu_id;
	/// <summary>ランク</summary>
	public int rank;
	/// <summary>セリフ</summary>
	public string phrase;
}
