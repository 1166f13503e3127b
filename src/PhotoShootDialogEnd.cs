/*
 * A confirmation dialog in which both the OK and cancel paths run the base handler and then close
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 写真撮影時の終了確認ダイアログ
/// </summary>
public class PhotoShootDialogEnd : ConfirmWindowBase {

	public override void OnOk() {
		//はいの場合は無条件で終わる
		base.OnOk();
		Close();

	}

	public override void OnCancel() {
		//いいえの場合は無条件で終わる
		base.OnCancel();
		Close();

	}
}
