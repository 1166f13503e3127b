/*
 * Runs a photo screen that shows a loaded prefab over a live device-camera background, captures it
 * to a PNG and hands it to a save dialog. A caller calls Setup first, because Initialize wires the
 * UI, cameras and listeners that every later step uses. Open then picks the camera, backgrounds
 * and canvas cameras, and Close tears down and destroys the object. Two UI trees run side by side:
 * the screen tree takes touches, and the photo tree copies its camera and prefab transforms so
 * that CoPhotoShoot can render it off-screen. The toggle handlers and CoAdjustImageSize keep both
 * backgrounds' material, rotation and size in step.
 */
using System.Collections;
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using calvonor;

public class PhotoShoot : MonoBehaviour {
	/// <summary>
	/// Preview is set while the save dialog shows the captured photo, and None is the normal
	/// shooting state.
	/// </summary>
	public enum Mode {
		None,
		Preview,
	}
	/// <summary>
	/// PhotoShoot shows the shooting canvases and runs Open behind a fade, while AR hides both
	/// canvases and opens at once.
	/// </summary>
	public enum Type {
		PhotoShoot,
		AR,
	}
	[Tooltip("メインのCanvas")]
	[SerializeField]
	private GameObject m_ScreenObject;
	[Tooltip("撮影用のCanvas")]
	[SerializeField]
	private GameObject m_PhotoObject;
	[Tooltip("プレビュー用のQuad")]
	[SerializeField]
	private PreviewQuad m_PreviewQuad;
	/// <summary>
	/// Target box used by CoAdjustImageSize to size the camera background so that it covers this
	/// area.
	/// </summary>
	[Tooltip("解像度")]
	[SerializeField]
	private Vector2 m_Resolution = new Vector2(1920, 1080);
	[Tooltip("通常マテリアル")]
	[SerializeField]
	private Material m_PhotoMaterial = null;
	/// <summary>
	/// Assigned to the backgrounds whenever the inside camera is selected, whatever the platform.
	/// </summary>
	[Tooltip("IOS用マテリアル")]
	[SerializeField]
	private Material m_PhotoMaterialIOS = null;

	//UI
	private UIPlaceUiPhoto m_UiPlaceScreen;
	private UIPlaceUiPhoto m_UiPlacePhoto;
	//操作用カメラ
	private Camera m_MainCamera;
	private Camera m_ScreenCamera;
	private Camera m_PhotoCamera;
	//表示用カメラ
	private WebCamTexture m_WebCamTextureOutside = null;
	private WebCamTexture m_WebCamTextureInside = null;
	//開封したときの処理
	private UnityAction m_OnOpened = null;
	//閉じたときの処理
	private UnityAction m_OnClosed = null;
	//対象まつPrefab
	private GameObject m_ScreenMatsu = null;
	private GameObject m_PhotoMatsu = null;
	//外部から設定された松ID
	private int m_MatsuId = -1;

	private bool m_IsInit = false;
	private bool m_IsInside = false;
	/// <summary>
	/// Read by ChangeWebCamTexture so that the rotation set on a camera switch keeps the extra 180
	/// degrees.
	/// </summary>
	private bool m_IsUpsideDown = false;
	//起動時の種別
	private Type m_Type = Type.PhotoShoot;
	private Mode m_Mode = Mode.None;
	private Texture2D m_PhotoTexture = null;
	//使用するフッター
	private FooterManager.Type m_UseFooterType;
	//アスペクト比調整処理
	private Coroutine m_CoAdjustImageSize = null;
	//ダイアログ
	private PhotoShootDialogSave m_SaveDialog = null;

	public UnityAction onOpened {
		set { m_OnOpened = value; }
	}
	public UnityAction onClosed {
		set { m_OnClosed = value; }
	}

	/// <summary>
	/// The prefab loads asynchronously here, so it may not exist yet when UpdateUI runs, and
	/// UpdateUI checks for that.
	/// </summary>
	public void Setup(int i_matsuId) {
		Initialize();
		//松の物を読み込む
		StartCoroutine(CoLoadMatsuPrefab(i_matsuId));
		//UIセットアップ
		m_UseFooterType = FooterManager.instance.currType;
		UpdateUI(false);
	}

