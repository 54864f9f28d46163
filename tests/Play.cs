using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the start's own commands, as a user at the console would.
static class Play
{
	public static string Run(params string[] lines) { return string.Concat(lines.Select(Host.Run)); }

	public static string Menu() { Host.Start(); return Run("frames 1", "gui"); }

	// From the title screen through mode and car choice into FinalTrack with the given car button;
	// the computer cars are switched off unless the test is about them.
	public static void Track(float x = 1205, float y = 75, bool computerCars = false, params string[] spawnFrame)
	{
		Menu();
		Run("click 640 478", "frames 1", "click 1160 737", "frames 1");
		Run($"click {x} {y}", "frames 1");
		if (!computerCars) foreach (var o in Engine.SceneObjects.Where(o => o.name.StartsWith("computer"))) o.SetActive(false);
		Run(spawnFrame);
		Run("frames 2");
	}

	public static T Get<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }
}
