using UnityEngine;
using Xunit;

/// <summary>
/// Touch on the ops map (engine stand-in devices): TouchManager, updated each frame by OpsMain, takes no
/// tap while the tutorial window holds touch off, and a press that turned the camera through the main
/// camera's TwoXOrbitGesture is no tap either.
/// </summary>
[Collection("Server")]
public class TouchTests
{
	public TouchTests(GameServerFixture server)
	{
	}

	[Fact]
	public void PressThatTurnsTheCameraOrWhileTouchIsOffIsNoTap()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Tutorial tutorial = GameRun.Opened<Tutorial>();
		// The tutorial's window holds touch off: a tap over the map is not taken.
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
		Assert.False(TouchManager.instance.isTouch);
		Assert.True(GameRun.Until(() => OpsManager.instance.isValidLocation));
		OpsTests.TapThrough(tutorial);

		MatsuObject matsu = null;
		Assert.True(GameRun.Until(() => (matsu = MapObjectManager.instance.matsuList.Find(m => GameRun.Field<GameObject>(m, "m_DispObject").activeSelf)) != null));
		Vector3 to = matsu.transform.position - OpsManager.instance.moveAvatar.transform.position;
		OpsTests.Drag(200f, 0f, Mathf.DeltaAngle(Camera.main.transform.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg));
		float yaw = Camera.main.transform.eulerAngles.y;
		// Pressed on the matsu, dragged a quarter turn around the avatar and back: the camera followed both
		// ways, and the release over the matsu is no tap.
		Vector3 centre = Camera.main.WorldToScreenPoint(OpsManager.instance.moveAvatar.transform.position);
		float radius = Vector3.Distance(Camera.main.WorldToScreenPoint(matsu.transform.position), centre);
		OpsTests.Drag(radius, 90f, 0f, 90f);
		Assert.InRange(Mathf.DeltaAngle(yaw, Camera.main.transform.eulerAngles.y), -1f, 1f);
		Assert.False(GameRun.Until(() => Host.currentScene != (int)SceneId.Ops, 2f));
		Assert.True(TouchManager.instance.isEnabledTouch);
	}
}