	/// <summary>
	/// Takes an already loaded prefab, so m_MatsuId stays at -1 unless an earlier Setup(int) call
	/// changed it.
	/// </summary>
	public void Setup(GameObject i_matsuPrefabL) {
		Initialize();
		//松の物を読み込む
		SetMatusObjects(i_matsuPrefabL);
		//UIセットアップ
		m_UseFooterType = FooterManager.instance.currType;
		UpdateUI(false);
	}

	/// <summary>
	/// Guarded by m_IsInit so that repeated Setup calls don't add the button listeners twice.
	/// </summary>
	private void Initialize() {
		if (m_IsInit) {
			return;
		}
		m_UiPlaceScreen = m_ScreenObject.GetComponentInChildren<UIPlaceUiPhoto>();
		m_UiPlacePhoto = m_PhotoObject.GetComponentInChildren<UIPlaceUiPhoto>();

		m_MainCamera = Camera.main;
		m_ScreenCamera = m_ScreenObject.GetComponentInChildren<Camera>();
		m_PhotoCamera = m_PhotoObject.GetComponentInChildren<Camera>();
		//写真撮影用のカメラの位置を調整
		{
			// Makes the photo camera follow the screen camera's rotation, offset by the photo
			// object's position, so the off-screen render matches the view.
			CopyTransform photoCopyTransform = m_PhotoCamera.gameObject.GetComponent<CopyTransform>();
			photoCopyTransform.copyTransform = m_ScreenCamera.transform;
			photoCopyTransform.isCopyRotation = true;
			photoCopyTransform.offsetPosition = m_PhotoObject.transform.position;
		}

		//戻るボタン
		m_UiPlaceScreen.backButton.onClick.AddListener(OnClickButtonBack);
		//撮影ボタン
		m_UiPlaceScreen.cameraButton.onClick.AddListener(OnClickButtonShoot);
		//ARチェックボタン
		m_UiPlaceScreen.arToggle.onValueChanged.AddListener(OnValueChangedAR);
		//上下反転チェックボタン
		m_UiPlaceScreen.upsideDownToggle.onValueChanged.AddListener(OnValueChangedUpsideDown);
		//カメラ反転チェックボタン
		m_UiPlaceScreen.insideCameraToggle.onValueChanged.AddListener(OnValueChangeCamera);

		m_IsInit = true;
	}

	/// <summary>
	/// The UI stays non-interactable until finishedAction runs, which for PhotoShoot happens after
	/// the fade-in.
	/// </summary>
	public void Open(Type i_type) {
		SetUIInteractable(false);
		m_Type = i_type;

		UnityAction openAction = () => {
			//外側からのカメラ
			ChangeWebCamTexture(false);
			//カメラが開けているか
			if (m_WebCamTextureOutside != null || Application.isEditor) {
				//UI更新
				UpdateUI(true);
				UpdateBackground(true);
				//AR時の操作用カメラを起動
				m_MainCamera.gameObject.SetActive(m_Type == Type.AR);
				//写真撮影時はメインのUIにカメラの設定
				foreach (Canvas canvas in m_ScreenObject.GetComponentsInChildren<Canvas>()) {
					switch (m_Type) {
					case Type.PhotoShoot:
						canvas.worldCamera = m_ScreenCamera;
						break;
					case Type.AR:
						canvas.worldCamera = m_MainCamera;
						break;
					}
				}
				//撮影する対象のUIにカメラの設定
				foreach (Canvas canvas in m_PhotoObject.GetComponentsInChildren<Canvas>()) {
					canvas.worldCamera = m_PhotoCamera;
				}
				//フッター非表示
				FooterManager.instance.SetType(FooterManager.Type.Undisp);
				//カメラ設定により、上下反転させる
				if (GameDataManager.instance.optionSettingData.CameraReverse) {
					OnValueChangedUpsideDown(true);
				}
				//外部へ開けた通知
				if (m_OnOpened != null) {
					// Cleared after the call, so each assigned callback fires at most once.
					m_OnOpened();
					m_OnOpened = null;
				}
			}
		};

		UnityAction finishedAction = () => {
			SetUIInteractable(true);
		};

		switch (m_Type) {
		case Type.PhotoShoot:
			StartCoroutine(CoFade(openAction, finishedAction));
			break;
		case Type.AR:
			openAction();
			finishedAction();
			break;
		}
	}

