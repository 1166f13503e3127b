/*
 * Animates one card's transform with coroutines and iTween: moves, rotations and scalings over a
 * set time, a two-half flip, press shrinking, pointer dragging and delayed callbacks. Setup must
 * run first. It supplies the card whose isPress is read and whose isFrontSide is flipped, the
 * shared options, and the parent rect used for dragging. Timed moves, rotations, scalings and
 * flips add one to m_ActionCount while they run and remove it when done, so isAction tells whether
 * any is in progress. Press scaling, dragging and plain delays are not counted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// アクション
/// </summary>
public class BattleCardAction : MonoBehaviour {
    /// <summary>
    /// アクションカウント
    /// </summary>
    private int m_ActionCount;

    /// <summary>
    /// バトルカードスクリプト
    /// </summary>
    private UICard m_Card;

    /// <summary>
    /// バトルカードオプションスクリプト
    /// </summary>
    private BattleCardOptions m_Options;

    /// <summary>
    /// 親（キャンバス）のレクトトランスフォーム
    /// </summary>
    private RectTransform m_ParentRectTransform;

    /// <summary>
    /// アクションしているか
    /// </summary>
    public bool isAction {
        get { return m_ActionCount > 0 ? true : false; }
    }

    /// <summary>
    /// カードとバトルカードオプションを設定する
    /// </summary>
    /// <param name="i_card">カード</param>
    /// <param name="i_options">バトルカードオプション</param>
    public void Setup(UICard i_card, BattleCardOptions i_options) {
        m_Card = i_card;
        m_Options = i_options;

        // Without a parent, the rect used for drag conversion stays null.
        if (transform.parent != null) {
            m_ParentRectTransform = transform.parent.gameObject.GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// 指定の秒数経ってから事後処理
    /// </summary>
    /// <param name="i_action">処理</param>
    /// <param name="i_time">時間</param>
    public void ActionAfterSeconds(float i_time, UnityEngine.Events.UnityAction i_action) {
        // The callback runs from a coroutine on this component, so it does not fire if this object
        // is deactivated or destroyed first.
        StartCoroutine(CoActionAfterSeconds(i_action, i_time));
    }

    /// <summary>
    /// 指定した位置まで移動・回転・拡縮
    /// </summary>
    /// <param name="i_targetPos">目的の位置</param>
    /// <param name="i_targetRot">目的の回転</param>
    /// <param name="i_targetSca">目的の拡縮</param>
    /// <param name="i_time">移動・回転・拡縮時間</param>
    public void SameTransform(Vector3 i_targetPos,
            Quaternion i_targetRot, Vector3 i_targetSca, float i_time) {
        // All three start together with the same duration; a zero time applies all three at once.
        iTweenTranslate(i_targetPos, i_time);
        StartCoroutine(CoRotation(i_targetRot.eulerAngles, i_time));
        StartCoroutine(CoScaling(i_targetSca, i_time));
    }

    /// <summary>
    /// 指定した場所と同じ位置まで移動・回転・拡縮
    /// </summary>
    /// <param name="i_target">目的位置</param>
    /// <param name="i_time">移動・回転・拡縮時間</param>
    public void SameTransform(Transform i_target, float i_time) {
       SameTransform(i_target.position, i_target.rotation, i_target.localScale, i_time);
    }

    /// <summary>
    /// 指定のカードと同じ位置まで移動・回転・拡縮
    /// </summary>
    /// <param name="i_targetType">プレイヤータイプ</param>
    /// <param name="i_targetCardPos">カードの位置タイプ</param>
    /// <param name="i_time">移動・回転・拡縮時間</param>
    public void SameTransform(BattlePlayer.PlayerType i_targetType,
        BattleCardManager.CardPos i_targetCardPos, float i_time) {
        // The target card's transform is read when the call is made, not tracked afterwards.
        BattleCard targetCard = BattleCardManager.instance.GetCard(i_targetType, i_targetCardPos);
        SameTransform(targetCard.transform, i_time);
    }

    /// <summary>
    /// 指定の位置まで移動
    /// </summary>
    /// <param name="i_target">目的位置</param>
    /// <param name="i_time">移動時間</param>
    public void Move(Vector3 i_target, float i_time) {
        iTweenTranslate(i_target, i_time);
    }

    /// <summary>
    /// 表裏切り替え
    /// </summary>
    public void TurnOver(float i_time) {
        StartCoroutine(CoTurnOver(i_time));
    }

    /// <summary>
    /// クリックで小さくなるようにする
    /// </summary>
    public void PressScaling() {
        StartCoroutine(CoPressScaling());
    }

    /// <summary>
    /// ドラッグで移動
    /// </summary>
    public void DragMove() {
        StartCoroutine(CoDragMove());
    }

    /// <summary>
    /// 指定の秒数経ってから事後処理
    /// </summary>
    /// <param name="i_action">処理</param>
    /// <param name="i_time">時間</param>
    /// <returns></returns>
    IEnumerator CoActionAfterSeconds(UnityEngine.Events.UnityAction i_action, float i_time) {
        yield return new WaitForSeconds(i_time);
        i_action();
    }

    /// <summary>
    /// 指定の位置まで移動
    /// </summary>
    /// <param name="i_target">目的の位置</param>
    /// <param name="i_time">移動時間</param>
    /// <returns></returns>
    IEnumerator CoTranslate(Vector3 i_target, float i_time) {
        m_ActionCount += 1;
        float elapsedTime = 0.0f;
        Vector3 currPos = transform.position;

        // Start values are captured once, so t = elapsed / time runs from 0 toward 1. With 0.5
        // seconds and 0.1-second frames, t goes 0, 0.2 and so on up to 0.8, and the final
        // assignment lands exactly on the target. A zero time skips the loop.
        while (elapsedTime < i_time) {
            transform.position = Vector3.Lerp(currPos, i_target, elapsedTime / i_time);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.position = i_target;
        m_ActionCount -= 1;
    }

    /// <summary>
    /// 指定の回転まで移動
    /// </summary>
    /// <param name="i_target">目的の回転</param>
    /// <param name="i_time">移動時間</param>
    /// <returns></returns>
    IEnumerator CoRotation(Vector3 i_target, float i_time) {
        m_ActionCount += 1;
        float elapsedTime = 0.0f;
        Quaternion currRot = transform.rotation;
        // The Euler target is converted once and blended from the start rotation.
        Quaternion targetRot = Quaternion.Euler(i_target);

        while (elapsedTime < i_time) {
            transform.rotation = Quaternion.Lerp(currRot, targetRot, elapsedTime / i_time);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.rotation = targetRot;
        m_ActionCount -= 1;
    }

    /// <summary>
    /// 指定の拡縮まで移動
    /// </summary>
    /// <param name="i_target">目的の拡縮</param>
    /// <param name="i_time">移動時間</param>
    /// <returns></returns>
    IEnumerator CoScaling(Vector3 i_target, float i_time) {
        m_ActionCount += 1;
        float elapsedTime = 0.0f;
        Vector3 currSca = transform.localScale;

        while (elapsedTime < i_time) {
            transform.localScale = Vector3.Lerp(currSca, i_target, elapsedTime / i_time);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.localScale = i_target;
        m_ActionCount -= 1;
    }

    /// <summary>
    /// 裏表切り替え
    /// </summary>
    /// <returns></returns>
    IEnumerator CoTurnOver(float i_time) {
        m_ActionCount += 1;
        // Each half of the flip takes half the time, so 0.4 seconds gives two turns of 0.2
        // seconds.
        float targetTime = i_time / 2.0f;
        Vector3 currRot = transform.eulerAngles;

        // The card turns edge-on at -90 degrees on y, and its face is swapped while edge-on. It
        // then jumps to +90 and turns back to 0, so the new face comes in from the other edge. The
        // nested CoRotation calls add their own count, so m_ActionCount is 2 during each half.
        Vector3 targetRot = new Vector3(currRot.x, -90, currRot.z);
        yield return CoRotation(targetRot, targetTime);

        // For a BattleCard this goes through the isFrontSide setter, which calls ChangeSprite.
        m_Card.isFrontSide = !m_Card.isFrontSide;
        transform.rotation = Quaternion.Euler(new Vector3(currRot.x, 90, currRot.z));

        currRot = transform.eulerAngles;
        // The flip ends at y 0, whatever y the card had before it.
        targetRot = new Vector3(currRot.x, 0, currRot.z);
        yield return CoRotation(targetRot, targetTime);
        m_ActionCount -= 1;
    }

    /// <summary>
    /// プレスしているときに大きさを変える
    /// </summary>
    /// <returns></returns>
    IEnumerator CoPressScaling() {
        float elapsedTime = 0.0f;
        float targetTime = m_Options.pressScaleTime;
        Vector3 currSca = transform.localScale;

        // Stops early if the press ends, and snaps to pressScale only if the press is still held.
        while(elapsedTime < targetTime && m_Card.isPress) {
            transform.localScale = Vector3.Lerp(currSca, m_Options.pressScale, elapsedTime / targetTime);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (m_Card.isPress) {
            transform.localScale = m_Options.pressScale;
        }
    }

    /// <summary>
    /// ドラッグで移動
    /// </summary>
    /// <returns></returns>
    IEnumerator CoDragMove() {
        // The pointer is mapped into the parent's local space each frame, and only the change
        // since the last frame is added. This keeps the card's offset from the pointer.
        Vector2 prevPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            m_ParentRectTransform, Input.mousePosition, Camera.main, out prevPos);

        // Runs until the card's press flag clears.
        while (m_Card.isPress) {
            Vector2 nowPos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                m_ParentRectTransform, Input.mousePosition, Camera.main, out nowPos);
            Vector3 diff = nowPos - prevPos;
            transform.localPosition += diff;

            prevPos = nowPos;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// iTweenを使用した移動
    /// </summary>
    /// <param name="i_target">目的位置</param>
    /// <param name="i_time">時間</param>
    void iTweenTranslate(Vector3 i_target, float i_time) {
        // A zero time sets the position at once, with no iTween and no change to m_ActionCount.
        if (i_time == 0.0f) {
            transform.position = i_target;
            return;
        }

        iTween.MoveTo(gameObject,
            iTween.Hash("position", i_target, "time", i_time, "easeType", m_Options.easeType));

        // The count is released by a timer of the same length, not by iTween finishing.
        m_ActionCount += 1;
        ActionAfterSeconds(i_time, () => { m_ActionCount -= 1; });
    }
}
