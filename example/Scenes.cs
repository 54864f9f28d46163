// The game's two levels, built in code the way the editor would have saved them. Art is left out:
// textures, meshes, materials and sounds are blank placeholders.
using System;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Each level gets a name and an index, so Application.LoadLevel can ask for either. Host.Start
	/// loads index 0.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterLevel("Menu", 0, Menu);
		Engine.RegisterLevel("FinalTrack", 1, FinalTrack);
	}

	/// <summary>
	/// The parent is set before localPosition so the position is relative to the parent. A root
	/// object gets it as a world position.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 position)
	{
		var o = new GameObject(name);
		if (parent != null) o.transform.parent = parent;
		o.transform.localPosition = position;
		return o;
	}

	/// <summary>
	/// The optional set callback runs right after the component is added. Engine.LoadLevel wakes
	/// root objects only after the whole builder returns, so values set in a level builder are in
	/// place by then.
	/// </summary>
	static T Add<T>(GameObject o, Action<T> set = null) where T : Component, new()
	{
		T c = o.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	static Texture Blank(string name, int width, int height) { return new Texture2D(width, height) { name = name }; }
	/// <summary>
	/// Each sound is a child object of its own, with an AudioSource whose clip is a named empty
	/// placeholder.
	/// </summary>
	static AudioSource Sound(string name, Transform parent) { return Add<AudioSource>(Make(name, parent, Vector3.zero), s => s.clip = new AudioClip { name = name }); }
	static Renderer Shown(GameObject o) { return Add<Renderer>(o, r => r.material = new Material { name = o.name }); }

	static void Menu()
	{
		Add<Camera>(Make("Main Camera", null, new Vector3(0, 1, -10)));
		Add<MainMenu>(Make("Menu", null, Vector3.zero), m =>
		{
			m.BackgroundTexture = Blank("BackgroundTexture", 1280, 800);
			m.title = Blank("title", 800, 300);
			m.sel_mode = Blank("sel_mode", 1280, 200);
			m.select = Blank("select", 120, 60);
			m.selected = Blank("selected", 120, 60);
			// Type.GetFields with no flags returns public fields only, so every public GUIStyle
			// field of MainMenu gets a style named after that field.
			foreach (var f in typeof(MainMenu).GetFields())
				if (f.FieldType == typeof(GUIStyle)) f.SetValue(m, new GUIStyle { name = f.Name });
		});
		Add<AdmobInterstitial>(Make("Ads", null, Vector3.zero));
	}

	static BoxCollider Box(string name, Vector3 position, Vector3 size, Quaternion rotation)
	{
		// The rotation is applied after the position, about the box's own center. The collider is
		// returned so callers can mark it as a trigger, set a tag or reach its object.
		var o = Make(name, null, position);
		o.transform.rotation = rotation;
		return Add<BoxCollider>(o, b => b.size = size);
	}

	static void FinalTrack()
	{
		// The ground is 1 thick centered at -0.5, so its top is at y 0, and it spans z -250 to
		// 550. The road top is at -0.04 + 0.05 = 0.01, just above the ground.
		Box("Ground", new Vector3(0, -0.5f, 150), new Vector3(300, 1, 800), Quaternion.identity);
		Box("Road", new Vector3(0, -0.04f, 150), new Vector3(10, 0.1f, 600), Quaternion.identity);
		// The water trigger covers z 90 to 110 across the road's 10 width, sits on layer 4, and
		// carries a sideways flow along +x.
		var water = Box("Water", new Vector3(0, 0, 100), new Vector3(10, 1, 20), Quaternion.identity);
		water.isTrigger = true;
		water.gameObject.layer = 4;
		Add<WaterScript>(water.gameObject, w => w.flow = new Vector3(1, 0, 0));
		Box("Spikes", new Vector3(0, 0, 140), new Vector3(10, 0.1f, 2), Quaternion.identity).tag = "Spikes";
		// Euler(-12, 0, 0) tips the +z end upward. With half length 6 and half thickness 0.5, the
		// top near edge sits at 0.76 - 6·sin12° + 0.5·cos12° ≈ 0.00, level with the ground. The
		// far top edge reaches about 2.5.
		Box("Ramp", new Vector3(0, 0.76f, 190), new Vector3(8, 1, 12), Quaternion.Euler(-12, 0, 0));

		var cam = Make("Main Camera", null, new Vector3(0, 3, -8));
		Add<Camera>(cam);
		Add<CameraScript>(cam);
		Add<CameraInfo>(cam);
		// The camera carries a small 0.5-unit trigger box as well as its camera scripts.
		Add<BoxCollider>(cam, b => { b.isTrigger = true; b.size = Vector3.one * 0.5f; });

		var hud = Hud();
		// The tire mark is a prefab: it stays out of the scene and carries its mesh, renderer and
		// mark materials.
		var mark = Engine.Prefab(Make("tiremark", null, Vector3.zero));
		Add<MeshFilter>(mark);
		Shown(mark);
		Add<TireMarkScript>(mark, t => { t.rimMaterial = new Material { name = "rim mark" }; t.smoothTexture = new Texture2D(64, 64) { name = "smooth mark" }; });

		Add<ControlScript>(Make("Control", null, Vector3.zero), c =>
		{
			// The five car prefabs are handed over in this order, together with the camera, HUD
			// and tire mark transforms.
			c.vehicles = new[] { Car("mustang"), Car("suv"), Car("yellow cab"), Car("white car"), Car("long car") };
			c.mainCam = cam.transform;
			c.hud = hud.transform;
			c.tireMarkObject = mark.transform;
		});

		// Waypoints in a loop around the start, the first just behind the player; the computer cars
		// start on the line to it, the suv's ray on the player's rearcol and the long one's on the
		// suv's rearcol.
		var waypoints = new[] { Waypoint("next_target_2", -1.8f, -8.6f), Waypoint("next_target_3", 25, 40), Waypoint("next_target_1", -25, 40) };
		var wreck = Engine.Prefab(Make("wreck", null, Vector3.zero));
		// Both projectiles are prefabs. The machine-gun shot has mass 1 and a 0.1-wide box, and
		// the rocket has mass 5 and a 0.2-wide box.
		var mgun = Projectile("mgun", 1, 0.1f);
		var rocket = Projectile("rl_bullet", 5, 0.2f);
		// The heading is (1, 0, 3)/√10, a unit vector about 18.4° right of +z. The long car starts
		// 30 units behind the suv on it, at about (-15.09, 0.95, -48.46).
		Vector3 line = new Vector3(0.3162f, 0, 0.9487f);
		ComputerCar("computer suv", new Vector3(-5.6f, 0.95f, -20), line, 10, mgun, waypoints, wreck);
		ComputerCar("computer long car", new Vector3(-5.6f, 0.95f, -20) - line * 30, line, 12, rocket, waypoints, wreck);
	}

	static Transform Waypoint(string name, float x, float z)
	{
		// Each waypoint is a 4-unit trigger cube centered 1 above the ground.
		var b = Box(name, new Vector3(x, 1, z), new Vector3(4, 4, 4), Quaternion.identity);
		b.isTrigger = true;
		return b.transform;
	}

	static GameObject Projectile(string name, float mass, float width)
	{
		var shot = Engine.Prefab(Make(name, null, Vector3.zero));
		Add<Rigidbody>(shot, r => r.mass = mass);
		// The collider is three times as long along z as it is wide, for example 0.1 × 0.1 × 0.3
		// for the machine-gun shot.
		Add<BoxCollider>(shot, b => b.size = new Vector3(width, width, width * 3));
		Add<AudioSource>(shot);
		Add<bullet_sript>(shot, b => { b.ShotClip = new AudioClip { name = name + " shot" }; b.ImpactClip = new AudioClip { name = name + " impact" }; });
		return shot;
	}

	// A computer car: body, frontcol and rearcol, a NavMeshAgent steered by sample_agent, and
	// EnemyCarController firing from two spawn points with a power bar.
	static void ComputerCar(string name, Vector3 position, Vector3 heading, float speed, GameObject shot, Transform[] waypoints, GameObject wreck)
	{
		// The car is turned to face along the heading. Its rigidbody is kinematic, so physics
		// forces do not move it.
		var car = Make(name, null, position);
		car.transform.rotation = Quaternion.LookRotation(heading);
		Add<Rigidbody>(car, r => { r.mass = 1000; r.isKinematic = true; });
		Add<BoxCollider>(car, b => { b.center = new Vector3(0, -0.1f, 0); b.size = new Vector3(1.8f, 0.7f, 4.2f); });
		foreach (var end in new[] { "frontcol", "rearcol" })
			Add<BoxCollider>(Make(end, car.transform, new Vector3(0, 0, end == "frontcol" ? 2.3f : -2.3f)), b => b.size = new Vector3(1.6f, 0.5f, 0.4f));
		Add<NavMeshAgent>(car, a => { a.speed = speed; a.acceleration = 0; });
		// The three waypoints go to sample_agent's targets in array order.
		Add<sample_agent>(car, a => { a.target1 = waypoints[0]; a.target2 = waypoints[1]; a.target3 = waypoints[2]; a.WreckagePrefab = wreck; });
		Add<EnemyCarController>(car, e =>
		{
			// Both guns fire the same projectile prefab. The spawn points sit 3.2 ahead, 0.5 to
			// either side, and the power bar floats 1.5 above, flattened by its scale.
			e.fire1 = e.fire2 = shot;
			e.FireSpawnPoint1 = Make("fire point 1", car.transform, new Vector3(-0.5f, -0.2f, 3.2f));
			e.FireSpawnPoint2 = Make("fire point 2", car.transform, new Vector3(0.5f, -0.2f, 3.2f));
			e.PowerBar = Make("PowerBar", car.transform, new Vector3(0, 1.5f, 0));
			e.PowerBar.transform.localScale = new Vector3(0.5f, 0.1f, 0.1f);
		});
	}

	static GameObject Hud()
	{
		// The HUD is built 100 below the track, with its own orthographic camera that sees 8 units
		// top to bottom (size 4 is half the height).
		var hud = Make("HUD", null, new Vector3(0, -100, 0));
		var cam = Add<Camera>(Make("HUD Camera", hud.transform, Vector3.zero), c => { c.orthographic = true; c.orthographicSize = 4; });
		// Each meter is a child object with a MeshFilter and a Renderer, and its transform goes to
		// HUDScript.
		Func<string, Transform> meter = name =>
		{
			var o = Make(name, hud.transform, Vector3.zero);
			Add<MeshFilter>(o);
			Shown(o);
			return o.transform;
		};
		Func<string, Transform> text = name => Add<TextMesh>(Make(name, hud.transform, Vector3.zero)).transform;
		var shade = Make("comboostMeterShade", hud.transform, Vector3.zero);
		var comboText = Make("comboostText", hud.transform, Vector3.zero);
		// The combo shade and text start inactive, so they stay hidden until something turns them
		// on.
		shade.SetActive(false);
		comboText.SetActive(false);
		Add<HUDScript>(hud, h =>
		{
			h.cam = cam;
			h.meters = meter("meters");
			h.boostMeter = meter("boostMeter");
			h.tempBoostMeter = meter("tempBoostMeter");
			h.rpmMeter = meter("rpmMeter");
			h.meterShade = meter("meterShade");
			h.meterBack = meter("meterBack");
			h.speedometer = text("speedometer");
			h.stuntScore = text("stuntScore");
			h.stuntScoreSmall = text("stuntScoreSmall");
			h.totalScore = text("totalScore");
			h.tempScore = text("tempScore");
			h.gear = text("gear");
			h.chainNumber = text("chainNumber");
			h.comboostMeter = new Mesh { name = "comboostMeter" };
			h.comboostMeterBack = new Mesh { name = "comboostMeterBack" };
			h.comboostMeterShade = shade;
			h.comboostText = comboText;
			h.boostColors = new[] { new Color(1, 0.5f, 0), new Color(0, 0.6f, 1), new Color(1, 0.2f, 0.2f), new Color(0.3f, 1, 0.3f), new Color(0.8f, 0.3f, 1) };
		});
		// The HUD is switched off only after HUDScript has all its fields. While it is inactive,
		// Engine's wake and frame passes skip its behaviours.
		hud.SetActive(false);
		return hud;
	}

	// A car prefab: body, sounds, norm, frontcol and rearcol, and four wheels (front steered, rear
	// driven with the e-brake).
	static GameObject Car(string name)
	{
		// The prefab root sits 0.6 up. Its body box is centered 0.45 above that root, and torque
		// 1400 and brake torque 4500 replace VehicleParent's defaults of 700 and 3000.
		var car = Engine.Prefab(Make(name, null, new Vector3(0, 0.6f, 0)));
		Add<Rigidbody>(car, r => r.mass = 1500);
		Add<BoxCollider>(car, b => { b.center = new Vector3(0, 0.45f, 0); b.size = new Vector3(1.8f, 0.7f, 4.2f); });
		var vehicle = Add<VehicleParent>(car);
		Add<CarImpactForce>(car);
		vehicle.norm = Make("norm", car.transform, Vector3.zero).transform;
		vehicle.engine = Sound("engine", car.transform);
		vehicle.hitSource = Sound("hit", car.transform);
		vehicle.torque = 1400;
		vehicle.brakeTorque = 4500;
		vehicle.camForward = new Vector3(0, 1.1f, 0.4f);
		vehicle.camBack = new Vector3(0, 1.1f, -0.4f);
		foreach (var end in new[] { "frontcol", "rearcol" })
			Add<BoxCollider>(Make(end, car.transform, new Vector3(0, 0.45f, end == "frontcol" ? 2.3f : -2.3f)), b => b.size = new Vector3(1.6f, 0.5f, 0.4f));
		vehicle.wheels = new WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			// The index sets each wheel's place: i < 2 is front and even i is left. So 0 = FL
			// (-0.85, 0, 1.3), 1 = FR, 2 = RL (-0.85, 0, -1.3) and 3 = RR. The wheels array keeps
			// that order.
			bool front = i < 2;
			string side = (front ? "F" : "R") + (i % 2 == 0 ? "L" : "R");
			var col = Make("wheelcol_" + side, car.transform, new Vector3(i % 2 == 0 ? -0.85f : 0.85f, 0, front ? 1.3f : -1.3f));
			var wheelCol = vehicle.wheels[i] = Add<WheelCollider>(col, w => { w.radius = 0.45f; w.suspensionDistance = 0.3f; });
			// The visual wheel hangs 0.15 below its collider. The sparks object and its particle
			// system sit beneath it.
			var visual = Make("wheel_" + side, col.transform, new Vector3(0, -0.15f, 0));
			var sparks = Make("sparks_" + side, visual.transform, Vector3.zero);
			Add<SparkScript>(sparks);
			Add<CarWheelScript>(visual, w =>
			{
				w.wheelCol = wheelCol;
				w.car = car.transform;
				w.tire = Make("tire", visual.transform, Vector3.zero).transform;
				w.screech = Sound("screech_" + side, visual.transform);
				w.hitSnd = Sound("hitSound_" + side, visual.transform);
				w.popSound = Sound("popSound_" + side, visual.transform);
				w.tireSnd = new[] { new AudioClip { name = "tire hit 1" }, new AudioClip { name = "tire hit 2" } };
				w.rimSnd = new AudioClip { name = "rim hit" };
				w.rimScrape = new AudioClip { name = "rim scrape" };
				w.spark = Add<ParticleSystem>(Make("spark_" + side, sparks.transform, Vector3.zero));
			});
			Func<string, int, CapsuleCollider> capsule = (n, direction) =>
			{
				// In CapsuleCollider, direction 1 is the y axis and 2 is the z axis. So wideCol
				// lies along z and vertCol stands upright, and each gets a WheelEnhance.
				var c = Add<CapsuleCollider>(Make(n, col.transform, Vector3.zero), k => k.direction = direction);
				Add<WheelEnhance>(c.gameObject);
				return c;
			};
			Add<CarWheelColScript>(col, w =>
			{
				w.visualWheel = visual.transform;
				w.steered = front;
				// VehicleParent reads these flags each physics step. Front wheels get the steer
				// angle. Rear wheels get motor torque, and the full brake torque while the e-brake
				// button is held.
				w.driven = w.ebrake = !front;
				w.wideCol = capsule("wideCol", 2);
				w.vertCol = capsule("vertCol", 1);
				w.width = 0.15f;
				w.poppedRadius = 0.3f;
				w.rimWidth = 0.1f;
			});
		}
		return car;
	}
}
