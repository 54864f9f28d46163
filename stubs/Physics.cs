// Stand-in for the engine (UnityEngine): a small, plain physics. Rigid bodies with gravity and
// forces, box-shaped colliders (capsules as their boxes), ray casts, trigger and collision
// messages, resting contact, wheel colliders with a spring and tyre grip, and a NavMeshAgent that
// drives straight at its destination. Stable rather than faithful.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

	public class PhysicMaterial
	{
		/// <summary>
		/// The physics step never reads a material. Contacts use a fixed sliding friction of 0.6 of
		/// the normal impulse and no bounce, where Unity combines these fields.
		/// </summary>
		public float dynamicFriction, staticFriction, dynamicFriction2, staticFriction2, bounciness;
		public Vector3 frictionDirection2;
		public PhysicMaterialCombine frictionCombine, bounceCombine;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct WheelHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public float sidewaysSlip;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity, angularVelocity, centerOfMass;
		public bool isKinematic;
		internal int still;
		internal Vector3 restPosition;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(centerOfMass); } }
		internal bool Dynamic { get { return !isKinematic && gameObject.InScene && gameObject.activeInHierarchy; } }

		// Inverse inertia of a solid box the size of the colliders on the body's own object.
		Vector3? inverseInertia;
		internal Vector3 InverseInertia
		{
			get
			{
				if (inverseInertia != null) return inverseInertia.Value;
				var box = gameObject.components.OfType<Collider>().FirstOrDefault(c => !(c is WheelCollider));
				Vector3 s = box != null ? box.LocalSize : Vector3.one;
				inverseInertia = new Vector3(12 / (mass * (s.y * s.y + s.z * s.z)), 12 / (mass * (s.x * s.x + s.z * s.z)), 12 / (mass * (s.x * s.x + s.y * s.y)));
				return inverseInertia.Value;
			}
		}
		internal Vector3 Solve(Vector3 torque)
		{
			Quaternion r = transform.rotation;
			return r * Vector3.Scale(InverseInertia, Quaternion.Inverse(r) * torque);
		}

		// Changes the motion by an impulse (N s) at a world point.
		internal void Apply(Vector3 impulse, Vector3 point)
		{
			if (isKinematic) return;
			velocity += impulse / mass;
			angularVelocity += Solve(Vector3.Cross(point - WorldCenter, impulse));
		}
		static Vector3 Impulse(Vector3 f, ForceMode mode, float mass)
		{
			float dt = Time.fixedDeltaTime;
			return mode == ForceMode.Force ? f * dt : mode == ForceMode.Acceleration ? f * dt * mass : mode == ForceMode.Impulse ? f : f * mass;
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Impulse(force, mode, mass) / mass; }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { Apply(Impulse(force, mode, mass), position); }
		public Vector3 GetPointVelocity(Vector3 p) { return velocity + Vector3.Cross(angularVelocity, p - WorldCenter); }
		/// <summary>
		/// The transform is set immediately. Unity moves the body to this position during the next
		/// physics step, sweeping it against other colliders.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		/// <summary>
		/// The rotation is set immediately rather than during the next physics step as in Unity.
		/// </summary>
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material;

		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
		internal virtual bool Solid { get { return !isTrigger; } }

		internal IEnumerable<Vector3> Corners()
		{
			Vector3 h = LocalSize / 2;
			for (int i = 0; i < 8; i++)
				yield return transform.TransformPoint(LocalCenter + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
		}

		public Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(1e9f, 1e9f, 1e9f), max = -min;
				foreach (Vector3 p in Corners())
					for (int i = 0; i < 3; i++) { min[i] = Mathf.Min(min[i], p[i]); max[i] = Mathf.Max(max[i], p[i]); }
				return new Bounds { center = (min + max) / 2, extents = (max - min) / 2 };
			}
		}

		// Depth of a world point inside the box (negative: its distance outside, within margin) and
		// the outward normal of the nearest face.
		internal bool Inside(Vector3 p, float margin, out Vector3 normal, out float depth)
		{
			Vector3 l = transform.InverseTransformPoint(p) - LocalCenter, h = LocalSize / 2;
			normal = Vector3.zero; depth = 1e9f;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float d = h[i] - Mathf.Abs(l[i]); // colliders are not scaled
				if (d < -margin) return false;
				if (d < depth) { depth = d; axis = i; }
			}
			Vector3 n = Vector3.zero; n[axis] = l[axis] >= 0 ? 1 : -1;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin) - LocalCenter;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction.normalized) - LocalCenter - o, h = LocalSize / 2;
			float tmin = 0, tmax = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f) { if (Mathf.Abs(o[i]) > h[i]) return false; continue; }
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false; // starts inside
			Vector3 n = Vector3.zero; n[axis] = d[axis] > 0 ? -1 : 1;
			hit.distance = tmin; hit.point = ray.origin + ray.direction.normalized * tmin; hit.collider = this;
			hit.normal = transform.TransformDirection(n).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { Vector3 s = Vector3.one * 2 * radius; s[direction] = Mathf.Max(height, 2 * radius); return s; } }
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance = 0.3f, motorTorque, brakeTorque, steerAngle;
		public float rpm { get; private set; }
		public bool isGrounded { get; private set; }
		WheelHit ground;
		internal override bool Solid { get { return false; } }
		internal override Vector3 LocalSize { get { return Vector3.one * 2 * radius; } }

		public bool GetGroundHit(out WheelHit hit) { hit = ground; return isGrounded; }

		// A ray down from the wheel; on the ground a spring holds the body up, the motor pushes it
		// along the steered wheel, brakes slow it and grip resists sliding, within the friction limit.
		internal KeyValuePair<Vector3, Vector3> Step(float dt, int wheelsOnBody)
		{
			Rigidbody body = attachedRigidbody;
			Vector3 down = -transform.up, pos = transform.position;
			RaycastHit hit;
			isGrounded = Physics.Cast(new Ray(pos, down), out hit, suspensionDistance + radius, body);
			if (!isGrounded) { ground = new WheelHit(); rpm = Mathf.Lerp(rpm, motorTorque, 0.05f); return new KeyValuePair<Vector3, Vector3>(Vector3.zero, pos); }
			float m = body.mass / wheelsOnBody, k = m * -Physics.gravity.y / (suspensionDistance * 0.5f);
			Rigidbody other = hit.collider.attachedRigidbody;
			Vector3 v = body.GetPointVelocity(pos) - (other != null ? other.GetPointVelocity(hit.point) : Vector3.zero);
			float compression = suspensionDistance + radius - hit.distance;
			float load = Mathf.Max(0, k * compression - 2 * Mathf.Sqrt(k * m) * 0.6f * Vector3.Dot(v, -down));
			Vector3 fwd = Vector3.ProjectOnPlane(transform.rotation * (Quaternion.Euler(0, steerAngle, 0) * Vector3.forward), hit.normal).normalized;
			Vector3 side = Vector3.Cross(hit.normal, fwd);
			float vf = Vector3.Dot(v, fwd), vs = Vector3.Dot(v, side);
			float brake = Mathf.Min(brakeTorque / radius, Mathf.Abs(vf) * m / dt) * -Mathf.Sign(vf);
			float roll = Mathf.Min(Mathf.Abs(vf) * m / dt, load * 0.03f) * -Mathf.Sign(vf);
			float fl = motorTorque / radius + brake + roll, fs = -vs * m / dt;
			float limit = load * 1.2f, total = Mathf.Sqrt(fl * fl + fs * fs), speed = Mathf.Sqrt(vf * vf + vs * vs);
			bool locked = brakeTorque / radius > limit && speed > 0.5f;
			if (locked) { fl = -limit * vf / speed; fs = -limit * vs / speed; } // slides
			else if (total > limit) { fl *= limit / total; fs *= limit / total; }
			rpm = locked ? 0 : vf / (2 * Mathf.PI * radius) * 60;
			ground = new WheelHit { point = hit.point, normal = hit.normal, collider = hit.collider, sidewaysSlip = vs };
			return new KeyValuePair<Vector3, Vector3>((-down * load + fwd * fl + side * fs) * dt, pos);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static Dictionary<(Component, Component), (Collider, Collider)> touching = new Dictionary<(Component, Component), (Collider, Collider)>();
		static HashSet<(Collider, Collider)> triggered = new HashSet<(Collider, Collider)>();
		static List<Collider> colliders = new List<Collider>();

		static List<Collider> Live()
		{
			return Engine.objects.Where(o => o.InScene && o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
		}

		/// <summary>
		/// Colliders that are not Solid are skipped, so triggers and wheel colliders are never hit.
		/// Unity's raycasts hit triggers by default. There is also no layer mask.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			colliders = Live();
			return Cast(new Ray(origin, direction), out hit, maxDistance, null);
		}

		// Nearest solid hit, leaving out the colliders of one body.
		internal static bool Cast(Ray ray, out RaycastHit hit, float maxDistance, Rigidbody ignore)
		{
			hit = new RaycastHit { distance = maxDistance + 1 };
			foreach (var c in colliders)
			{
				RaycastHit h;
				if (c.Solid && (ignore == null || owners[c] != ignore) && c.Raycast(ray, out h, maxDistance) && h.distance < hit.distance) hit = h;
			}
			return hit.collider != null;
		}

		class Contact
		{
			public Rigidbody body, other;
			public Collider mine, theirs;
			public Vector3 point, normal;
			public float gap, k;
		}

		static Dictionary<Collider, Bounds> boxes;
		static Dictionary<Collider, Rigidbody> owners;

		static bool Asleep(Collider c) { Rigidbody r; return owners.TryGetValue(c, out r) && r != null && r.still >= 30; }

		static bool Overlap(Bounds a, Bounds b, float margin)
		{
			for (int i = 0; i < 3; i++) if (Mathf.Abs(a.center[i] - b.center[i]) > a.extents[i] + b.extents[i] + margin) return false;
			return true;
		}

		internal static void Step(float dt)
		{
			colliders = Live();
			boxes = colliders.ToDictionary(c => c, c => c.bounds);
			owners = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			var solids = colliders.Where(c => c.Solid).ToList();
			var bodies = owners.Values.Where(b => b != null && b.Dynamic).Distinct().ToList();
			var wheelsOf = bodies.ToDictionary(b => b, b => colliders.OfType<WheelCollider>().Where(w => owners[w] == b).ToList());
			// A body that has lain still for a while sleeps until something moves it.
			foreach (var b in bodies) if (b.velocity != Vector3.zero || b.transform.position != b.restPosition) b.still = System.Math.Min(b.still, 29);
			var awake = bodies.Where(b => b.still < 30).ToList();
			foreach (var b in awake) b.velocity += gravity * dt;
			foreach (var b in awake)
				foreach (var impulse in wheelsOf[b].Select(w => w.Step(dt, wheelsOf[b].Count)).ToList()) b.Apply(impulse.Key, impulse.Value);
			var contacts = new List<Contact>();
			var solidsOf = solids.ToLookup(c => owners[c]);
			foreach (var b in awake)
			{
				var mine = solidsOf[b].ToList();
				if (mine.Count == 0) continue;
				float reachBy = (b.velocity.magnitude + b.angularVelocity.magnitude * 5) * dt + 0.1f;
				var near = solids.Where(t => owners[t] != b && mine.Any(m => Overlap(boxes[m], boxes[t], reachBy))).ToList();
				foreach (var m in mine)
					foreach (Vector3 p in m.Corners())
					{
						Vector3 move = b.GetPointVelocity(p) * dt;
						var reach = new Bounds { center = p + move / 2, extents = new Vector3(Mathf.Abs(move.x), Mathf.Abs(move.y), Mathf.Abs(move.z)) / 2 };
						foreach (var theirs in near)
						{
							if (!Overlap(boxes[theirs], reach, 0.05f)) continue;
							Vector3 n; float depth; RaycastHit h;
							if (theirs.Inside(p, 0.02f, out n, out depth))
								contacts.Add(new Contact { body = b, other = owners[theirs], mine = m, theirs = theirs, point = p, normal = n, gap = Mathf.Min(0, -depth) });
							else if (move.magnitude > 0.02f && theirs.Raycast(new Ray(p, move), out h, move.magnitude))
								contacts.Add(new Contact { body = b, other = owners[theirs], mine = m, theirs = theirs, point = p, normal = h.normal, gap = h.distance });
						}
					}
			}
			foreach (var c in contacts) c.k = 1 / c.body.mass + (c.other != null && c.other.Dynamic ? 1 / c.other.mass : 0);
			for (int iteration = 0; iteration < 4; iteration++)
				foreach (var c in contacts) Resolve(c, dt);
			var byBody = contacts.ToLookup(c => c.body);
			foreach (var b in awake)
			{
				Vector3 center = b.WorldCenter, w = b.angularVelocity;
				Quaternion turn = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w);
				b.transform.position = center + b.velocity * dt + turn * (b.transform.position - center);
				b.transform.rotation = turn * b.transform.rotation;
				b.angularVelocity *= 1 - 0.5f * dt;
				Vector3 correction = Vector3.zero;
				foreach (var c in byBody[b].Where(c => c.gap < 0))
				{
					float need = -c.gap - Vector3.Dot(correction, c.normal);
					if (need > 0) correction += c.normal * need * (c.other != null && c.other.Dynamic ? 0.5f : 1);
				}
				b.transform.position += correction;
				bool resting = wheelsOf[b].Count == 0 && b.velocity.sqrMagnitude < 0.04f && b.angularVelocity.sqrMagnitude < 0.09f && byBody[b].Any();
				b.still = resting ? b.still + 1 : 0;
				if (b.still >= 30) { b.velocity = b.angularVelocity = Vector3.zero; b.restPosition = b.transform.position; }
			}
			// One contact a pair of bodies (or body and fixed collider), however many colliders touch.
			var now = new Dictionary<(Component, Component), (Collider, Collider)>();
			foreach (var c in contacts) now[Pair(Part(c.mine), Part(c.theirs))] = (c.mine, c.theirs);
			foreach (var pair in touching) if (Asleep(pair.Value.Item1) || Asleep(pair.Value.Item2)) now[pair.Key] = pair.Value;
			// Only OnCollisionEnter is sent for a newly touching pair. No OnCollisionStay or
			// OnCollisionExit is ever sent, unlike Unity.
			foreach (var pair in now.Where(p => !touching.ContainsKey(p.Key)).Select(p => p.Value).ToList())
			{
				Send(pair.Item1, "OnCollisionEnter", new Collision { gameObject = Owner(pair.Item2), collider = pair.Item2 });
				Send(pair.Item2, "OnCollisionEnter", new Collision { gameObject = Owner(pair.Item1), collider = pair.Item1 });
			}
			touching = now;
			Triggers();
		}

		// One pass of sequential impulses on the bodies' motion (contacts do not turn them): no
		// approach along the normal (within the gap a sweep left), sliding friction up to 0.6 of the
		// normal impulse.
		static void Resolve(Contact c, float dt)
		{
			Rigidbody a = c.body, b = c.other != null && c.other.Dynamic ? c.other : null;
			Vector3 v = a.velocity - (c.other != null ? c.other.velocity : Vector3.zero);
			float vn = Vector3.Dot(v, c.normal), allowed = -Mathf.Max(0, c.gap) / dt;
			if (vn >= allowed) return;
			float j = (allowed - vn) / c.k;
			Vector3 tangent = v - c.normal * vn;
			float vt = tangent.magnitude;
			Vector3 impulse = c.normal * j - (vt > 1e-3f ? tangent / vt * Mathf.Min(vt / c.k, 0.6f * j) : Vector3.zero);
			a.velocity += impulse / a.mass;
			if (b != null) b.velocity -= impulse / b.mass;
		}

		static (T, T) Pair<T>(T a, T b) where T : Component { return a.order < b.order ? (a, b) : (b, a); }
		static Component Part(Collider c) { return (Component)owners[c] ?? c; }
		static GameObject Owner(Collider c) { var r = c.attachedRigidbody; return r != null ? r.gameObject : c.gameObject; }

		// Sends a physics message to the collider's object and to its body's object.
		static void Send(Collider c, string message, object arg)
		{
			foreach (var o in new[] { c.gameObject, Owner(c) }.Distinct())
				foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList())
					Engine.Call(b, message, new[] { arg }, true);
		}

		static void Triggers()
		{
			var now = new HashSet<(Collider, Collider)>();
			// Any trigger pairs with any collider whose axis-aligned world bounds touch it,
			// including static colliders with no rigidbody on either side. Unity tests the real
			// shapes and needs a rigidbody on one side of the pair.
			foreach (var t in colliders.Where(c => c.isTrigger && c))
				foreach (var c in colliders)
					if (c != t && c && t && (owners[c] == null || owners[c] != owners[t]) && !now.Contains(Pair(t, c)) && Overlap(boxes[t], boxes[c], 0))
					{
						var pair = Pair(t, c);
						now.Add(pair);
						// A pair that stops overlapping simply drops out of the set. No
						// OnTriggerExit is sent, unlike Unity.
						string message = triggered.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
						Send(t, message, c);
						Send(c, message, t);
					}
			triggered = now;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, acceleration = 8;
		float current;
		Vector3? destination;

		public bool SetDestination(Vector3 target) { destination = target; return true; }

		// While enabled, speeds up by acceleration per second up to speed and goes straight at the
		// destination, facing it; disabled, it stands still.
		internal static void MoveAll()
		{
			foreach (var a in Engine.objects.Where(o => o.InScene && o.activeInHierarchy).SelectMany(o => o.components.OfType<NavMeshAgent>()).ToList())
			{
				if (!a.enabled || a.destination == null) { a.current = 0; continue; }
				a.current = Mathf.Min(a.current + a.acceleration * Time.deltaTime, a.speed);
				Vector3 to = a.destination.Value - a.transform.position;
				// Height is discarded, so the agent moves only in the horizontal plane and its y
				// never changes. Unity's agent follows the navmesh surface.
				to.y = 0;
				if (to.magnitude < 0.01f) continue;
				a.transform.rotation = Quaternion.LookRotation(to, Vector3.up);
				a.transform.position += to.normalized * Mathf.Min(to.magnitude, a.current * Time.deltaTime);
			}
		}
	}
}
