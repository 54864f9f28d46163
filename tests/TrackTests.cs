/*
 * Checks driving on FinalTrack with the player's car: the spawn, the camera and HUD following it,
 * the time-scale slider, throttle, gears, boost, reset and respawn, camera views, HUD units, and
 * stunt scoring. Each test enters the track through Play.Track, optionally clicks a menu option on
 * the spawn frame, then sets input axes or held buttons and runs frames before reading the car's
 * state. Car finds the car's VehicleParent and Text reads a HUD text mesh, both by object name.
 */
using System;
using UnityEngine;
using Xunit;

public class TrackTests
{
	static VehicleParent Car() { return Play.Get<VehicleParent>("suv"); }
	static string Text(string name) { return Play.Get<TextMesh>(name).text; }

	[Fact]
	public void ChosenCarSpawnsWithCameraAndHudFollowingIt()
	{
		Play.Track();
		var car = Host.Find("suv(Clone)");
		Assert.NotNull(car);
		Assert.Same(car.transform, Play.Get<CameraScript>("Main Camera").target);
		Assert.True(Host.Find("HUD").activeInHierarchy);
		Assert.Same(car.transform, Play.Get<HUDScript>("HUD").target);
		Assert.Contains("\"Time Scale\"", Play.Run("gui"));
	}

	[Fact]
	public void TimeScaleSliderRestartAndFallLimit()
	{
		Play.Track();
		// The click at 89.6 90 sets the time-scale slider to 0.5, and the fixed step must follow
		// to 0.005.
		Play.Run("click 89.6 90", "frames 1");
		Assert.Equal(0.5f, Time.timeScale, 2);
		Assert.Equal(0.005f, Time.fixedDeltaTime, 4);
		// A y of -301 is past the fall limit, so within one frame the car must be back at the
		// spawn point (0, 7, 0).
		Host.Find("suv").transform.position = new Vector3(0, -301, 50);
		Play.Run("frames 1");
		Assert.Equal(new Vector3(0, 7, 0), Host.Find("suv").transform.position);
		// Restart reloads level 1 and resets the time scale to 1, and the list then holds a single
		// spawned car, not a second clone.
		Play.Run("hold Restart", "frames 3");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("Loading level 1 (FinalTrack)", Play.Run("log"));
		Assert.Contains("suv(Clone)\n1 objects", Play.Run("list (Clone)").Replace("\r", ""));
	}

	[Fact]
	public void ThrottleBrakeReverseAndSteering()
	{
		Play.Track();
		Play.Run("axis Accel 1", "frames 300");
		var car = Car();
		Assert.True(car.forwardSpeed > 15);
		Assert.True(car.gear > 1);
		Assert.True(car.transform.position.z > 40);
		// 2.237 converts m/s to mph; at 20 m/s the reading would be the rounded 44.74, "45".
		Assert.Equal(Mathf.Round(car.forwardSpeed * 2.237f).ToString(), Text("speedometer"), StringComparer.Ordinal);
		Assert.Equal(car.gear.ToString(), Text("gear"));
		Play.Run("axis Accel -1", "frames 60");
		// Pulling back on Accel while still rolling forward brakes with no drive; only once the
		// car has stopped does it go into reverse, gear -1, shown as "R".
		Assert.True(car.forwardSpeed < 10 && car.brake > 0 && car.drive == 0);
		Play.Run("frames 240");
		Assert.Equal(-1, car.gear);
		Assert.True(car.forwardSpeed < -1);
		Assert.Equal("R", Text("gear"));
		Play.Run("axis Accel 1");
		while (car.forwardSpeed < -1) Play.Run("frames 1");
		Play.Run("axis Accel 0", "frames 2");
		Assert.Equal(0, car.gear);
		Assert.Equal("N", Text("gear"));
		Play.Run("axis Accel 1", "axis Horizontal 1", "frames 150");
		float yaw = car.transform.eulerAngles.y;
		// A positive Horizontal axis turns the car right, so its yaw grows from 0; the range 20 to
		// 180 degrees leaves room for how far it gets in 150 frames.
		Assert.InRange(yaw, 20, 180);
	}

