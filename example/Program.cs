// The start: a console host that does the engine's part. It loads the Menu level, then reads one
// command a line from standard input (frames, click, axis, hold, release, show, list, gui, log,
// select) and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Order matters: Reset clears the scene, time, input and saved values but keeps registered
	/// levels. Register must run before LoadLevel(0), which looks up the level builder by index.
	/// Index 0 is the Menu level.
	/// </summary>
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel(0);
	}

	/// <summary>
	/// Three passes in creation order: an exact name first, then a name that starts with the text,
	/// then a name that contains it. So "Main" finds "Main Camera" unless an object is named
	/// exactly "Main". Only objects in the running scene count, not prefabs, and null comes back
	/// when nothing matches.
	/// </summary>
	public static GameObject Find(string name)
	{
		var all = Engine.SceneObjects.ToList();
		return all.FirstOrDefault(o => o.name == name) ?? all.FirstOrDefault(o => o.name.StartsWith(name)) ?? all.FirstOrDefault(o => o.name.Contains(name));
	}

	/// <summary>
	/// The first word picks the command and the rest is its argument, trimmed. args splits that
	/// argument on single spaces for commands that take several numbers, such as "click 640 400".
	/// Every command returns its text output, and commands that only change engine state return an
	/// empty string.
	/// </summary>
	public static string Run(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		var args = arg.Split(' ');
		var o = new StringBuilder();
		switch (words[0])
		{
			case "frames":
				// With no count it runs one frame; "frames 30" runs thirty, each 1/60 s of game
				// time.
				for (int i = arg == "" ? 1 : int.Parse(arg); i > 0; i--) Engine.Frame();
				break;
			case "click": Engine.Click(float.Parse(args[0]), float.Parse(args[1])); break;
			case "axis":
				// Axis names can hold spaces, so the value is taken after the last space: "axis
				// Mouse X 0.5" sets "Mouse X" to 0.5.
				int cut = arg.LastIndexOf(' ');
				Engine.SetAxis(arg.Substring(0, cut), float.Parse(arg.Substring(cut + 1)));
				break;
			case "hold": Engine.Hold(arg); break;
			case "release": Engine.Release(arg); break;
			case "show": Show(Find(arg), o); break;
			case "list":
				var names = Engine.SceneObjects.Where(x => x.name.Contains(arg)).Select(x => x.name).ToList();
				foreach (var n in names) o.AppendLine(n);
				o.AppendLine(names.Count + " objects");
				break;
			case "gui": foreach (var item in GUI.items) o.AppendLine(item.ToString()); break;
			case "log": foreach (var l in Engine.TakeLog()) o.AppendLine(l); break;
			case "select":
				var target = Find(arg);
				if (target == null) { o.AppendLine("no object " + arg); break; }
				// Gizmos.lines is cleared first so only the lines drawn in answer to this message
				// are reported. They are grouped by color name, and each line is printed as its
				// two end points.
				Gizmos.lines.Clear();
				target.SendMessage("OnDrawGizmosSelected");
				foreach (var group in Gizmos.lines.GroupBy(g => ColorName(g.Key)))
				{
					o.AppendLine(group.Key + ": " + group.Count() + " lines");
					foreach (var g in group) o.AppendLine("  " + g.Value[0] + " -> " + g.Value[1]);
				}
				break;
			case "": break;
			default: o.AppendLine("unknown command " + words[0]); break;
		}
		return o.ToString();
	}

	/// <summary>
	/// Only white and yellow get a word; any other color prints its component values.
	/// </summary>
	static string ColorName(Color c)
	{
		return c.Equals(Color.white) ? "white" : c.Equals(Color.yellow) ? "yellow" : c.ToString();
	}

	static void Show(GameObject target, StringBuilder o)
	{
		if (target == null) { o.AppendLine("no such object"); return; }
		o.AppendLine(target.name + " position " + target.transform.position + " euler " + target.transform.eulerAngles + " active " + target.activeInHierarchy);
		// GetComponentsInChildren also returns the children's components, so the filter keeps only
		// those on the target itself.
		foreach (var c in target.GetComponentsInChildren<Component>().Where(c => c.gameObject == target))
		{
			var values = new List<string>();
			// The walk goes from the component's own type up to, but not including, Component.
			// DeclaredOnly lists each member once, at the level that declares it, so derived
			// members print before inherited ones.
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (Simple(f.FieldType)) values.Add(f.Name + "=" + Value(f.GetValue(c)));
				foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (Simple(p.PropertyType) && p.GetIndexParameters().Length == 0) values.Add(p.Name + "=" + Value(p.GetValue(c)));
			}
			o.AppendLine("  " + c.GetType().Name + ": " + string.Join(", ", values));
		}
	}

	static bool Simple(Type t)
	{
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color) || t == typeof(Mesh);
	}

	static string Value(object v)
	{
		var mesh = v as Mesh;
		// A mesh prints as its vertex count rather than its name. A null value prints as an empty
		// string.
		return mesh != null ? mesh.vertices.Length + " vertices" : v + "";
	}
}

public static class Program
{
	/// <summary>
	/// Commands are read until end of input. Output is flushed after each one so a program reading
	/// through a pipe sees each answer at once.
	/// </summary>
	public static void Main()
	{
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.Write(Host.Run(line));
			Console.Out.Flush();
		}
	}
}