	/// <summary>
	/// Order: fade out, then stopAction restores the main camera and footer, then the fade-in, then
	/// the object destroys itself and OnDestroy stops the cameras.
	/// </summary>
	private void Close() {
		SetUIInteractable(false);
		UnityAction stopAction = () => {
			//UIを非表示に
			UpdateUI(false);
			//AR時の操作用カメラを起動
			m_MainCamera.gameObject.gameObject.SetActive(true);
			//フッター表示
			FooterManager.instance.SetType(m_UseFooterType);
			//松アセットの破棄
			ResourceUtility.UnloadMatsuPrefabL(m_MatsuId);
			//外部へ閉じた通知
			if (m_OnClosed != null) {
				m_OnClosed();
				m_OnClosed = null;
			}
		};

		UnityAction destroyAction = () => {
			Destroy(gameObject);
		};
		StartCoroutine(CoFade(stopAction, destroyAction));

		GameDataManager.instance.webCamStatus = string.Empty;
	}

	/// <summary>
	/// In AR mode both canvases stay hidden. The back, shoot and toggle controls show only in
	/// PhotoShoot mode with no preview open, and the on-screen prefab hides during a preview.
	/// </summary>
	private void UpdateUI(bool i_topActive) {
		m_ScreenObject.SetActive(m_Type == Type.PhotoShoot ? i_topActive : false);
		m_PhotoObject.SetActive(m_Type == Type.PhotoShoot ? i_topActive : false);
		m_UiPlaceScreen.backButton.gameObject.SetActive(m_Type == Type.PhotoShoot && m_Mode == Mode.None);
		m_UiPlaceScreen.cameraButton.gameObject.SetActive(m_Type == Type.PhotoShoot && m_Mode == Mode.None);
		m_UiPlaceScreen.arToggleObject.SetActive(m_Type == Type.PhotoShoot && m_Mode == Mode.None);
		m_UiPlaceScreen.upsideDownToggleObject.SetActive(m_Type == Type.PhotoShoot && m_Mode == Mode.None);
		m_UiPlaceScreen.insideCameraToggleObject.SetActive(m_Type == Type.PhotoShoot && m_Mode == Mode.None);
		m_PreviewQuad.gameObject.SetActive(m_Mode == Mode.Preview);
		if (m_ScreenMatsu) {
			m_ScreenMatsu.SetActive(m_Mode == Mode.None);
		}
	}

	/// <summary>
	/// 設定によって背景をスイッチ
	/// </summary>
	private void UpdateBackground(bool i_isAR) {
		// The camera background shows only when a camera texture exists and AR is requested. With
		// AR on and no camera, neither background shows.
		bool isCamera = (m_WebCamTextureOutside != null || m_WebCamTextureInside != null) ? true : false;
		m_UiPlaceScreen.arBackground.gameObject.SetActive(isCamera ? i_isAR : false);
		m_UiPlacePhoto.arBackground.gameObject.SetActive(isCamera ? i_isAR : false);
		m_UiPlaceScreen.normalBackground.gameObject.SetActive(!i_isAR);
		m_UiPlacePhoto.normalBackground.gameObject.SetActive(!i_isAR);
	}

	/// <summary>
	/// UIの操作設定
	/// </summary>
	private void SetUIInteractable(bool i_interactable) {
		m_UiPlaceScreen.backButton.interactable = i_interactable;
		m_UiPlaceScreen.cameraButton.interactable = i_interactable;
		m_UiPlaceScreen.arToggle.interactable = i_interactable;
		m_UiPlaceScreen.upsideDownToggle.interactable = i_interactable;
		m_UiPlaceScreen.insideCameraToggle.interactable = i_interactable;
	}

	private void OnDestroy() {
		//カメラを起動している場合はカメラを破棄
		if (m_WebCamTextureOutside != null) {
			m_WebCamTextureOutside.Stop();
		}
		if (m_WebCamTextureInside != null) {
			m_WebCamTextureInside.Stop();
		}
	}

	private void OnClickButtonBack() {
		//閉じるダイアログ表示
		PhotoShootDialogEnd dialog = CommonObject.instance.CreatePhotoShootDialogEnd();
		dialog.onOk = Close;
		dialog.Open();
		dialog.transform.SetParent(m_ScreenObject.transform, false);
	}

	private void OnClickButtonShoot() {
		StartCoroutine(CoPhotoShoot());
	}