	[Fact]
	public void ManualGearsShiftOnlyWithTheButtons()
	{
		// The extra click at 100 420 on the spawn frame switches to manual shifting, which the
		// autoShift check confirms.
		Play.Track(1205, 75, false, "click 100 420", "frames 1");
		var car = Car();
		Assert.False(car.autoShift);
		Play.Run("axis Accel 1", "frames 60");
		// In manual mode the car stays in neutral and does not move under throttle until it is
		// shifted up.
		Assert.Equal(0, car.gear);
		Assert.True(car.forwardSpeed < 0.1f);
		// Two up-shift presses, each held for one frame and then released, must take it from gear
		// 0 to 2.
		Play.Run("hold UpShift", "frames 1", "release UpShift", "hold UpShift", "frames 1", "release UpShift", "frames 120");
		Assert.Equal(2, car.gear);
		Assert.True(car.forwardSpeed > 3);
		Play.Run("hold DownShift", "frames 1", "release DownShift", "frames 1");
		Assert.Equal(1, car.gear);
	}

	[Fact]
	public void BoostPushesAndBurnsByType()
	{
		Play.Track();
		var car = Car();
		Play.Run("axis Accel 1", "frames 60");
		float before = car.forwardSpeed;
		Play.Run("hold Boost", "frames 60");
		Assert.True(car.boosting);
		Assert.InRange(car.boost, 0.45f, 0.55f);
		Assert.True(car.forwardSpeed - before > 10);
		Play.Run("release Boost", "frames 1");
		Assert.False(car.boosting);
		Play.Run("hold Boost", "frames 1");
		Assert.True(car.boosting); // type 0 starts from a part-full tank

		car.boostType = 2;
		Play.Run("release Boost", "frames 1", "hold Boost", "frames 1");
		Assert.False(car.boosting); // types 1, 2 and 4 start only from a full tank
		// Filling the tank while the button is still held starts the boost on the next frame.
		car.boost = 1;
		Play.Run("frames 1");
		Assert.True(car.boosting);
	}

	[Fact]
	public void ResetAndRespawnPlaceTheCarStill()
	{
		Play.Track();
		Play.Run("axis Accel 1", "axis Horizontal 0.4", "frames 90", "axis Accel 0");
		var car = Car();
		Vector3 at = car.transform.position;
		float yaw = car.transform.eulerAngles.y;
		// The 50-degree roll gives Reset something to correct: it must stand the car upright, keep
		// its heading within a degree, lift it 0.8 to 1.6 m and stop it.
		car.transform.rotation = Quaternion.Euler(0, yaw, 50);
		Play.Run("hold Reset", "frames 1");
		Assert.InRange(car.transform.position.y, at.y + 0.8f, at.y + 1.6f);
		Assert.True(Vector3.Dot(car.transform.up, Vector3.up) > 0.999f);
		Assert.InRange(car.transform.eulerAngles.y, yaw - 1, yaw + 1);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
		Play.Run("hold Respawn", "frames 1");
		// Respawn instead returns the car to the spawn point (0, 7, 0), the same spot as the fall
		// reset.
		Assert.Equal(new Vector3(0, 7, 0), car.transform.position);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
	}

	[Fact]
	public void ChaseCameraFollowsAndSwitchesViews()
	{
		Play.Track();
		Play.Run("axis Accel 1", "frames 120");
		var car = Host.Find("suv").transform;
		var cam = Host.Find("Main Camera").transform;
		// The chase camera must stay 4 to 12 m behind the car along z and more than 1 m above it.
		Assert.InRange(car.position.z - cam.position.z, 4, 12);
		Assert.True(cam.position.y > car.position.y + 1);
		Play.Run("hold Fire2", "frames 60");
		// Holding Fire2 gives the rear view: the camera moves ahead of the car and faces against
		// its heading.
		Assert.True(cam.position.z > car.position.z && Vector3.Dot(cam.forward, car.forward) < 0);
		Play.Run("release Fire2", "hold Camera Mode", "frames 1");
		Assert.True(Play.Get<CameraScript>("Main Camera").mode);
		Play.Run("hold Camera Pos", "frames 2");
		// Camera Pos parents the camera to the car at the car's camForward offset.
		Assert.Same(car, cam.parent);
		Assert.Equal(Car().camForward, cam.localPosition);
	}

