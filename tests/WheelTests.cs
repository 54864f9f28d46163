/*
 * Checks the wheel effects on FinalTrack: skid marks and screech under the e-brake, tires popped
 * by spikes, the slowdown and lift from water, and the outline drawn for a selected wheel. Place
 * puts the car at a chosen spot, level and facing +z with a set speed and no spin, so each run
 * starts from a known motion before frames are stepped.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WheelTests
{
	static VehicleParent Car() { return Play.Get<VehicleParent>("suv"); }
	static GameObject[] Marks() { return Engine.SceneObjects.Where(o => o.name.StartsWith("tiremark")).ToArray(); }
	static void Place(float x, float z, float speed)
	{
		var car = Car();
		car.transform.position = new Vector3(x, 0.6f, z);
		car.transform.rotation = Quaternion.identity;
		car.rigidbody.velocity = new Vector3(0, 0, speed);
		car.rigidbody.angularVelocity = Vector3.zero;
	}

	[Fact]
	public void EBrakeLeavesASkidMarkThatFadesAndGoes()
	{
		Play.Track();
		Play.Run("frames 30");
		Place(0, 10, 16);
		Play.Run("hold EBrake", "frames 60");
		var marks = Marks();
		Assert.NotEmpty(marks);
		// A mark with more than 10 vertices has been extended over several frames, not just
		// started.
		Assert.Contains(marks, m => m.GetComponent<MeshFilter>().mesh.vertices.Length > 10);
		Assert.True(Play.Get<AudioSource>("screech_RL").isPlaying);
		while (!marks.All(m => m.GetComponent<TireMarkScript>().done)) Play.Run("frames 1");
		Assert.True(Car().forwardSpeed < 0.5f);
		Assert.False(Play.Get<AudioSource>("screech_RL").isPlaying);
		Play.Run("release EBrake", "frames 580");
		// Assert.True(m) uses the Object's bool conversion: all marks must still exist 580 frames
		// later, the last one must have faded below half alpha 20 frames after that, and all must
		// be gone 60 frames on.
		Assert.All(marks, m => Assert.True(m));
		Play.Run("frames 20");
		var mark = marks.Last().GetComponent<MeshFilter>().mesh;
		Assert.True(mark.colors.Max(c => c.a) < 0.5f);
		Play.Run("frames 60");
		Assert.All(marks, m => Assert.False(m));
	}

	[Fact]
	public void SpikesPopATireWithSparksAndFixTireRestoresIt()
	{
		Play.Track();
		// The run from z 125 at 15 must cross the spikes within 90 frames and pop the rear-left
		// tire.
		Place(0, 125, 15);
		Play.Run("frames 90");
		var wheel = Play.Get<CarWheelScript>("wheel_RL");
		var col = Play.Get<CarWheelColScript>("wheelcol_RL");
		var wheelCol = Play.Get<WheelCollider>("wheelcol_RL");
		Assert.True(wheel.popped);
		Assert.False(wheel.tire.gameObject.activeSelf);
		// A popped tire hides its model, shrinks the collider to 0.3 and cuts grip to 0.4; FixTire
		// restores the 0.45 radius, grip 1 and a wide collider twice that radius, 0.9, high.
		Assert.Equal(0.3f, wheelCol.radius);
		Assert.Equal(0.4f, col.grip);
		Assert.True(Play.Get<AudioSource>("popSound_RL").isPlaying);

		Play.Run("hold EBrake", "frames 20");
		Assert.True(Play.Get<ParticleSystem>("spark_RL").isPlaying);
		Vector3 holder = Host.Find("sparks_RL").transform.position;
		Assert.InRange((holder - wheel.transform.position).magnitude, 0, 0.6f);
		// The sparks holder must stay within 0.6 m of the wheel yet have no parent.
		Assert.True(Host.Find("sparks_RL").transform.parent == null);

		wheel.FixTire();
		Assert.False(wheel.popped);
		Assert.True(wheel.tire.gameObject.activeSelf);
		Assert.Equal(0.45f, wheelCol.radius);
		Assert.Equal(1f, col.grip);
		Assert.Equal(0.9f, col.wideCol.height, 3);
	}

	[Fact]
	public void WaterSlowsAndLiftsTheCar()
	{
		Play.Track();
		// The run at x 30 gives the dry speed; the same run at x 0 goes through water, which must
		// cost more than 3 in speed and lift the car above 0.8.
		Place(30, 80, 20);
		Play.Run("axis Accel 1", "frames 90");
		float dry = Car().forwardSpeed;
		Place(0, 80, 20);
		float highest = 0;
		bool wet = false;
		for (int i = 0; i < 90; i++)
		{
			Play.Run("frames 1");
			highest = Mathf.Max(highest, Car().transform.position.y);
			wet |= Car().inWater;
		}
		Assert.True(wet);
		Assert.True(Car().forwardSpeed < dry - 3);
		Assert.True(highest > 0.8f);
	}

	[Fact]
	public void SelectedWheelDrawsItsTireAndRimOutline()
	{
		Play.Track();
		string lines = Play.Run("select wheelcol_FL");
		// Each outline is 130 lines; the lines checked are the tire's edge across its width at
		// radius 0.45, 0.15 either side of centre, and the rim's at 0.3, 0.1 either side.
		Assert.Contains("white: 130 lines", lines);
		Assert.Contains("yellow: 130 lines", lines);
		var visual = Host.Find("wheel_FL").transform;
		Assert.Contains("  " + visual.TransformPoint(0, 0.45f, -0.15f) + " -> " + visual.TransformPoint(0, 0.45f, 0.15f), lines);
		Assert.Contains("  " + visual.TransformPoint(0, 0.3f, -0.1f) + " -> " + visual.TransformPoint(0, 0.3f, 0.1f), lines);
	}
}
