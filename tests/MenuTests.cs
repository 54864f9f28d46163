/*
 * Drives the title menu with clicks at screen coordinates, then reads back the GUI items drawn,
 * the saved PlayerPrefs, the log and the level loaded. Each test starts from a fresh title screen
 * through Play.Menu.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MenuLeadsThroughModeAndCarChoiceIntoTheTrack()
	{
		string title = Play.Menu();
		Assert.Contains("style play", title);
		Assert.Contains("\"title\"", title);
		// The click at 640 478 leaves the title for the mode choices.
		string modes = Play.Run("click 640 478", "frames 1", "gui");
		Assert.Contains("style mode_dr", modes);
		Assert.Contains("style next", modes);
		string marked = Play.Run("click 251 409", "frames 1", "gui");
		// The item rects are screen coordinates, because the GUI records them after its matrix;
		// after the click the button at x 190 reads "selected" while the one at x 580 still reads
		// "select".
		Assert.Contains("(x:190, y:569, width:120, height:60) \"selected\"", marked);
		Assert.Contains("(x:580, y:569, width:120, height:60) \"select\"", marked);
		string cars = Play.Run("click 1160 737", "frames 1", "gui");
		foreach (var car in new[] { "MUSTANG", "SUV", "Yellow Cab", "White Car", "Long Car" }) Assert.Contains(car, cars);
		// The click at 1205 75 chooses the car and loads the track; car and mode are read back
		// from PlayerPrefs, where the menu saved them.
		Play.Run("click 1205 75", "frames 2");
		Assert.Equal(1, PlayerPrefs.GetInt("carnum"));
		Assert.Equal(1, PlayerPrefs.GetInt("modenum"));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("FinalTrack", Play.Run("log"));
		Assert.Contains("suv(Clone)", Play.Run("list suv"));
	}

	[Fact]
	public void BackReturnsToTheTitleAndKeepsTheMode()
	{
		Play.Menu();
		// Opens the modes, marks the mode at 900 400, then uses 100 740 to go back to the title;
		// reopening the modes must show the mark kept on the button at x 980.
		Play.Run("click 640 478", "frames 1", "click 900 400", "frames 1", "click 100 740", "frames 1");
		Assert.Contains("style play", Play.Run("gui"));
		string modes = Play.Run("click 640 478", "frames 1", "gui");
		Assert.Contains("(x:980, y:569, width:120, height:60) \"selected\"", modes);
	}

	[Fact]
	public void EmptyClickChangesNothing()
	{
		string before = Play.Menu();
		// This first log call drains what starting wrote, so the later empty log shows that the
		// click added nothing.
		Play.Run("log");
		// 640 300 hits no control, so the next frame must draw exactly the same items as before.
		Assert.Equal(before, Play.Run("click 640 300", "frames 1", "gui"));
		Assert.Equal("", Play.Run("log"));
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
	}

	[Fact]
	public void MusicAndSoundSwitchesFlipAndKeepTheirValue()
	{
		Play.Menu();
		// Each switch flips between 0 (on) and 1 (off): both clicks turn music and sound off, then
		// a second click on 1212 612 turns music back to 0 while sound stays at 1.
		string off = Play.Run("click 1212 612", "frames 1", "click 1212 732", "frames 1", "gui");
		Assert.Contains("style m_off", off);
		Assert.Contains("style s_off", off);
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		string on = Play.Run("click 1212 612", "frames 1", "gui");
		Assert.Contains("style MusicOnStyle", on);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
	}

	[Fact]
	public void MoreOpensTheStore()
	{
		Play.Menu();
		Assert.Contains("OpenURL: https://play.google.com/store/apps/dev?id=DEVELOPER_ID", Play.Run("click 640 618", "frames 1", "log"));
	}

	[Fact]
	public void InterstitialIsRequestedOnWakeAndShownOnce()
	{
		Play.Menu();
		string log = Play.Run("frames 30", "log");
		Assert.Contains("Ad: interstitial requested for YOUR_INTERSTITIAL_AD_UNIT_ID", log);
		// Over 30 frames the ad must be shown exactly once, not on every frame.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "interstitial shown"));
	}
}