	[Fact]
	public void ChaseCameraIsKeptOutOfWalls()
	{
		Play.Track();
		Play.Run("axis Accel 1", "frames 60", "axis Accel 0", "frames 1");
		var cam = Host.Find("Main Camera").transform;
		var wall = new GameObject("Wall");
		wall.transform.position = cam.position;
		// The box is 2 deep, so its faces lie 1 m either side of the camera's old z; one frame
		// later the camera must sit on the face toward the car, at z + 1, to one decimal.
		wall.AddComponent<BoxCollider>().size = new Vector3(20, 20, 2);
		Play.Run("frames 1");
		Assert.Equal(wall.transform.position.z + 1, cam.position.z, 1);
	}

	[Fact]
	public void HudShowsMetricUnitsAndResizes()
	{
		// The click at 100 660 picks metric units, and 3.599 turns m/s into the km/h shown, so 10
		// m/s reads "36".
		Play.Track(1205, 75, false, "click 100 660", "frames 1");
		Play.Run("axis Accel 1", "frames 120");
		Assert.Equal(Mathf.Round(Car().forwardSpeed * 3.599f).ToString(), Text("speedometer"));
		// The click at 89.6 170 sets the HUD size slider, which must give the HUD camera an
		// orthographic size of 4.5.
		Play.Run("click 89.6 170", "frames 1");
		Assert.Equal(4.5f, Play.Get<Camera>("HUD Camera").orthographicSize, 2);
	}

	[Fact]
	public void DriftAndJumpScoreAndRefillBoost()
	{
		Play.Track();
		var car = Car();
		// 300 frames at full throttle build speed, then half-right steering with the e-brake held
		// makes a drift over 45 frames.
		Play.Run("axis Accel 1", "frames 300", "axis Horizontal 0.5", "hold EBrake", "frames 45");
		Assert.True(car.drifting);
		Assert.StartsWith("Drift: ", Text("stuntScore"));
		car.boost = 0.5f;
		float drift = car.driftDist;
		Play.Run("release EBrake", "axis Horizontal 0", "axis Accel 0", "frames 120");
		// Once the drift ends, its distance is added to the score and some boost is refilled; a
		// tempScore of 0 means nothing is left pending.
		Assert.True(car.score >= drift);
		Assert.True(car.boost > 0.5f);
		Assert.Equal(0, car.tempScore);

		// straight over the ramp from just before it
		car.transform.position = new Vector3(0, 0.6f, 160);
		car.transform.rotation = Quaternion.identity;
		car.rigidbody.velocity = new Vector3(0, 0, 25);
		car.rigidbody.angularVelocity = Vector3.zero;
		float score = car.score;
		Play.Run("axis Accel 1", "frames 105");
		Assert.False(car.oneGrounded);
		Assert.StartsWith("Jump: ", Text("stuntScore"));
		Play.Run("frames 120");
		// Landing adds the jump to the score, more than 10 points.
		Assert.True(car.score > score + 10);
	}

	[Fact]
	public void CoBoostChainsAndACrashDropsTheStunt()
	{
		Play.Track();
		var car = Car();
		// With boost type 1, the jump collects tempBoost in the air, and landing turns it into one
		// step of boostChain.
		car.boostType = 1;
		car.transform.position = new Vector3(0, 0.6f, 160);
		car.rigidbody.velocity = new Vector3(0, 0, 25);
		Play.Run("axis Accel 1", "frames 105");
		Assert.True(car.tempBoost > 0);
		Play.Run("frames 120");
		Assert.Equal(1, car.boostChain);
		Assert.Equal(0, car.tempBoost);

		car.transform.position = new Vector3(0, 0.6f, 160);
		car.rigidbody.velocity = new Vector3(0, 0, 25);
		Play.Run("frames 105");
		Assert.True(car.tempScore > 0);
		// Turning the car upside down while a jump score is pending is a crash: the hit sound
		// plays and both the pending score and the chain drop to 0.
		car.transform.rotation = Quaternion.Euler(0, 0, 180);
		Play.Run("frames 1");
		Assert.True(car.crashing);
		Assert.True(car.hitSource.isPlaying);
		Assert.Equal(0, car.tempScore);
		Assert.Equal(0, car.boostChain);
	}
}