	private void OnValueChangedAR(bool i_value) {
		PlaySeOnValueChanged(i_value);
		if (i_value) {
			UpdateBackground(true);
		} else {
			UpdateBackground(false);
		}
	}

	/// <summary>
	/// Adds 180 degrees on every change rather than setting an absolute angle, so each toggle flips
	/// the backgrounds. The rotation is copied from the screen background to the photo one to keep
	/// them equal.
	/// </summary>
	private void OnValueChangedUpsideDown(bool i_value) {
		PlaySeOnValueChanged(i_value);
		m_IsUpsideDown = i_value;
		//カメラ&射撃
		{
			Vector3 eluder = m_UiPlaceScreen.arBackground.transform.eulerAngles;
			eluder.z += 180;
			m_UiPlaceScreen.arBackground.transform.eulerAngles = eluder;
			m_UiPlacePhoto.arBackground.transform.eulerAngles = eluder;
		}
		//通常背景
		{
			Vector3 eluder = m_UiPlaceScreen.normalBackground.transform.eulerAngles;
			eluder.z += 180;
			m_UiPlaceScreen.normalBackground.transform.eulerAngles = eluder;
			m_UiPlacePhoto.normalBackground.transform.eulerAngles = eluder;
		}
	}

	private void OnValueChangeCamera(bool i_value) {
		PlaySeOnValueChanged(i_value);
		//カメラを切り替え
		ChangeWebCamTexture(i_value);
	}

	/// <summary>
	/// GetWebCamTexture swaps the background material first, so the mainTexture set here goes onto
	/// the material for the selected side. Example: a videoRotationAngle of 90 with upside-down on
	/// gives a z angle of -90 + 180 = 90.
	/// </summary>
	private void ChangeWebCamTexture(bool i_isInside) {
		m_IsInside = i_isInside;
		WebCamTexture webCamTexture = GetWebCamTexture(i_isInside);
		//カメラのマテリアルを更新
		m_UiPlaceScreen.arBackground.material.mainTexture = webCamTexture;
		m_UiPlacePhoto.arBackground.material.mainTexture = webCamTexture;

		//カメラが開けているか
		if (webCamTexture != null) {
			//角度補正を更新
			Vector3 eulerAngles = new Vector3(0f, 0f, -webCamTexture.videoRotationAngle + (m_IsUpsideDown ? 180f : 0f));
			m_UiPlaceScreen.arBackground.transform.eulerAngles = eulerAngles;
			m_UiPlacePhoto.arBackground.transform.eulerAngles = eulerAngles;
			//アスペクト比更新
			if (m_CoAdjustImageSize != null) {
				StopCoroutine(m_CoAdjustImageSize);
			}
			m_CoAdjustImageSize = StartCoroutine(CoAdjustImageSize(webCamTexture));
		}

		// Turning the backgrounds off and on again makes them take the new material and texture.
		// Afterwards the backgrounds follow the AR toggle again.
		m_UiPlaceScreen.arBackground.gameObject.SetActive(false);
		m_UiPlacePhoto.arBackground.gameObject.SetActive(false);
		m_UiPlaceScreen.arBackground.gameObject.SetActive(true);
		m_UiPlacePhoto.arBackground.gameObject.SetActive(true);
		UpdateBackground(m_UiPlaceScreen.arToggle.isOn);
	}

	/// <summary>
	/// アスペクト比を調整
	/// </summary>
	private IEnumerator CoAdjustImageSize(WebCamTexture webCamTexture) {
		if (webCamTexture == null) {
			yield break;
		}
		//対象のカメラがUpdateThisFrameが呼ばれるまで待つ
		while (true) {
			// Polls every 0.2 s. Sizes of 16 or less are skipped, which includes the small size a
			// camera can report before real frames arrive.
			yield return new WaitForSeconds(0.2f);
			if (!webCamTexture.isPlaying || !webCamTexture.didUpdateThisFrame) {
				continue;
			}
			if (webCamTexture.width > 16 && webCamTexture.height > 16) {
				break;
			}
		}

		//サイズ取得
		float texW = webCamTexture.width;
		float texH = webCamTexture.height;
		//指定解像度取得
		float resW = m_Resolution.x;
		float resH = m_Resolution.y;
		//アスペクト比取得
		float texA = texH / texW;
		float resA = resH / resW;

		//サイズを算出
		float imgW = 0f;
		float imgH = 0f;
		// Scales to cover the resolution box. Example: a 640x480 texture gives texA 0.75, which is
		// at least resA 0.5625, so the size is 1920x1440. A 1920x800 texture gives texA about
		// 0.417, so the size is 2592x1080.
		if (texA >= resA) {
			imgW = resW;
			imgH = (texH / texW) * resW;
		} else {
			imgH = resH;
			imgW = (texW / texH) * resH;
		}
		//アスペクト調整設定
		Vector2 imageSize = new Vector2(imgW, imgH);
		m_UiPlaceScreen.arBackground.GetComponent<RectTransform>().sizeDelta = imageSize;
		m_UiPlacePhoto.arBackground.GetComponent<RectTransform>().sizeDelta = imageSize;

		//デバッグ出力
		SetDebugText(webCamTexture, imageSize);

		m_CoAdjustImageSize = null;
	}

