using UnityEngine;
using Xunit;

/// <summary>
/// Map positions (GO Map, GPSEncoder and Online Maps stand-ins): OpsManager turns the GPS location into
/// the player's world position, where objects placed by latitude and longitude meet it; the distance to
/// a dispatched matsu, which skill conditions check, is in metres from its place on its route.
/// </summary>
public class MapTests
{
	[Fact]
	public void PlayerPositionFollowsTheLocationAndMeetsObjectsPlacedThere()
	{
		Host.Reset();
		Host.unpaced = true;
		Input.location.SetPosition(35.0f, 139.0f);
		Host.RegisterScene(903, typeof(MoveSpeedManager), typeof(OpsManager));
		Host.LoadScene(903);
		OpsManager ops = OpsManager.instance;

		// The first fix is the world origin, and the previous position starts there too.
		Assert.True(Host.RunUntil(() => ops.isValidLocation, 5f));
		Assert.Equal(Vector3.zero, ops.playerPosition);
		Assert.Equal(Vector3.zero, ops.playerPositionPrev);

		Input.location.SetPosition(35.001f, 139.001f);
		Assert.True(Host.RunUntil(() => ops.playerPosition != Vector3.zero, 5f));
		Assert.Equal(Vector3.zero, ops.playerPositionPrev);
		Assert.Equal(35.001f, (float)ops.playerLatitude);
		Assert.Equal(139.001f, (float)ops.playerLongitude);
		Assert.True(ops.playerPosition.x > 0f && ops.playerPosition.z > 0f);
		// Where MapObjectGenerater puts a spot at the player's latitude and longitude, and where a
		// matsu saved there (MatsuObject) comes back.
		Vector3 placed = GPSEncoder.GPSToUCS(35.001f, 139.001f);
		Assert.True(Vector3.Distance(placed, ops.playerPosition) < 0.01f);
		Assert.Equal(35.001f, GPSEncoder.USCToGPS(ops.playerPosition).x, 4);
	}

	[Fact]
	public void DispatchedMatsuDistanceIsMetresFromItsPlaceOnTheRoute()
	{
		DispatchMatsuData walk = new DispatchMatsuData();
		walk.start_lat = 35.0;
		walk.start_lng = 139.0;
		walk.target_lat = 35.02;
		walk.target_lng = 139.0;
		walk.dist = 2000;

		// Halfway along: 0.01 degree of latitude, about 1112 m, from a player at the start.
		walk.cur_pos = 1000;
		Assert.InRange(MoveSpeedManager.DistanceBetweenPlayerToDispatchMatsu(35.0, 139.0, walk), 1100, 1125);
		// Past the goal it stays at the goal.
		walk.cur_pos = 5000;
		Assert.InRange(MoveSpeedManager.DistanceBetweenPlayerToDispatchMatsu(35.0, 139.0, walk), 2210, 2240);
	}
}
