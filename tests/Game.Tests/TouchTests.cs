using UnityEngine;
using Xunit;

/// <summary>
/// Touch on the ops map (engine stand-in devices): TouchManager, updated each frame as OpsMain does,
/// reports a tap on the map object under the pointer for one frame; a press that turned the camera
/// through TwoXOrbitGesture is no tap, nor is one while touch is switched off.
/// </summary>
public class TouchTests
{
	// The ops managers, a camera orbiting the avatar, and a map object with a collider at the avatar.
	static Camera OpenMap(out MapObject spot)
	{
		Host.Reset();
		Host.unpaced = true;
		Host.RegisterScene(900, typeof(MoveSpeedManager), typeof(OpsManager), typeof(MapObjectManager), typeof(TouchManager));
		Host.LoadScene(900);
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<TwoXOrbitGesture>().target = OpsManager.instance.moveAvatar.transform;
		GameObject spotObject = new GameObject("spot");
		spotObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		spot = spotObject.AddComponent<MapObject>();
		// The ops screen takes input once the location is valid.
		Assert.True(Host.RunUntil(() => OpsManager.instance.isEnableOperateOps, 5f));
		return camera;
	}

	static void Frame()
	{
		Host.Step();
		TouchManager.instance.UpdateInput();
	}

	[Fact]
	public void TapOnAMapObjectIsReportedForOneFrame()
	{
		MapObject spot;
		Camera camera = OpenMap(out spot);
		Input.mousePosition = camera.WorldToScreenPoint(spot.transform.position);

		Input.SetMouseButton(0, true);
		Frame();
		Assert.True(TouchManager.instance.isPress);
		Assert.False(TouchManager.instance.isTouch);
		Input.SetMouseButton(0, false);
		Frame();
		Assert.True(TouchManager.instance.isTouch);
		Assert.Same(spot, TouchManager.instance.touchMapObject);
		Frame();
		Assert.False(TouchManager.instance.isTouch);
		Assert.Null(TouchManager.instance.touchMapObject);
	}

	[Fact]
	public void PressThatTurnsTheCameraOrWhileTouchIsOffIsNoTap()
	{
		MapObject spot;
		Camera camera = OpenMap(out spot);
		Vector3 centre = camera.WorldToScreenPoint(spot.transform.position);
		float yaw = camera.transform.eulerAngles.y;

		// Dragged a quarter turn around the avatar: the camera follows, the release is no tap.
		Input.mousePosition = centre + new Vector3(200f, 0f, 0f);
		Input.SetMouseButton(0, true);
		Frame();
		Frame();
		Input.mousePosition = centre + new Vector3(0f, 200f, 0f);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, camera.transform.eulerAngles.y)) > 45f);
		Assert.False(TouchManager.instance.isTouch);

		// A window open over the map switches touch off.
		TouchManager.instance.isEnabledTouch = false;
		Input.mousePosition = camera.WorldToScreenPoint(spot.transform.position);
		Input.SetMouseButton(0, true);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		Assert.False(TouchManager.instance.isTouch);
		Assert.Null(TouchManager.instance.touchMapObject);
	}
}