	private void PlaySeOnValueChanged(bool i_value) {
		if (i_value) {
			AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
		} else {
			AudioManager.instance.PlaySe(SeId.SYS_CANCEL);
		}
	}

	/// <summary>
	/// Renders the photo camera into a screen-sized RenderTexture. Waiting one frame and then for
	/// the end of the frame lets that render finish before ReadPixels reads the active texture.
	/// </summary>
	private IEnumerator CoPhotoShoot() {
		//カメラ画像取得
		m_PhotoCamera.targetTexture = new RenderTexture(Screen.width, Screen.height, 0);
		Canvas canvas = m_UiPlacePhoto.GetComponent<Canvas>();
		canvas.worldCamera = m_PhotoCamera;
		yield return null;
		yield return new WaitForEndOfFrame();
		//画像取得
		RenderTexture targetTexture = m_PhotoCamera.targetTexture;
		RenderTexture.active = m_PhotoCamera.targetTexture;
		m_PhotoTexture = new Texture2D(targetTexture.width, targetTexture.height, TextureFormat.ARGB32, false);
		m_PhotoTexture.ReadPixels(new Rect(0, 0, targetTexture.width, targetTexture.height), 0, 0);
		m_PhotoTexture.Apply();
		AudioManager.instance.PlaySe(SeId.COMMON_SHUTTER);

		RenderTexture.active = null;
		m_PhotoCamera.targetTexture = null;
		targetTexture.Release();
		//一時的に保存
		SaveFile(m_PhotoTexture, PhotoShootDialogSave.FOLDER_PATH, PhotoShootDialogSave.FILE_NAME);

		//保存ダイアログ表示
		m_SaveDialog = CommonObject.instance.CreatePhotoShootDialogSave();
		m_SaveDialog.onBeginOpen = () => {
			m_Mode = Mode.Preview;
			UpdateUI(true);
			m_PreviewQuad.SetTexture(m_PhotoTexture);
		};
		m_SaveDialog.onOk = () => {
			//実機のみ保存対応
			if (!Application.isMobilePlatform) {
				return;
			}
			m_SaveDialog.canvasGroup.interactable = false;
			//外部ストレージに保存
			System.DateTime now = System.DateTime.Now;
			// Fields are not zero-padded, so a month of 3 is written as "3".
			string datetime = string.Format("{0}-{1}-{2}-{3}-{4}-{5}",
				now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
			string filename = "soltazo_" + datetime + ".png";
			AndroidJavaClass photoShootClass = new AndroidJavaClass("com.osomatsusanpo.photoplugin.PhotoProc");
			string ext_path = photoShootClass.CallStatic<string>("GetExtPath");
			string save_folder = ext_path + "/Osomatsusanpo";
			string save_file_path = Path.Combine(save_folder, filename);
			// On failure, the failure dialog re-enables the save dialog's controls so the user can
			// try again or cancel.
			bool isSave = SaveFile(m_PhotoTexture, save_folder, filename);

			if (isSave == true) {
				//OSのギャラリーに登録
				AndroidJavaClass photo_plugin = new AndroidJavaClass("com.osomatsusanpo.photoplugin.PhotoProc");
				photo_plugin.CallStatic("ScanFile", save_file_path);
				OpenSaveSuccessDialog();
			} else {
				OpenSaveFailuerDialog();
			}
		};
		// Returns to shooting mode and releases the captured texture and the temp file, whichever
		// way the dialog was closed.
		m_SaveDialog.onClosed = () => {
			m_Mode = Mode.None;
			UpdateUI(true);
			Destroy(m_PhotoTexture);
			m_PhotoTexture = null;
			//一時ファイル削除
			DeleteFile(PhotoShootDialogSave.FOLDER_PATH, PhotoShootDialogSave.FILE_NAME);
			m_SaveDialog = null;
		};
		m_SaveDialog.Open();
	}

	/// <summary>
	/// 保存成功ダイアログ
	/// </summary>
	private void OpenSaveSuccessDialog() {
		SystemDialogOk systemDialogOk = CommonObject.instance.CreateSystemDialogOk();
		systemDialogOk.SetText("写真を保存しました");
		systemDialogOk.Open();
		// Closing the success message also closes the save dialog, if one is still open.
		systemDialogOk.onBeginClose = () => {
			if (m_SaveDialog != null) {
				m_SaveDialog.Close();
			}
		};
	}

	/// <summary>
	/// 保存失敗ダイアログ
	/// </summary>
	private void OpenSaveFailuerDialog() {
		SystemDialogOk systemDialogOk = CommonObject.instance.CreateSystemDialogOk();
		systemDialogOk.SetText("写真の保存に失敗しました\n\nストレージの容量\nもしくはアプリの設定を\nお確かめください");
		systemDialogOk.Open();
		if (m_SaveDialog != null) {
			m_SaveDialog.canvasGroup.interactable = true;
		}
	}

	private IEnumerator CoLoadMatsuPrefab(int i_matsuId) {
		// Skips loading if both prefab instances already exist, or if no id was given (-1).
		if (m_ScreenMatsu && m_PhotoMatsu || i_matsuId == -1) {
			yield break;
		}
		m_MatsuId = i_matsuId;
		ResourceLoadOperation operation = ResourceUtility.LoadMatsuPrefabL(m_MatsuId);
		yield return operation;
		SetMatusObjects(operation.GetAsset<GameObject>());
	}

	/// <summary>
	/// Runs i_betweenAction while the screen is fully faded out, so layout changes happen out of
	/// sight, and calls i_finishedAction only after the fade-in ends.
	/// </summary>
	private IEnumerator CoFade(UnityAction i_betweenAction, UnityAction i_finishedAction) {
		bool isFade = true;
		//フェードアウト
		FadeManager.instance.Play(FadeManager.Type.OUT, () => {
			isFade = false;
		});
		yield return new WaitWhile(() => { return isFade; });
		//ほかのアニメーションを開始
		if (i_betweenAction != null) {
			i_betweenAction();
		}
		//フェードイン
		isFade = true;
		FadeManager.instance.Play(FadeManager.Type.IN, () => {
			isFade = false;
		});
		yield return new WaitWhile(() => { return isFade; });


		//アニメーション終了を通知
		if (i_finishedAction != null) {
			i_finishedAction();
		}
	}

	/// <summary>
	/// カメラ取得
	/// </summary>
	public WebCamTexture GetWebCamTexture(bool i_isInside) {
		WebCamDevice[] devices = WebCamTexture.devices;
		WebCamTexture useInWebCam = null;
		WebCamTexture useOutWebCam = null;
		if (i_isInside) {
			useInWebCam = m_WebCamTextureInside;
			useOutWebCam = m_WebCamTextureOutside;
		} else {
			useInWebCam = m_WebCamTextureOutside;
			useOutWebCam = m_WebCamTextureInside;
		}
		//カメラが未初起動の場合は新規起動、インかアウトを逆転起動
		if (useInWebCam == null) {
			for (int i = 0; i < devices.Length; ++i) {
				if (devices[i].isFrontFacing == i_isInside) {
					useInWebCam = new WebCamTexture(devices[i].name, 4096, 4096);
					break;
				}
			}
		}
		//逆方向に起動している場合は停止
		if (useOutWebCam != null) {
			useOutWebCam.Stop();
		}
		//対応する側のカメラテクスチャがあればマテリアルと再生を設定
		if (useInWebCam != null) {
			if (i_isInside) {
				m_WebCamTextureInside = useInWebCam;
				m_UiPlaceScreen.arBackground.material = m_PhotoMaterialIOS;
				m_UiPlacePhoto.arBackground.material = m_PhotoMaterialIOS;
			} else {
				m_WebCamTextureOutside = useInWebCam;
				m_UiPlaceScreen.arBackground.material = m_PhotoMaterial;
				m_UiPlacePhoto.arBackground.material = m_PhotoMaterial;
			}
			//カメラ起動
			useInWebCam.Play();
		}

		return useInWebCam;
	}

	/// <summary>
	/// Makes two instances of the prefab. The screen one gets touch control on its first child
	/// Image. The photo one copies the screen one's position, rotation and scale, offset by the
	/// photo object's position, so that captures match what the user arranged.
	/// </summary>
	private void SetMatusObjects(GameObject i_matsuPrefab) {
		//松の物を設定
		m_ScreenMatsu = Instantiate(i_matsuPrefab);
		m_PhotoMatsu = Instantiate(i_matsuPrefab);
		m_ScreenMatsu.transform.SetParent(m_UiPlaceScreen.matsuParent, false);
		m_PhotoMatsu.transform.SetParent(m_UiPlacePhoto.matsuParent, false);
		//更新のために再生成
		m_ScreenMatsu.SetActive(false);
		m_ScreenMatsu.SetActive(true);
		m_PhotoMatsu.SetActive(false);
		m_PhotoMatsu.SetActive(true);
		// スクリーン用の松にタッチ判定を設定
		GameObject touchArea = m_ScreenMatsu.GetComponentInChildren<Image>().gameObject;
		ImageTouchControl imageTouchControl = m_ScreenMatsu.AddComponent<ImageTouchControl>();
		imageTouchControl.Initialize(touchArea);
		//写真撮影用の松を連動させる
		CopyTransform photoCopyTransform = m_PhotoMatsu.AddComponent<CopyTransform>();
		photoCopyTransform.copyTransform = m_ScreenMatsu.transform;
		photoCopyTransform.isCopyPosition = true;
		photoCopyTransform.isCopyRotation = true;
		photoCopyTransform.isCopyScale = true;
		photoCopyTransform.offsetPosition = m_PhotoObject.transform.position;
	}

	/// <summary>
	/// ファイルに保存する
	/// </summary>
	private bool SaveFile(Texture2D i_texture2D, string i_folderPath, string i_filename) {
		bool isSave = false;
		var path = Path.Combine(i_folderPath, i_filename);
		try {
			if (Directory.Exists(i_folderPath) == false) {
				Directory.CreateDirectory(i_folderPath);
			}
			using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write)) {
				using (BinaryWriter writer = new BinaryWriter(stream)) {
					writer.Write(i_texture2D.EncodeToPNG());
					isSave = true;
				}
			}
		} catch {
		}
		return isSave;
	}

	/// <summary>
	/// ファイルを削除する
	/// </summary>
	private void DeleteFile(string i_folderPath, string i_filename) {
		string path = Path.Combine(i_folderPath, i_filename);
		// File.Delete raises no error when the file itself is absent.
		File.Delete(path);
	}
	
	/// <summary>
	/// デバッグ出力
	/// </summary>
	private void SetDebugText(WebCamTexture webCamTexture, Vector2 imageSize) {
		if (webCamTexture != null) {
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("deviceName={0}\n", webCamTexture.deviceName);
			stringBuilder.AppendFormat("nisInside={0}\n", m_IsInside);
			stringBuilder.AppendFormat("nrequestedWidth={0}\n", webCamTexture.requestedWidth);
			stringBuilder.AppendFormat("nrequestedHeight={0}\n", webCamTexture.requestedHeight);
			stringBuilder.AppendFormat("texWidth={0}\n", webCamTexture.width);
			stringBuilder.AppendFormat("texHeight={0}\n", webCamTexture.height);
			stringBuilder.AppendFormat("imgWidth={0}\n", imageSize.x);
			stringBuilder.AppendFormat("imgHeight={0}\n", imageSize.y);
			stringBuilder.AppendFormat("nvideoRotationAngle={0}\n", webCamTexture.videoRotationAngle);
			stringBuilder.AppendFormat("nvideoVerticallyMirrored={0}", webCamTexture.videoVerticallyMirrored);
			GameDataManager.instance.webCamStatus = stringBuilder.ToString();
		} else {
			GameDataManager.instance.webCamStatus = string.Empty;
		}
	}
}
