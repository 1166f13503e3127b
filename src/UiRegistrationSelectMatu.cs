/*
 * Character selection dialog built from six toggles with check icons. Init checks the toggle
 * matching the given 0-origin index, or none for a negative value. Turning any toggle on enables
 * the shared Next button, and GetSelectIconID reports the first toggle that is on.
 */
using System;
using UnityEngine;
using calvonor;

public class UiRegistrationSelectMatu : ConfirmWindowBase {
  /// <summary>
  /// チェックアイコン用クラス
  /// </summary>
  [Serializable]
  private class MatsuCheckIcon {
    /// <summary>チェックアイコン</summary>
    public GameObject CheckIcon;

    /// <summary>チェック用トグル</summary>
    public UnityEngine.UI.Toggle CheckBtn;

    public UnityEngine.UI.Button SelectDialogBtn;
    public GameObject SelectDialogBtnDisabled;

    /// <summary>
    /// チェックマーク変更
    /// </summary>
    /// <param name="isOn">チェックマークが入った時にtrue</param>
    public void ChangeCheckMark(bool isOn) {
      // Turning a toggle on plays the decide sound and enables Next. Turning one off only hides
      // its icon, so Next is never disabled again here.
      if (isOn == true) {
        SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE, false);
        SelectDialogBtn.interactable = true;
        SelectDialogBtnDisabled.SetActive(!SelectDialogBtn.interactable);
      }

      CheckIcon.SetActive(isOn);
    }
  }

  #region Serializable
  /// <summary>次へボタン</summary>
  [SerializeField, Tooltip("次へボタン")] private UnityEngine.UI.Button m_NextBtn;

  /// <summary>閉じるボタン</summary>
  [SerializeField, Tooltip("閉じるボタン")] private UnityEngine.UI.Button m_CloseBtn;


  /// <summary>無効なボタン</summary>
  [SerializeField, Tooltip("無効なボタン")] private GameObject m_DisabledBtn;

  /// <summary>チェックアイコン</summary>
  [SerializeField, Tooltip("チェックアイコン")] private MatsuCheckIcon[] m_ChackIcon;

  #endregion Serializable

  private int m_SelectMatsuIcon;

	public void Init(int selectType) {
    // 初期値は未選択 なので
    if(selectType < 0) {
      // With no preselection, Next starts disabled until a toggle is turned on. Otherwise its
      // state is left as set in the prefab.
      m_NextBtn.interactable = false;
      m_DisabledBtn.SetActive(!m_NextBtn.interactable);
    }
    
    m_NextBtn.onClick.AddListener(() => {
      OnOk();
      Close();
    });
    m_CloseBtn.onClick.AddListener(() => {
      OnCancel();
      Close();
    });

    InitMatsuIcon(selectType);
  }

  public int GetSelectIconID() {
    // Checks only the first six entries and returns -1 when none is on. For example, with the
    // third toggle on, it returns 2.
    for(int i = 0; i < 6; i++) {
      if(m_ChackIcon[i].CheckBtn.isOn) {
        return i;
      }
    }
    return -1;
  }

  /// <summary>
  /// 閉じるボタンの表示切り替え
  /// </summary>
  /// <param name="isDisp">表示するならtrue 非表示なら:false</param>
  public void SetDispCloseBtn(bool isDisp) {
    m_CloseBtn.gameObject.SetActive(isDisp);
  }

  /// <summary>
  /// おそ松のアイコンを初期化
  /// </summary>
  private void InitMatsuIcon(int type) {
    for (int i = 0; i < 6; i++) {
      m_ChackIcon[i].CheckIcon.SetActive(type == i);
      // isOn is set before the listener is attached, so preselecting a character plays no sound.
      m_ChackIcon[i].CheckBtn.isOn = type == i;
      m_ChackIcon[i].CheckBtn.onValueChanged.AddListener(m_ChackIcon[i].ChangeCheckMark);

      // Points every entry at this dialog's Next button and overlay, which ChangeCheckMark then
      // enables.
      m_ChackIcon[i].SelectDialogBtn = m_NextBtn;
      m_ChackIcon[i].SelectDialogBtnDisabled = m_DisabledBtn;
    }
  }
}
