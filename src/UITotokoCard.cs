/*
 * A card subclass that plays a scripted entrance: a telop animation, then the card appearing, a
 * slam, a pause and a flip. isPlayTotokoCardAnim is true from the start of the sequence to its
 * end. Before the entrance begins, any bet the user has placed is cancelled, and the bet counts
 * are set to zero and shown again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 徳子トーク用のカード
/// </summary>
public class UITotokoCard : UICard
{
    /// <summary>
    /// カードのアニメーションID
    /// </summary>
    public enum AnimIdCard : int
    {
        Bashi    = 0,   //!< 叩きつけ
        Out        = 1, //!< フェードアウト
    };

    /// <summary>
    /// ルートのアニメーションID
    /// </summary>
    public enum AnimIdRoot : int
    {
        TelopIn    = 0,   //!< 徳子トーク出現
        CardIn        = 1, //!< カード出現
    };

    [SerializeField]
    [Tooltip("Rootのアニメーター")]
    private Animator m_RootAnimator = null;
    [SerializeField]
    [Tooltip("カードのアニメーター")]
    private Animator m_CardAnimator = null;
    [Tooltip("たたきつけエフェクトから裏返りまでの待ち時間")]
    [SerializeField]
    private float m_WaitTime = 0.8f;

	public bool isPlayTotokoCardAnim { get; set; }


	public override void Initialize()
	{
		base.Initialize();
	}
	public void PlayTotokoCardAnim()
    {
        // Rebind initializes an animator that is not yet initialized, so the triggers set in the
        // coroutine act on an initialized animator.
        if(!m_RootAnimator.isInitialized)
        {
            m_RootAnimator.Rebind();
        }

        if (!m_CardAnimator.isInitialized)
        {
            m_CardAnimator.Rebind();
        }
            
		isPlayTotokoCardAnim = true;
		StartCoroutine( CoTotokoCardAnim() );
    }
	private IEnumerator CoTotokoCardAnim()
	{
		// 対象のプレイヤーデータを取得
		var user = calvonor.SingletonMono<BattleManager>.instance.playerUser;
		if( user.isBet )
		{
			// ベットがキャンセルされる
			calvonor.SingletonMono<BattleManager>.instance.CancelBetCard();
			// ベットを戻す
			calvonor.SingletonMono<BattleManager>.instance.HideBetCard();
			// ベットポップアップ作成
			calvonor.SingletonMono<BattleUIManager>.instance.CreateBetPopupAll();

			// カードの数も戻す
			user.betGuCount   = 0;
			user.betChokiCount = 0;
			user.betPaCount   = 0;
			calvonor.SingletonMono<BattleUIManager>.instance.SetCardNum( user );
		}

		// 一旦非表示にしておく
		Hide();

		// テロップ広告を出す
		m_RootAnimator.SetTrigger("InTelop");

		//Wait One Frame
		yield return null;
		// The one-frame yield before this line lets the trigger set above take effect before the
		// wait starts checking the animator.
		yield return new WaitForAnimation( m_RootAnimator, (int)UITotokoCard.AnimIdRoot.TelopIn );

		// カードを表示する
		Disp();

		// カード広告を出す
		m_RootAnimator.SetTrigger("InCard");

		//Wait One Frame
		yield return null;
		yield return new WaitForAnimation( m_RootAnimator, 0 );

		m_CardAnimator.SetTrigger("Bashi");

		//Wait One Frame
		yield return null;
		yield return new WaitForAnimation( m_CardAnimator, (int)UITotokoCard.AnimIdCard.Bashi );
		
		// m_WaitTime defaults to 0.8 seconds. After this pause, TurnOver and the WaitWhile use
		// m_Action, which is created in base.Initialize, so Initialize must have run before
		// PlayTotokoCardAnim.
		yield return new WaitForSeconds( m_WaitTime );

		// カードを裏返す
		TurnOver();

		//Wait While Card Animation
		yield return new WaitWhile( () => m_Action.isAction );
		
		isPlayTotokoCardAnim = false;
	}
	public override void Dust()
	{
		// The fade trigger is set before the base move starts, so the card fades while it slides
		// to the discard x position.
		m_CardAnimator.SetTrigger("Out");

		base.Dust();
    }
}
