/*
 * Checks the computer cars on FinalTrack: that one follows its waypoints while its acceleration
 * climbs, that one fires timed shots, and that projectiles damage and knock cars. Each test enters
 * the track through Play.Track with the computer cars left active, then steps frames and reads
 * components by object name. Shoot takes a computer car's own projectile prefab, spawns it just
 * behind a chosen point and runs 20 frames, so each call is one finished hit. Count matches scene
 * objects by name prefix, so shots and wrecks are counted however their names end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	static int Count(string name) { return Engine.SceneObjects.Count(o => o.name.StartsWith(name)); }

	// Fires the computer car's own projectile at a target point from 6 m behind it.
	static void Shoot(string shooter, Vector3 at)
	{
		var prefab = Play.Get<EnemyCarController>(shooter).fire1;
		// The projectile starts 6 m back along z from the target, and the 20 frames that follow
		// give it time to arrive before the caller checks the result.
		Object.Instantiate(prefab, at - Vector3.forward * 6, Quaternion.identity);
		Play.Run("frames 20");
	}

	[Fact]
	public void ComputerCarChasesWaypointsWithClimbingAcceleration()
	{
		Play.Track(computerCars: true);
		var agent = Play.Get<NavMeshAgent>("computer suv");
		var car = Host.Find("computer suv").transform;
		float before = agent.acceleration;
		Play.Run("frames 1");
		// One frame raises the agent's acceleration by exactly 0.1; by the end of the test, after
		// 581 frames, it must sit at 50.
		Assert.Equal(before + 0.1f, agent.acceleration, 3);
		Vector3 second = Host.Find("next_target_2").transform.position, third = Host.Find("next_target_3").transform.position;
		float distance = Vector3.Distance(car.position, second);
		Play.Run("frames 30");
		Assert.True(Vector3.Distance(car.position, second) < distance);
		Play.Run("frames 150");
		Vector3 toThird = third - car.position;
		toThird.y = 0;
		// A dot product above 0.99 means the car's flat heading is within about 8 degrees of the
		// direction to the third waypoint, so it has passed the second and turned.
		Assert.True(Vector3.Dot(car.forward, toThird.normalized) > 0.99f);
		Play.Run("frames 400");
		Assert.Equal(50, agent.acceleration);
	}

	[Fact]
	public void ComputerCarFiresTwoShotsApartAtACarAhead()
	{
		Play.Track(computerCars: true);
		int first = 0, second = 0;
		// The loop stops at the second shot or after 40 frames, whichever comes first.
		for (int frame = 1; frame <= 40 && second == 0; frame++)
		{
			Play.Run("frames 1");
			int shots = Count("mgun");
			if (shots >= 1 && first == 0) first = frame;
			if (shots >= 2) second = frame;
		}
		Assert.True(first > 0);
		// The shots must be 11 to 13 frames apart, one frame either side of 12.
		Assert.InRange(second - first, 11, 13);
		Assert.Contains("rl_bullet", Play.Run("list rl_bullet"));
		Assert.DoesNotContain("no receiver", Play.Run("log"));
	}

	[Fact]
	public void RocketHitsLowerThePowerBarAndWreckTheCarOnce()
	{
		Play.Track(computerCars: true);
		var suv = Host.Find("computer suv");
		var bar = Host.Find("PowerBar").transform;
		// The bar starts at 0.5 and each hit takes 0.2: 0.5 becomes 0.3 after one hit, then 0.1,
		// and the third hit leaves it at 0 and makes the single wreck.
		Assert.Equal(0.5f, bar.localScale.x);
		Shoot("computer long car", suv.transform.position);
		Assert.Equal(0.3f, bar.localScale.x, 3);
		Assert.Equal(0, Count("wreck"));
		Shoot("computer long car", suv.transform.position);
		Shoot("computer long car", suv.transform.position);
		Assert.Equal(0f, bar.localScale.x);
		Assert.Equal(1, Count("wreck"));
		Assert.Same(suv.transform, Host.Find("wreck").transform.parent);
		// A fourth hit on the wrecked car must not add a second wreck.
		Shoot("computer long car", suv.transform.position);
		Assert.Equal(1, Count("wreck"));
		Vector3 at = suv.transform.position;
		Play.Run("frames 60");
		Assert.False(suv.GetComponent<NavMeshAgent>().enabled);
		// The wreck stays put: its agent is off and its position unchanged 60 frames later.
		Assert.Equal(at, suv.transform.position);
		Assert.DoesNotContain("no receiver", Play.Run("log"));
	}

	[Fact]
	public void ShotsKnockThePlayerUpAndCutItsPower()
	{
		Play.Track(computerCars: true);
		var car = Play.Get<VehicleParent>("suv(Clone)");
		// Aimed 0.45 m above the car; one hit must throw it above 1.5 m while its ignition stays
		// on.
		Shoot("computer suv", car.transform.position + Vector3.up * 0.45f);
		Assert.True(car.transform.position.y > 1.5f);
		Assert.True(car.ignition);
		// Each round puts the car back at rest at the same spot and shoots again, for at most 30
		// shots, until the ignition goes off.
		for (int i = 0; i < 30 && car.ignition; i++)
		{
			car.transform.position = new Vector3(0, 0.6f, 0);
			car.rigidbody.velocity = Vector3.zero;
			Shoot("computer suv", car.transform.position + Vector3.up * 0.45f);
		}
		Assert.False(car.ignition);
		car.transform.position = new Vector3(40, 0.6f, 0);
		car.rigidbody.velocity = Vector3.zero;
		Play.Run("axis Accel 1", "frames 120");
		// With the ignition off, 120 frames of full throttle must leave it nearly still.
		Assert.True(car.forwardSpeed < 0.5f);
	}
}
