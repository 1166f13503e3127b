/*
 * Holds the save and share dialog together with the temp file location that the photo screen
 * writes to and deletes from.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using calvonor;

/// <summary>
/// 写真撮影保存ダイアログ
/// </summary>
public class PhotoShootDialogSave : ConfirmWindowBase {
	public static readonly string FILE_NAME = "temp.png";
	public static string FOLDER_PATH {
		get { return StorageManager.GetStoragePathForTemporaryCache(); }
	}
	public static string IMAGE_PATH {
		get { return Path.Combine(FOLDER_PATH, FILE_NAME); }
	}

	/// <summary>
	/// Does not close the dialog. It stays open until a success message closes it or the user
	/// cancels.
	/// </summary>
	public override void OnOk() {
		base.OnOk();
	}

	public override void OnCancel() {
		//いいえの場合は無条件で終わる
		base.OnCancel();
		Close();
	}

	/// <summary>
	/// シェア
	/// </summary>
	public void OnShare() {
		// Shares the temp PNG at IMAGE_PATH, and only on mobile platforms.
		if (Application.isMobilePlatform) {
			string message = "街を歩いて6つ子を捕獲！？　お散歩系位置情報ゲーム「おそ松さんぽ」！";
			SocialConnector.SocialConnector.Share(message, null, IMAGE_PATH);
		}
		Debug.Log("share");
	}

}
