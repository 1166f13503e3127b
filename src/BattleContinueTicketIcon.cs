/*
 * Shows the continue ticket icon and plays its use animation. StartTicketOutAnim fires the
 * Animator's "Out" trigger, then a coroutine runs the given callback once the animation on layer 0
 * finishes. SetIconActive shows or hides the icon object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// コンティニュー用チケットアイコン
/// </summary>
public class BattleContinueTicketIcon : MonoBehaviour
{
	/// <summary>
	/// チケットのアニメーション
	/// </summary>
	[SerializeField][Tooltip("チケットのアニメーション")]
	Animator m_TicketAnim;
	/// <summary>
	/// チケットのアイコン
	/// </summary>
	[Tooltip("チケットのアイコン")]
	[SerializeField] GameObject m_TicketIcon;

	/// <summary>
	/// チケットを使用する時のアニメーションを開始する
	/// </summary>
	public void StartTicketOutAnim( UnityEngine.Events.UnityAction action )
	{
		m_TicketAnim.SetTrigger( "Out" );
		StartCoroutine( CoWaitAnim( action ) );
	}

	IEnumerator CoWaitAnim(UnityEngine.Events.UnityAction CallBack = null)
	{
		// Waits one frame so the trigger can take effect before waiting on layer 0.
		yield return null;
		yield return new WaitForAnimation( m_TicketAnim, 0 );
		if (CallBack != null) { CallBack.Invoke(); }
	}

	/// <summary>
	/// アイコン自体の表示状態を変える
	/// </summary>
	/// <param name="active"></param>
	public void SetIconActive( bool active )
	{
		m_TicketIcon.SetActive( active );
	}
}
