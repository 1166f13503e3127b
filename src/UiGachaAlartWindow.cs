/*
 * A gacha confirmation dialog. Init makes OK and Cancel each run the base confirm handler and then
 * close the dialog, and shows the info text only when the flag is set. The setters fill in the
 * title, the description and a two-line consumption message built from a count, an item type and a
 * number.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Sound;

public class UiGachaAlartWindow : ConfirmWindowBase {

	#region member variables

	[SerializeField]
	[Tooltip("インフォメーションオブジェクト")]
	GameObject m_InfoTextObj;

	[Tooltip("OKボタン")]
	[SerializeField]
	private Button m_OkBtn = null;

	[Tooltip("キャンセルボタン")]
	[SerializeField]
	private Button m_CancelBtn = null;

	[Tooltip("テキスト_タイトル")]
	[SerializeField]
	private Text m_TextTitle = null;

	[Tooltip("テキスト_説明")]
	[SerializeField]
	private Text m_TextDescription = null;

	[SerializeField]
	[Tooltip("テキスト_消費アイテム数")]
	private Text m_TextConsumedItem = null;

	#endregion // member variables

	public void Init(bool isJiisikiGacha)
	{
		// Each button runs its handler first and closes after it, so the handler still sees an
		// open dialog.
		m_OkBtn.onClick.AddListener(() => {
			this.OnOk();
			this.Close();
		});

		m_CancelBtn.onClick.AddListener(() => {
			this.OnCancel();
			this.Close();
		});

        // The info text object is shown only when the flag passed to Init is true.
        m_InfoTextObj.SetActive(isJiisikiGacha);
	}

	/// <summary>
	/// タイトルテキストのセット
	/// </summary>
	public void SetTitleText(string title)
	{
		m_TextTitle.text = title;
	}

	/// <summary>
	/// 説明テキストのセット
	/// </summary>
	public void SetDescription(string description)
	{
		m_TextDescription.text = description;
	}

	/// <summary>
    /// 消費アイテム数テキストのセット
    /// </summary>
	public void SetConsumedItem(int count, string type, int subNum)
	{
		// The placeholders are filled by string.Format below: {0} takes count, {1} takes type and
		// {2} takes subNum.
		var textArr = new string[] { "ガチャを{0}回引きますか？", "{1}を{2}枚消費します" };

        string text = string.Empty;

        for (int i = 0; i < textArr.Length; i++) {
            text += textArr[i];
            // A newline goes between the lines but not after the last one, so both templates show
            // as two lines.
            if (i < textArr.Length - 1) {
                text += "\n";
            }
        }

		m_TextConsumedItem.text = string.Format(text, count, type, subNum);
    }
}
