using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pages of one tutorial, an asset loaded by ResourceUtility.LoadTutorialMessageData.
/// </summary>
public class TutorialMessageData : ScriptableObject
{
	/// <summary>
	/// One page of a tutorial.
	/// </summary>
	[Serializable]
	public class PageInfo
	{
		/// <summary>メッセージ</summary>
		public string text;
		/// <summary>画像番号 (0 = none)</summary>
		public int imageNo;
		/// <summary>キャラ表示フラグ</summary>
		public bool dispChara;
	}

	/// <summary>ページ</summary>
	public List<PageInfo> m_PageInfoList = new List<PageInfo>();
}
