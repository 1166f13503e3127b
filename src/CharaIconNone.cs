/*
 * Stores an icon ID for a placeholder cell and hides its ID text, and iconID hands the stored
 * value back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaIconNone : MonoBehaviour
{
	//! アイコンIDテキスト
	[SerializeField, Tooltip("アイコンIDテキスト")]
	private Text m_IconIDText;

	private int m_IconID;				//!< アイコンID(表示時は+1する)

	/// <summary>
	/// アイコンID
	/// </summary>
	public int iconID
	{
		get
		{
			return m_IconID;
		}
	}

	/// <summary>
	/// ID設定
	/// </summary>
	public void SetIconID(int IconID, int matsuID )
	{
		m_IconID = IconID;
		m_IconIDText.enabled = false ;
	}
}
