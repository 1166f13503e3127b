/*
 * Exercises the photo screen end to end: Detail brings a new player to a character detail, Open
 * presses its camera button and waits for PhotoShoot, and Screen reads the on-screen UI holder out
 * of it. Each test then drives buttons, toggles, dialogs and pointer events and checks camera
 * feeds, files and transforms. The tests depend on the shared server fixture, and every test
 * starts from a freshly registered player, so no test relies on another's state.
 */
using System.IO;
using AndroidPlugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Photo: the character detail's camera button opens PhotoShoot over the back camera's feed;
/// a shot is kept as a PNG in the cache while the save dialog previews it; the back button's end dialog
/// closes it; the camera, upside-down and AR toggles; the character moved and pinched (ImageTouchControl).
/// </summary>
[Collection("Server")]
public class PhotoTests
{
	/// <summary>
	/// The fixture parameter goes unused, but it puts this class in the xUnit "Server" collection,
	/// whose tests share one fixture and do not run in parallel.
	/// </summary>
	public PhotoTests(GameServerFixture server)
	{
	}

	/// <summary>A new player's character detail of Choromatsu, once its fade-in is over.</summary>
	static void Detail()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		GameDataManager.instance.isDispatch = false;
		GameDataManager.instance.dispDetaikMatsuID = 30001;
		soltazo.SceneManager.instance.LoadScene(SceneId.CharaDetail);
		Assert.True(GameRun.UntilScene(SceneId.CharaDetail));
		// Waiting until the fade colour's alpha reaches 0 keeps taps from landing while the fade
		// still covers the screen.
		Assert.True(GameRun.Until(() => FadeManager.instance.GetColor().a == 0f));
	}

	/// <summary>The photo screen that the detail's camera button opens, once it takes taps.</summary>
	static PhotoShoot Open()
	{
		GameRun.Field<Button>(Object.FindObjectOfType<CharaDitail>(), "m_CameraBtn").onClick.Invoke();
		PhotoShoot photo = null;
		// The lambda assigns photo as it polls, so the object found on the successful poll is the
		// one returned.
		Assert.True(GameRun.Until(() => (photo = Object.FindObjectOfType<PhotoShoot>()) != null));
		// The camera button only becomes interactable once the screen is ready for taps, so later
		// Invoke calls are not lost.
		Assert.True(GameRun.Until(() => Screen(photo).cameraButton.interactable));
		return photo;
	}

	static UIPlaceUiPhoto Screen(PhotoShoot photo)
	{
		return GameRun.Field<UIPlaceUiPhoto>(photo, "m_UiPlaceScreen");
	}

	[Fact]
	public void ShotIsKeptAsAPngWhileTheSaveDialogPreviewsItAndTheEndDialogCloses()
	{
		Detail();
		// The footer type is saved before opening because the photo screen hides the footer and
		// must restore this exact value when it closes.
		FooterManager.Type footer = FooterManager.instance.currType;
		PhotoShoot photo = Open();
		UIPlaceUiPhoto screen = Screen(photo);
		Assert.Equal(FooterManager.Type.Undisp, FooterManager.instance.currType);
		WebCamTexture back = GameRun.Field<WebCamTexture>(photo, "m_WebCamTextureOutside");
		Assert.Equal("Back Camera", back.deviceName);
		Assert.True(back.isPlaying);
		Assert.Same(back, screen.arBackground.material.mainTexture);
		// A 4096 x 4096 feed fills the 1920 x 1080 photo without bars.
		Assert.True(GameRun.Until(() => screen.arBackground.GetComponent<RectTransform>().sizeDelta.Equals(new Vector2(1920f, 1920f))));

		screen.cameraButton.onClick.Invoke();
		PhotoShootDialogSave save = GameRun.Opened<PhotoShootDialogSave>();
		Assert.Equal(Path.Combine(PhotoProc.GetCacheDir(), "temp.png"), PhotoShootDialogSave.IMAGE_PATH);
		byte[] png = File.ReadAllBytes(PhotoShootDialogSave.IMAGE_PATH);
		// These eight bytes are the fixed PNG signature, so the cached shot is a real PNG and not
		// some other encoding.
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[0..8]);
		// Under the PNG standard, the IHDR chunk stores width at byte 16 and height at byte 20, so
		// the shot has the screen's full resolution.
		Assert.Equal(UnityEngine.Screen.width, BigEndian(png, 16));
		Assert.Equal(UnityEngine.Screen.height, BigEndian(png, 20));
		PreviewQuad preview = GameRun.Field<PreviewQuad>(photo, "m_PreviewQuad");
		Assert.True(preview.gameObject.activeSelf);
		Assert.False(screen.cameraButton.gameObject.activeSelf);

		save.OnCancel();
		Assert.True(GameRun.Until(() => !File.Exists(PhotoShootDialogSave.IMAGE_PATH)));
		Assert.False(preview.gameObject.activeSelf);
		Assert.True(screen.cameraButton.gameObject.activeSelf);

		// The end dialog's no keeps the photo screen open.
		screen.backButton.onClick.Invoke();
		GameRun.Opened<PhotoShootDialogEnd>().OnCancel();
		// The condition is never true, so Until runs out its one-second limit and gives a
		// dismissed dialog time to act before the checks.
		GameRun.Until(() => false, 1f);
		Assert.True(photo != null && back.isPlaying);
		screen.backButton.onClick.Invoke();
		GameRun.Opened<PhotoShootDialogEnd>().OnOk();
		// Unity's overloaded equality makes a destroyed PhotoShoot compare equal to null, so this
		// waits for the screen to be torn down.
		Assert.True(GameRun.Until(() => photo == null));
		Assert.False(back.isPlaying);
		Assert.Equal(footer, FooterManager.instance.currType);
	}

	[Fact]
	public void TogglesTurnTheCameraFlipTheBackgroundAndSwitchTheFeedOn()
	{
		Detail();
		// The option's camera reverse opens the photo upside down.
		GameDataManager.instance.optionSettingData.CameraReverse = true;
		PhotoShoot photo = Open();
		// The option is cleared right after Open, so the 180-degree rotations below can only come
		// from what was applied when the screen opened.
		GameDataManager.instance.optionSettingData.CameraReverse = false;
		UIPlaceUiPhoto screen = Screen(photo);
		UIPlaceUiPhoto shot = GameRun.Field<UIPlaceUiPhoto>(photo, "m_UiPlacePhoto");
		Assert.Equal(180f, screen.arBackground.transform.eulerAngles.z, 3);
		Assert.Equal(180f, shot.normalBackground.transform.eulerAngles.z, 3);
		screen.upsideDownToggle.isOn = true;
		screen.upsideDownToggle.isOn = false;
		// Switching upside-down on and then off leaves the background at the 180 degrees the
		// option set.
		Assert.Equal(180f, screen.arBackground.transform.eulerAngles.z, 3);

		// The inside camera: the front feed plays, the back one stops and is kept.
		WebCamTexture back = GameRun.Field<WebCamTexture>(photo, "m_WebCamTextureOutside");
		screen.insideCameraToggle.isOn = true;
		WebCamTexture front = GameRun.Field<WebCamTexture>(photo, "m_WebCamTextureInside");
		Assert.Equal("Front Camera", front.deviceName);
		Assert.True(front.isPlaying);
		Assert.False(back.isPlaying);
		Assert.Same(front, shot.arBackground.material.mainTexture);
		screen.insideCameraToggle.isOn = false;
		// The same back texture instance comes back, showing that turning the camera over keeps
		// the feed rather than creating a new one.
		Assert.Same(back, GameRun.Field<WebCamTexture>(photo, "m_WebCamTextureOutside"));
		Assert.True(back.isPlaying);
		Assert.False(front.isPlaying);

		// AR shows the camera's feed in place of the plain background.
		screen.arToggle.isOn = true;
		Assert.True(shot.arBackground.gameObject.activeSelf);
		Assert.False(shot.normalBackground.gameObject.activeSelf);
		screen.arToggle.isOn = false;
		Assert.False(shot.arBackground.gameObject.activeSelf);
		Assert.True(shot.normalBackground.gameObject.activeSelf);
	}

	[Fact]
	public void WithArOffTurningTheCameraKeepsThePlainBackground()
	{
		Detail();
		UIPlaceUiPhoto screen = Screen(Open());
		screen.arToggle.isOn = true;
		screen.arToggle.isOn = false;
		screen.insideCameraToggle.isOn = true;
		// The inside camera switch follows the AR toggle's off state and does not bring the feed
		// background back.
		Assert.False(screen.arBackground.gameObject.activeSelf);
		Assert.True(screen.normalBackground.gameObject.activeSelf);
	}

	[Fact]
	public void CharacterIsDraggedAndPinchedAndThePhotoCopyFollows()
	{
		Detail();
		PhotoShoot photo = Open();
		GameObject matsu = null;
		Assert.True(GameRun.Until(() => (matsu = GameRun.Field<GameObject>(photo, "m_ScreenMatsu")) != null));
		GameObject copy = GameRun.Field<GameObject>(photo, "m_PhotoMatsu");
		EventTrigger area = matsu.GetComponentInChildren<Image>().GetComponent<EventTrigger>();
		Vector3 start = matsu.transform.localPosition;

		PointerEventData drag = new PointerEventData(null);
		drag.position = new Vector2(300f, 200f);
		drag.delta = new Vector2(30f, -20f);
		area.OnDrag(drag);
		// A single-pointer drag moves the character by exactly the event's delta, here 30 right
		// and 20 down.
		Assert.Equal(start + new Vector3(30f, -20f, 0f), matsu.transform.localPosition);
		GameRun.Until(() => false, 0.1f);
		Vector3 offset = GameRun.Field<GameObject>(photo, "m_PhotoObject").transform.position;
		// After a short wait, the photo copy sits at the character's world position plus the photo
		// object's position.
		Assert.Equal(matsu.transform.position + offset, copy.transform.position);

		// Two fingers 50 apart move to 100 apart: the character doubles and does not move.
		Input.touches = new[]
		{
			new Touch { position = new Vector2(100f, 100f), deltaPosition = new Vector2(-25f, 0f) },
			new Touch { position = new Vector2(200f, 100f), deltaPosition = new Vector2(25f, 0f) },
		};
		Vector3 scale = matsu.transform.localScale;
		Vector3 at = matsu.transform.localPosition;
		// Worked example: the fingers came from 125 and 175, which is 50 apart, and now stand at
		// 100 and 200, which is 100 apart, a ratio of 2.
		area.OnDrag(drag);
		Host.Step();
		// The touches are cleared so that the next step does not pinch again.
		Input.touches = new Touch[0];
		Assert.Equal(at, matsu.transform.localPosition);
		Assert.Equal(scale * 2f, matsu.transform.localScale);
		Host.Step();
		// The copy's scale is checked only after one more step, so it matches the character a step
		// later.
		Assert.Equal(scale * 2f, copy.transform.localScale);
	}

	[Fact]
	public void OnThePhoneShareSendsTheShotAndSaveWritesAPngThatTheGalleryScans()
	{
		Detail();
		Screen(Open()).cameraButton.onClick.Invoke();
		PhotoShootDialogSave save = GameRun.Opened<PhotoShootDialogSave>();
		save.OnShare();
		Assert.EndsWith("！", SocialConnector.SocialConnector.sharedText);
		Assert.Equal(PhotoShootDialogSave.IMAGE_PATH, SocialConnector.SocialConnector.sharedImagePath);

		save.OnOk();
		SystemDialogOk done = GameRun.Opened<SystemDialogOk>();
		Assert.Equal("写真を保存しました", GameRun.Field<Text>(done, "m_Text").text);
		string file = PhotoProc.scannedFile;
		// The saved file sits in a folder directly below the external path.
		Assert.Equal(PhotoProc.GetExtPath(), Path.GetDirectoryName(Path.GetDirectoryName(file)));
		Assert.Matches(@"^soltazo_[\d-]+\.png$", Path.GetFileName(file));
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(file)[0..8]);
		// Its OK closes the save dialog too.
		done.OnOk();
		Assert.True(GameRun.Until(() => save == null));
	}

	/// <summary>
	/// This reads four bytes as a big-endian integer; for example, the bytes 0, 0, 7, 128 give (7
	/// &lt;&lt; 8) | 128 = 1920.
	/// </summary>
	static int BigEndian(byte[] b, int at)
	{
		return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
	}
}
