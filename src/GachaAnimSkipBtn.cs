using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ガチャスキップボタン
/// </summary>
public class GachaAnimSkipBtn : MonoBehaviour
{
	[SerializeField, Tooltip("スキップボタンアニメーション")]
	Animator					m_SkipBtnAnim;

	[SerializeField, Tooltip("スキップボタン")]
	UnityEngine.UI.Button		m_SkipBtn;

	/// <summary>
	/// ボタンタップ時のアクションを保存
	/// </summary>
	/// <param name="action"></param>
	public void SetPushAction(UnityAction action)
	{
		// Listeners accumulate, so each call adds one more action to the same tap.
		m_SkipBtn.onClick.AddListener(action);
	}

	/// <summary>
	/// アニメーショントリガー設定
	/// </summary>
	/// <param name="name"></param>
	public void SetAnimTrigger(string name)
	{
		m_SkipBtnAnim.SetTrigger(name);
	}

	/// <summary>
	/// タップ設定
	/// </summary>
	/// <param name="isActive"></param>
	public void SetInteractable(bool isActive)
	{
		// Skips the assignment when the state already matches.
		if (m_SkipBtn.interactable == isActive)
		{
			return;
		}
		m_SkipBtn.interactable = isActive;
	}
}
