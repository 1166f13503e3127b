/*
 * Controls one card in the battle UI: its face sprite, its bet count and bet effect, and how it
 * reacts to pointer input. Initialize must run first, because it caches the resting transform,
 * fetches the shared card options and adds the BattleCardAction that performs every move, flip and
 * delayed callback here. A press on a left or right hand card shrinks it and a drag moves it. On
 * release a raycast looks for the battle area and either plays the card into the battle slot or
 * sends it back. Bet calls raise m_BetNum, and m_IsDispBet together with the option thresholds
 * decides whether the bet card, the bet effect or the rate is shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// バトルカード
/// </summary>
public class BattleCard : UICard {
    /// <summary>
    /// アニメーション
    /// </summary>
    public enum AnimIdCard {
        Bashi,      // 場にカードを置くアニメ
        Out         // デッキを捨てるアニメ
    }

    /// <summary>
    /// アニメーション
    /// </summary>
    public enum AnimIdBet {
        Loop,       // ループ
        Bet,        // ベットアニメ
        In,         // ベットエフェクト出現
        Out         // ベットエフェクト消滅
    }

    /// <summary>
    /// カードの位置
    /// </summary>
    [Tooltip("カードの位置")]
    [SerializeField]
    private BattleCardManager.CardPos m_CardPos;

    /// <summary>
    /// このカードを所持しているプレイヤー
    /// </summary>
    [Tooltip("所持しているプレイヤー")]
    [SerializeField]
    private BattlePlayer.PlayerType m_PlayerType;

    /// <summary>
    /// ベットエフェクト
    /// </summary>
    [SerializeField]
    [Tooltip("ベットエフェクト")]
    private GameObject m_BetEffect;

    /// <summary>
    /// カードの種類
    /// </summary>
    private BattleCardManager.CardType m_CardType; 

    /// <summary>
    /// カードの点数
    /// </summary>
    private int m_CardPoint;

    /// <summary>
    /// ベットされている数
    /// </summary>
    private int m_BetNum;

    /// <summary>
    /// 初期化を行ったか
    /// </summary>
    private bool m_IsFirst = true;

    /// <summary>
    /// カードが使用されているか
    /// </summary>
    private bool m_IsUse;

    /// <summary>
    /// ベットを表示しているか
    /// </summary>
    private bool m_IsDispBet;

    /// <summary>
    /// プレスされているか
    /// </summary>
    private bool m_IsPress;

    /// <summary>
    /// 裏面固定か
    /// </summary>
    private bool m_IsLockBackSide;

    /// <summary>
    /// イベントトリガー
    /// </summary>
    private EventTrigger m_Trigger;

    /// <summary>
    /// アニメーション管理（カード）
    /// </summary>
    private AnimTriggerController m_AnimCntlCard;

    /// <summary>
    /// アニメーション管理（ベット数）
    /// </summary>
    private AnimTriggerController m_AnimCntlBet;

    /// <summary>
    /// カードの位置
    /// </summary>
    public BattleCardManager.CardPos cardPos {
        get { return m_CardPos; }
    }

    /// <summary>
    /// カードを持っているプレイヤータイプ
    /// </summary>
    public BattlePlayer.PlayerType playerType
    {
        get { return m_PlayerType; }
    }

    /// <summary>
    /// カードの種類
    /// </summary>
    public BattleCardManager.CardType cardType {
        get { return m_CardType; }
        set {
            // The card is redrawn only when the type really changes, and it keeps whichever side
            // is currently shown.
            if (m_CardType != value) {
                m_CardType = value;
                ChangeSprite(m_IsFrontSide);
            }
        }
    }

    /// <summary>
    /// カードの点数
    /// </summary>
    public int cardPoint
    {
        get { return m_CardPoint; }
        set{ m_CardPoint = value; }
    }

    /// <summary>
    /// ベットされている数
    /// </summary>
    public int betNum {
        get { return m_BetNum; }
    }

    /// <summary>
    /// ベット倍率
    /// </summary>
    public float betRate {
        // Looks up the multiplier for the current bet count in the shared options, so the value
        // changes with every Bet call.
        get { return m_Options.GetBetRate(m_BetNum); }
    }

    /// <summary>
    /// 表が表示されているか
    /// </summary>
    public override bool isFrontSide {
        get { return m_IsFrontSide; }
        // Assigns no field itself. It only calls ChangeSprite when the requested side differs, and
        // a back-side lock can still turn a request for the front into the back face.
        set {
            if (m_IsFrontSide != value) {
                ChangeSprite(value);
            }
        }
    }

    /// <summary>
    /// 裏面固定か
    /// </summary>
    public virtual bool isLockBackSide {
        get { return m_IsLockBackSide; }
        set {
            // Locking shows the back at once. Unlocking leaves the back showing until the next
            // ChangeSprite call, such as a flip or Use.
            m_IsLockBackSide = value;

            if (value) {
                ChangeSprite(false);
            }
        }
    }

    /// <summary>
    /// カードが使用されているか
    /// </summary>
    public bool isUse {
        get { return m_IsUse; }
    }

    /// <summary>
    /// プレスされているか
    /// </summary>
    public override bool isPress {
        get { return m_IsPress; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize() {
        // 初回初期化処理
        if (m_IsFirst) {
            // 位置保持
            m_OriginPosition = transform.position;
            // These are remembered once, because later Initialize calls, Use and the return moves
            // all snap or tween back to these values.
            m_OriginRotation = transform.rotation;
            m_OriginScale = transform.localScale;

            // イベントトリガー取得
            m_Trigger = gameObject.GetComponent<EventTrigger>();
            // The EventTrigger component must be on the object, since entries are added to it
            // directly. The handlers are registered only on the first call, so repeated Initialize
            // calls do not stack listeners.
            AddEventTriggerEntry(EventTriggerType.PointerDown,
                data => OnPointerDown((PointerEventData)data));
            AddEventTriggerEntry(EventTriggerType.PointerUp,
                data => OnPointerUp((PointerEventData)data));
            AddEventTriggerEntry(EventTriggerType.BeginDrag,
                data => OnBeginDrag((PointerEventData)data));

            // カードオプション
            m_Options = BattleCardManager.instance.cardOptions;

            // カードアクション
            m_Action = gameObject.AddComponent<BattleCardAction>();
            // Every move and timed callback in this class goes through this component, so it must
            // exist before any move or bet method is called.
            m_Action.Setup(this, m_Options);

            // アニメ設定
            if (cardPos != BattleCardManager.CardPos.Battle &&
                playerType == BattlePlayer.PlayerType.User)
            {
                // Only the user's left and right hand cards get animation controllers. The
                // battle-slot card and the opponent's cards leave both fields null. Dust checks
                // for null, while Bet and an animated DispBet expect the bet controller to exist.
                m_AnimCntlCard = gameObject.AddComponent<AnimTriggerController>();
                m_AnimCntlCard.Setup(gameObject.GetComponent<Animator>(),
                    new AnimTriggerController.TriggerInfo((int)AnimIdCard.Bashi, Animator.StringToHash("Bashi")),
                    new AnimTriggerController.TriggerInfo((int)AnimIdCard.Out, Animator.StringToHash("Out")));

                m_AnimCntlBet = m_BetEffect.AddComponent<AnimTriggerController>();
                m_AnimCntlBet.Setup(m_BetEffect.GetComponent<Animator>(),
                    new AnimTriggerController.TriggerInfo((int)AnimIdBet.Loop, Animator.StringToHash("Loop")),
                    new AnimTriggerController.TriggerInfo((int)AnimIdBet.Bet, Animator.StringToHash("Bet")),
                    new AnimTriggerController.TriggerInfo((int)AnimIdBet.In, Animator.StringToHash("In")),
                    new AnimTriggerController.TriggerInfo((int)AnimIdBet.Out, Animator.StringToHash("Out")));
            }

            m_IsFirst = false;
        }
        else {
            // 位置を戻す
            transform.position = m_OriginPosition;
            transform.rotation = m_OriginRotation;
            transform.localScale = m_OriginScale;
        }

        // Input is disabled here, so the card ignores presses and drags until SetOperation(true)
        // is called.
        SetOperation(false);
        m_IsUse = false;

        Hide();
        // Passing false deactivates the bet effect at once instead of playing its Out animation.
        HideBet(false);
    }

    /// <summary>
    /// ターン開始時の処理
    /// </summary>
    public void OnStartTurn() {
        // m_IsDispBet is left as it is, so the display flag from the previous turn carries into
        // this one.
        m_CardPoint = 0;
        m_BetNum = 0;
    }

    /// <summary>
    /// ターン終了時の処理
    /// </summary>
    public void OnEndTurn() {
        // The lock is cleared without redrawing, so a card locked to its back keeps that sprite
        // until its next ChangeSprite.
        m_IsLockBackSide = false;
    }

    /// <summary>
    /// イベントを追加
    /// </summary>
    /// <param name="i_type">種類</param>
    /// <param name="i_action">アクション</param>
    private void AddEventTriggerEntry(EventTriggerType i_type, UnityEngine.Events.UnityAction<BaseEventData> i_action) {
        var entry = new EventTrigger.Entry();
        entry.eventID = i_type;
        entry.callback.AddListener(i_action);
        m_Trigger.triggers.Add(entry);
    }

    /// <summary>
    /// 操作の有無
    /// </summary>
    /// <param name="i_operation">操作の有無</param>
    public void SetOperation(bool i_operation) {
        // Before the first Initialize m_Trigger is null, and the call does nothing.
        if (m_Trigger) {
            m_Trigger.enabled = i_operation;
        }
    }

    /// <summary>
    /// スプライト変更
    /// </summary>
    /// <param name="i_isFrontSide">表示の有無</param>
    protected override void ChangeSprite(bool i_isFrontSide) {
        // The lock overrides every request, including those from Use and from flips.
        if (m_IsLockBackSide) i_isFrontSide = false;

        base.ChangeSprite(i_isFrontSide);
    }

    /// <summary>
    /// 表面スプライト取得
    /// </summary>
    /// <returns>表面スプライト</returns>
    protected override Sprite GetFrontSprite() {
        // The cast relies on Rock, Scissors and Paper having the same values, 0 to 2, in both
        // CardType and CardSpriteId.
        return BattleCardManager.instance.GetCardSprite((BattleCardManager.CardSpriteId)m_CardType);
    }

    /// <summary>
    /// 裏面スプライト取得
    /// </summary>
    /// <returns>裏面スプライト</returns>
    protected override Sprite GetBackSprite() {
        return BattleCardManager.instance.GetCardSprite(BattleCardManager.CardSpriteId.BackSide);
    }

    /// <summary>
    /// カード使用
    /// </summary>
    /// <param name="i_type">カードの種類</param>
    /// <param name="i_isFrontSide">表を見せているか</param>
    public void Use(BattleCardManager.CardType i_type, bool i_isFrontSide) {
        // The card snaps back to its resting transform and is made visible, and then its type and
        // side are set together.
        m_IsUse = true;

        transform.position = m_OriginPosition;
        transform.rotation = m_OriginRotation;
        transform.localScale = m_OriginScale;

        Disp();

        m_CardType = i_type;
        // The field is written directly and ChangeSprite is called afterwards. This refreshes the
        // sprite even when the side did not change, a case the isFrontSide setter would skip.
        m_IsFrontSide = i_isFrontSide;
        ChangeSprite(i_isFrontSide);
    }

    /// <summary>
    /// カードを使っていないようにする
    /// </summary>
    public void AlreadyUsed() {
        // Only the in-use flag is cleared. The card stays visible and in place, but GetUnusedCard
        // can return it again.
        m_IsUse = false;
    }

    /// <summary>
    /// ベットに使用できるかどうか
    /// </summary>
    /// <returns>使用できる場合に「True」返します</returns>
    public bool IsUseBet() {
        // The check always uses the user player, whichever player owns this card.
        BattlePlayer player = BattleManager.instance.playerUser;

        // ベットを行っていなかったら
        // ベットしている場合は現在ベットしている倍率をかける
        int betCount = 0, nowNum = 1;
        // Without a displayed bet, betCount stays 0 and nowNum stays 1, so the check asks only for
        // the options' need count at level 1.
        if (m_IsDispBet) {
            // カードの種類を判定して、
            // カードの種類のベット数を取得する
            switch (m_CardType) {
                case BattleCardManager.CardType.Rock:
                    betCount = player.betGuCount;
                    break;

                case BattleCardManager.CardType.Scissors:
                    betCount = player.betChokiCount;
                    break;

                case BattleCardManager.CardType.Paper:
                    betCount = player.betPaCount;
                    break;
            }

            // Example: a displayed Rock bet with m_BetNum 2 and betGuCount 3 gives nowNum 3. The
            // need is then 3 + GetBetNeedCount(3).
            if (m_BetNum > 0) nowNum = m_BetNum + 1;
        }

        // ベットに必要なカードの枚数を計算して、
        // 必要な枚数と所持カードの枚数を比べて使用できるか決める
        int betNeedNum = betCount + m_Options.GetBetNeedCount(nowNum);
        // Holding exactly the needed count is enough; only a smaller count refuses the bet.
        return player.GetCardCount(m_CardType) < betNeedNum ? false : true;
    }

    /// <summary>
    /// ベット
    /// </summary>
    public void Bet() {
		// An allowed bet counts up and wraps to minBetNum once it passes maxBetNum, and a refused
		// bet drops straight to minBetNum. Example with min 0, max 4 and betDispNum 2: repeated
		// allowed bets give 1 (hidden), 2 (bet card shown), 3 and 4 (bet animation and rate), then
		// 0 (hidden again).
		if (IsUseBet()) {
            m_BetNum++;
            if (m_BetNum > m_Options.maxBetNum) m_BetNum = m_Options.minBetNum;
        }
		else m_BetNum = m_Options.minBetNum;

        if (m_BetNum < m_Options.betDispNum) {
            // 表示する数に達していない場合は非表示にする
            HideBet();
        }
        else if (m_BetNum == m_Options.betDispNum) {
            // 表示する数に達した場合はベットカードを表示する
            BattleManager.instance.DispBetCard(m_CardType);
        }
        else if (m_BetNum > m_Options.betDispNum) {
            // 表示する数を超えている場合はベット演出を行う
            m_AnimCntlBet.Play((int)AnimIdBet.Bet, null);
            // Loop is added with a condition that holds only while Bet is still the last animation
            // played.
            m_AnimCntlBet.PlayAdd((int)AnimIdBet.Loop, null,
                () => m_AnimCntlBet.lastPlayAnimId == (int)AnimIdBet.Bet);
            // The rate sent to the UI is betRate after the increment.
            BattleUIManager.instance.SetBetRate(m_CardPos, betRate);
        }
    }

    /// <summary>
    /// ベットキャンセル
    /// </summary>
    public void BetCancel() {
        // Clears the count and the display flag, but leaves the effect object and the UI rate as
        // they are.
        m_BetNum = 0;
        m_IsDispBet = false;
    }

    /// <summary>
    /// 自分が選択しているカードとして設定する
    /// </summary>
    public void SelectMe() {
        BattlePlayer player = BattleManager.instance.playerUser;
        // Always assigns to the user player, whichever player owns this card.
        player.selectCard = this;
    }

    /// <summary>
    /// ベットの表示
    /// </summary>
    public void DispBet(bool i_isAnim) {
        // ベットエフェクトが無い場合は戻る
        if (m_BetEffect == null) {
            return;
        }

        // The flag is set before the threshold check. So even with a count below betDispNum,
        // IsUseBet adds the player's per-type bet count.
        m_IsDispBet = true;

        // ベット数が表示する値に到達していない場合は戻る
        if (m_BetNum < m_Options.betDispNum) {
            return;
        }

        // Shows the effect and sends the current rate to the UI slot for this card's position.
        m_BetEffect.SetActive(true);
        BattleUIManager.instance.SetBetRate(m_CardPos, betRate);

        // アニメをさせる場合はアニメを開始する
        if (i_isAnim) {
            // In is followed by Loop only while In is still the last animation played.
            m_AnimCntlBet.Play((int)AnimIdBet.In, null);
            m_AnimCntlBet.PlayAdd((int)AnimIdBet.Loop, null,
                () => m_AnimCntlBet.lastPlayAnimId == (int)AnimIdBet.In);
        }
    }

    /// <summary>
    /// ベット表示なし
    /// </summary>
    /// <param name="i_isAnim">アニメを再生するか</param>
    public void HideBet(bool i_isAnim = true) {
        // ベットエフェクトが無い場合は戻る
        if (m_BetEffect == null) {
            return;
        }

        m_IsDispBet = false;

        // アニメをさせる場合はアニメを開始する
        if (i_isAnim) {
            // Out is played only after In, Loop or Bet, so hiding an effect that is already out
            // plays nothing again. This path leaves the effect object active.
            if (m_AnimCntlBet.lastPlayAnimId == (int)AnimIdBet.In ||
                m_AnimCntlBet.lastPlayAnimId == (int)AnimIdBet.Loop ||
                m_AnimCntlBet.lastPlayAnimId == (int)AnimIdBet.Bet) {
                    m_AnimCntlBet.Play((int)AnimIdBet.Out, null);
                }
        } else {
            // アニメをしない場合はすぐに消す
            m_BetEffect.SetActive(false);
        }
    }

    /// <summary>
    /// バトルエリアにカードを置く
    /// </summary>
    /// <param name="i_data">ポインターイベントデータ</param>
    private void RaycastObjectBattleArea(PointerEventData i_data) {
        // Raycasts the pointer against the card's parent canvas. hitObj is set only by a result
        // whose object is named BattleArea, and the first match ends the search.
        Canvas canvas = gameObject.GetComponentInParent<Canvas>();
        GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();
        var results = new System.Collections.Generic.List<RaycastResult>();

        GameObject hitObj = null;
        gr.Raycast(i_data, results);
        foreach (var result in results) {
            GameObject obj = result.gameObject;
            if (obj.name == "BattleArea") {
                hitObj = obj;
                break;
            } else {
                hitObj = null;
            }
        }
        
        // バトルエリアにカードを重ねていた場合
        if (hitObj) {
            // 選択中のカードに設定する
            SelectMe();

            // カードを表にする
            SameTransform(BattleCardManager.CardPos.Battle, m_Options.handToBattleTime);
            // The card travels to the owner's battle-slot card over handToBattleTime, and the flip
            // takes 80% of that time, so the face changes before arrival. With 0.5 seconds the
            // flip ends at 0.4.
            m_Action.TurnOver(m_Options.handToBattleTime * 0.8f);

            // 完了後にアニメさせる
            m_Action.ActionAfterSeconds(m_Options.handToBattleTime, () => {
                // Runs once the move time has passed, when the card has reached the battle slot.
                m_AnimCntlCard.Play((int)AnimIdCard.Bashi, null);

                // カードを置くSE
                AudioManager.instance.PlaySe(SeId.BATTLE_PUT_CARD);
            });
        }
        // バトルエリアにカードを重ねていない場合は元の位置に戻す
        else {
            // On a miss the battle area is closed and the card returns to its resting transform
            // over pressScaleTime.
            BattleManager.instance.CheckUIBet();
            BattleUIManager.instance.SetActiveBattleArea(false);
            m_Action.SameTransform(m_OriginPosition, m_OriginRotation, m_OriginScale, m_Options.pressScaleTime);
        }
    }

    /// <summary>
    /// 指定プレイヤー、指定位置と同じ位置にする
    /// </summary>
    /// <param name="i_target">位置</param>
    /// <param name="i_time">移動時間</param>
    public void SameTransform(BattleCardManager.CardPos i_target, float i_time) {
        // Uses this card's own player type, so Battle moves the card onto the same player's
        // battle-slot card.
        m_Action.SameTransform(m_PlayerType, i_target, i_time);
    }

    /// <summary>
    /// 元の位置にデッキから移動
    /// </summary>
    /// <param name="i_useTurnOver">回転するか</param>
    public void MoveToOriginFromDeck(bool i_useTurnOver) {
        // A zero time applies the move, rotation and scale at once, so the card starts from the
        // deck top before flying out.
        switch (m_PlayerType) {
            case BattlePlayer.PlayerType.Soltazo:
                m_Action.SameTransform(BattleCardManager.instance.GetSoltazoDeckTop(), 0.0f);
                break;

            case BattlePlayer.PlayerType.User:
                m_Action.SameTransform(BattleCardManager.instance.GetUserDeckTop(), 0.0f);
                break;
        }

        float time = 0.0f;
        // Only Left and Right have a deck time. Any other position keeps 0 and snaps straight to
        // its origin.
        switch (m_CardPos) {
            case BattleCardManager.CardPos.Left:
                time = m_Options.deckToLeftTime;
                break;

            case BattleCardManager.CardPos.Right:
                time = m_Options.deckToRightTime;
                break;
        }
        m_Action.SameTransform(m_OriginPosition, m_OriginRotation, m_OriginScale, time);

        if (i_useTurnOver) {
            // The flip is scheduled for the moment the move ends.
            m_Action.ActionAfterSeconds(time, TurnOver);
        }
    }

    /// <summary>
    /// 二枚を隣接させるようにオリジン中心へ移動
    /// </summary>
    public void MoveToCenterFromOrigin() {
        BattleCard cardLeft = BattleCardManager.instance.GetCard(m_PlayerType, BattleCardManager.CardPos.Left);
        BattleCard cardRight = BattleCardManager.instance.GetCard(m_PlayerType, BattleCardManager.CardPos.Right);
        // This is the midpoint of the player's two hand cards; for example, x values of 100 and
        // 300 give 200. The card keeps its current scale.
        Vector3 targetPos = (cardLeft.transform.position + cardRight.transform.position) / 2.0f;
        // The two rotations are blended halfway, so angles either side of 0/360 still give the
        // rotation between them.
        Quaternion targetRot = Quaternion.Slerp(cardLeft.transform.rotation, cardRight.transform.rotation, 0.5f);

        m_Action.SameTransform(targetPos, targetRot, transform.localScale, m_Options.originToCenterTime);
    }

    /// <summary>
    /// 中心からオリジンへ移動
    /// </summary>
    public void MoveToOriginFromCenter() {
        m_Action.SameTransform(m_OriginPosition, m_OriginRotation, m_OriginScale, m_Options.centerToOriginTime);
    }

    /// <summary>
    /// ほこりカードにする
    /// </summary>
    /// <param name="i_useDraw">ドローするか</param>
    public void Dust(bool i_useDraw) {
        // Only x changes; y and z keep their current values.
        Vector3 targetPos = new Vector3(m_Options.dustCardPosX, transform.position.y, transform.position.z);
        m_Action.Move(targetPos, m_Options.dustcardTime);

        // Out plays only on cards that have an animation controller.
        if (m_AnimCntlCard != null) {
            m_AnimCntlCard.Play((int)AnimIdCard.Out, null);
        }

        if (i_useDraw) {
            // After the slide, a new card is dealt to the owning player.
            m_Action.ActionAfterSeconds(m_Options.dustcardTime, () => {
                BattlePlayer player = BattleManager.instance.GetPlayer(m_PlayerType);
                BattleManager.instance.GiveOutCard(player, true);
            });
        }
    }

    #region イベント

    /// <summary>
    /// ドラッグが始まった
    /// </summary>
    /// <param name="data">ポインターイベントデータ</param>
    void OnBeginDrag(PointerEventData data) {
        // バトルエリアを表示する
        BattleUIManager.instance.SetActiveBattleArea(true);

        // ドラッグ開始
        m_Action.DragMove();
    }

    /// <summary>
    /// プレスした
    /// </summary>
    /// <param name="data">ポインターイベントデータ</param>
    void OnPointerDown(PointerEventData data) {
        // The flag is set before PressScaling starts, because that coroutine runs only while
        // isPress is true.
        m_IsPress = true;

        // Only hand cards react. SetAsLastSibling draws the pressed card above its siblings in the
        // UI.
        if (cardPos == BattleCardManager.CardPos.Left ||
            cardPos == BattleCardManager.CardPos.Right) {
                // 一番上に表示されるようにする
                transform.SetAsLastSibling();

                // プレスの動作
                m_Action.PressScaling();

                // ベットカードを表示しているかもしれないので非表示にする
                BattleManager.instance.HideBetCard();

                // カードを掴んだSE
                AudioManager.instance.PlaySe(SeId.BATTLE_TAP_CARD);
        }
    }

    /// <summary>
    /// プレスしなくなった
    /// </summary>
    /// <param name="data">ポインターイベントデータ</param>
    void OnPointerUp(PointerEventData data) {
        // Clearing the flag first makes the press-scaling and drag loops stop on their next check.
        m_IsPress = false;

        if (cardPos == BattleCardManager.CardPos.Left ||
            cardPos == BattleCardManager.CardPos.Right) {
                // バトルエリアにカード移動
                RaycastObjectBattleArea(data);
        }
    }

    #endregion

}
