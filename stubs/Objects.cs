// Stand-in for the engine (UnityEngine): objects, components, behaviours, the transform hierarchy,
// Instantiate and Destroy. Plain code with the members the game and its host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;
		internal virtual bool Alive { get { return !destroyed; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.Alive; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		/// <summary>
		/// Given a component, this stub queues the whole GameObject for destruction. Unity's
		/// Destroy removes only that component.
		/// </summary>
		public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj as GameObject ?? ((Component)obj).gameObject); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		// Part of the running scene: neither a prefab asset nor below one.
		internal bool InScene { get { Transform t = transform; while (t.parent != null) t = t.parent; return !t.gameObject.prefab && !destroyed; } }

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value) Engine.WakeAll(this);
		}

		public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			c.order = Engine.nextOrder++;
			components.Add(c);
			if (!Engine.loading) Engine.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		/// <summary>
		/// Inactive children and their components are included here. Unity's
		/// GetComponentsInChildren without includeInactive skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var list = new List<T>(components.OfType<T>());
			foreach (Transform child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Call(b, methodName, value == null ? new object[0] : new[] { value }, true);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		GameObject owner;
		internal long order;
		public GameObject gameObject { get { return owner; } internal set { owner = value; name = value.name; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		internal override bool Alive { get { return !destroyed && owner.Alive; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
		public void StartCoroutine(string methodName) { Engine.Call(this, methodName, new object[0], true); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Transform : Component, IEnumerable
	{
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				// World position and rotation are restored, but localScale is kept as it was, so
				// the world scale changes under a scaled parent. Unity's parent setter also
				// adjusts local scale to keep the world scale.
				position = p; rotation = r;
			}
		}
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value.normalized; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return parentT != null ? parentT.TransformPoint(localPos) : localPos; }
			set { localPos = parentT != null ? parentT.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return parentT != null ? parentT.rotation * localRot : localRot; }
			set { localRot = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value.normalized; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentT != null ? parentT.TransformPoint(local) : local;
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void Rotate(float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }
		public bool IsChildOf(Transform t) { return this == t || (parentT != null && parentT.IsChildOf(t)); }
		internal void CopyPose(Transform from) { localPos = from.localPos; localRot = from.localRot; localScl = from.localScl; }
	}

	public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	public class ExecuteInEditMode : Attribute { }

	// Instantiate: copies a hierarchy with its serialized fields (public, not NonSerialized) and
	// points every reference into the original hierarchy at the matching clone.
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = Copy(root, null, map);
			copy.name = root.name + "(Clone)";
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Engine.WakeAll(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
		{
			bool wasLoading = Engine.loading;
			Engine.loading = true;
			var c = new GameObject(o.name) { tag = o.tag, layer = o.layer };
			Engine.loading = wasLoading;
			if (!o.activeSelf) c.SetActive(false);
			map[o] = c;
			map[o.transform] = c.transform;
			if (parent != null) c.transform.parent = parent;
			c.transform.CopyPose(o.transform);
			foreach (var comp in o.components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(comp.GetType());
				cc.gameObject = c;
				cc.order = comp.order;
				c.components.Add(cc);
				map[comp] = cc;
			}
			foreach (Transform child in o.transform.children) Copy(child.gameObject, c.transform, map);
			return c;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					// Only public fields not marked NonSerialized are copied, and readonly ones
					// are skipped. Unity also copies private fields marked SerializeField.
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					object v = f.GetValue(from);
					if (v is Object && map.ContainsKey((Object)v)) v = map[(Object)v];
					else if (v is System.Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType()))
					{
						var a = (System.Array)((System.Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							var e = a.GetValue(i) as Object;
							if (e != null && map.ContainsKey(e)) a.SetValue(map[e], i);
						}
						v = a;
					}
					// Values that are not engine objects or arrays of them are assigned by
					// reference, so a List or plain class instance is shared with the original.
					// Unity's Instantiate deep-copies serializable classes and lists.
					f.SetValue(to, v);
				}
		}
	}
}
