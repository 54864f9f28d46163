// Stand-in for the engine (UnityEngine): the frame loop the host drives, levels, messages and
// coroutines, time, input, log lines, PlayerPrefs and the other small engine services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The host's side of the engine: register levels, run frames, feed input, read what happened.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static bool loading;
		internal static long nextOrder;
		static readonly Dictionary<string, int> levelIndex = new Dictionary<string, int>();
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int? pendingLevel;
		static float fixedAccumulator;
		internal static int frameCount;
		internal static readonly List<string> log = new List<string>();

		class Coroutine { public MonoBehaviour owner; public IEnumerator routine; public float resumeAt; public int resumeFrame; }

		// Back to a new run: no scene, no input, no saved values, time at zero.
		public static void Reset()
		{
			foreach (var o in objects) o.destroyed = true;
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); log.Clear();
			pendingLevel = null; fixedAccumulator = 0; frameCount = 0;
			Time.time = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
			Input.axes.Clear(); Input.held.Clear(); PlayerPrefs.ints.Clear();
			GUI.items.Clear(); GUI.click = null;
			// Every reset seeds the random generator with 1, so each run repeats the same
			// sequence, unlike Unity, which seeds it differently each run.
			Random.rng = new System.Random(1);
		}

		public static void RegisterLevel(string name, int index, Action builder) { levelIndex[name] = index; builders[index] = builder; }

		public static void LoadLevel(int index)
		{
			foreach (var o in objects) o.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Application.loadedLevel = index;
			loading = true;
			try { builders[index](); }
			finally { loading = false; }
			foreach (var o in objects.ToList()) if (o.transform.parent == null) WakeAll(o);
		}
		internal static void RequestLoad(string name) { RequestLoad(levelIndex[name]); }
		internal static void RequestLoad(int index) { pendingLevel = index; Log("Loading level " + index + " (" + levelIndex.First(p => p.Value == index).Key + ")"); }

		// Marks a host-built object as a prefab asset: it and its children stay out of the scene.
		public static GameObject Prefab(GameObject o) { o.prefab = true; return o; }

		// The scene objects, in creation order, that are part of the running scene.
		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => o.InScene).ToList(); } }

		public static void Click(float x, float y) { GUI.click = new Vector3(x, y, 0); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void Hold(string button) { if (Input.held.Add(button)) Input.downFrame[button] = frameCount + 1; }
		public static void Release(string button) { Input.held.Remove(button); }
		public static List<string> TakeLog() { var l = log.ToList(); log.Clear(); return l; }
		internal static void Log(string line) { log.Add(line); }

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.Where(o => o.InScene && o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
				.Where(b => b.enabled && b.awoken).OrderBy(b => b.order).ToList();
		}

		static void Broadcast(string message)
		{
			foreach (var b in Live()) if (b.started && b) Call(b, message, new object[0], false);
		}

		static void StartPending()
		{
			foreach (var b in Live()) if (!b.started && b) { b.started = true; Call(b, "Start", new object[0], false); }
		}

		// One frame of 1/60 s, in the engine's order.
		public static void Frame()
		{
			frameCount++;
			// Each frame advances exactly 1/60 s whatever time really passes, unlike Unity, where
			// deltaTime follows the measured frame time.
			Time.unscaledDelta = 1f / 60;
			Time.time += Time.deltaTime;
			StartPending();
			fixedAccumulator += Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			StartPending();
			Broadcast("Update");
			NavMeshAgent.MoveAll();
			foreach (var c in coroutines.ToList())
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (Time.time >= c.resumeAt - 1e-5f && frameCount >= c.resumeFrame) { coroutines.Remove(c); Resume(c); }
			// A click gets a pass of its own; the repaint pass after it records what is drawn.
			for (int pass = GUI.click != null ? 0 : 1; pass < 2; pass++)
			{
				GUI.items.Clear();
				foreach (var b in Live()) if (b.started && b) { GUI.matrix = Matrix4x4.identity; Call(b, "OnGUI", new object[0], false); }
				GUI.click = null;
			}
			foreach (var o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingLevel.HasValue) { int l = pendingLevel.Value; pendingLevel = null; LoadLevel(l); }
		}

		static void DestroyNow(GameObject o)
		{
			foreach (Transform child in o.transform) DestroyNow(child.gameObject);
			o.destroyed = true;
			if (o.transform.parent != null) o.transform.parent.children.Remove(o.transform);
			objects.Remove(o);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) { Resume(new Coroutine { owner = owner, routine = routine }); }

		static void Resume(Coroutine c)
		{
			if (!c.routine.MoveNext()) return;
			var wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = Time.time + (wait != null ? wait.seconds : 0);
			c.resumeFrame = frameCount + 1;
			coroutines.Add(c);
		}

		// Calls every method of that name on the behaviour, public or not; one that returns an
		// IEnumerator is started as a coroutine when asked.
		internal static bool Call(MonoBehaviour b, string name, object[] args, bool coroutine)
		{
			MethodInfo m;
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			if (m == null) return false;
			object r = m.Invoke(b, m.GetParameters().Length == 0 ? new object[0] : args.Length > 0 ? args : new object[] { null });
			if (coroutine && r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
			return true;
		}

		internal static void Wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.awoken || !c.gameObject.InScene || !c.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Call(b, "Awake", new object[0], false);
			Call(b, "Main", new object[0], false);
		}

		internal static void WakeAll(GameObject o)
		{
			if (loading) return;
			foreach (var c in o.components.ToList()) Wake(c);
			foreach (Transform child in o.transform) WakeAll(child.gameObject);
		}
	}

	public static class Time
	{
		internal static float unscaledDelta = 1f / 60;
		internal static bool inFixedStep;
		public static float time;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : unscaledDelta * timeScale; } }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 × 800 here, unlike Unity, which reports the real window
		/// size.
		/// </summary>
		public static int width = 1280, height = 800;
	}

	public static class Application
	{
		public static int loadedLevel;
		public static int targetFrameRate;
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		/// <summary>
		/// OpenURL only logs the address here, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly Dictionary<string, int> downFrame = new Dictionary<string, int>();
		/// <summary>
		/// The set value comes back at once, and a name never set gives 0. Unity instead eases
		/// keyboard axes by their settings and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { float v; return name != null && axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetButton(string name) { return name != null && held.Contains(name); }
		public static bool GetButtonDown(string name) { return GetButton(name) && downFrame[name] == Engine.frameCount; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message.ToString()); }
		internal static void LogError(object message) { Engine.Log("Error: " + message); }
		/// <summary>
		/// DrawRay draws nothing here, unlike Unity, which shows the ray in the editor.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class QualitySettings
	{
		static int level = 1;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}
}
