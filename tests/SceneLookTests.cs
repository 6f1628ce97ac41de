/*
 * Covers time-of-day switching, delayed hiding or destroying, title music kept across a load, and
 * a control that hides its object on a click, each on objects built in a fresh scene. The clock
 * tests read the time text after fixed waits and compare it with each object's time window.
 */
using UnityEngine;
using Xunit;

public class SceneLookTests
{
	[Fact]
	public void ClockCrossingAWindowSwitchesItsObject()
	{
		Fresh.Prefs();
		SceneLook.Start();
		SceneLook.Playing();
		GameObject lamp = new GameObject("Lamp");
		Environment env = SceneLook.Clock(11, new TimeAnimation { Start = "12:00", End = "13:00", AssociatedObjects = new[] { lamp } });
		// A car's time window falls back to 06:00 to 18:00 when the scene sets none.
		GameObject carLights = new GameObject("CarLights");
		carLights.SetActive(false);
		new GameObject("CarTime").AddComponent<TimeControlledCar>().Targets = new[] { carLights };
		// At 11:41 the lamp's 12:00 window has not opened yet. The car lights are already inside
		// the fallback window.
		Engine.RunSeconds(2.5f);
		Assert.Equal("11:41 (24hr Clock)", env.TimeOfDayInfo);
		Assert.False(lamp.activeSelf);
		Assert.True(carLights.activeSelf);

		Engine.RunSeconds(1.5f);
		// The clock has passed 12:00, so the lamp turns on.
		Assert.Equal("12:06 (24hr Clock)", env.TimeOfDayInfo);
		Assert.True(lamp.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DelayTurnOffHidesAfterItsSeconds()
	{
		Fresh.Prefs();
		SceneLook.Start();
		GameObject banner = new GameObject("Banner");
		new GameObject("Text").transform.parent = banner.transform;
		banner.SetActive(false);
		// The component is added while the banner is inactive, so DelaySeconds is set before it is
		// enabled.
		banner.AddComponent<DelayTurnOff>().DelaySeconds = 2f;
		banner.SetActive(true);
		Engine.RunSeconds(1.9f);
		// At 1.9 seconds the 2-second delay has not run out.
		Assert.True(banner.activeSelf);

		Engine.RunSeconds(0.2f);
		Assert.False(banner.activeSelf);
		// In Unity a child's activeSelf does not follow its parent, so the child being off shows
		// it was turned off directly.
		Assert.False(banner.transform.GetChild(0).gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WindowWrappingPastMidnightStaysOnAcrossIt()
	{
		Fresh.Prefs();
		SceneLook.Start();
		SceneLook.Playing();
		SceneLook.Clock(21);
		GameObject lights = new GameObject("Lights");
		TimeControlled night = new GameObject("Night").AddComponent<TimeControlled>();
		night.From = "22:00";
		night.To = "06:00";
		night.Targets = new[] { lights };
		Engine.RunSeconds(2.5f);	// 21:41
		Assert.False(lights.activeSelf);

		Engine.RunSeconds(1.5f);	// 22:06
		Assert.True(lights.activeSelf);
		// The window runs past midnight, so the lights are still on at 00:53.
		Engine.RunSeconds(10);	// 00:53
		Assert.True(lights.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DelayTurnOffCanDestroy()
	{
		Fresh.Prefs();
		SceneLook.Start();
		GameObject banner = new GameObject("Banner");
		DelayTurnOff delay = banner.AddComponent<DelayTurnOff>();
		delay.Mode = DelayTurnOff.Modes.kDestroy;
		Engine.RunSeconds(1.1f);
		// Unity's == reports a destroyed object as null. With no DelaySeconds set, the banner is
		// gone within 1.1 seconds.
		Assert.True(banner == null);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TitleMusicKeepsOneCopyAcrossLoads()
	{
		Fresh.Prefs();
		SceneLook.Start(SceneLook.Music);
		GameObject music = GameObject.FindGameObjectWithTag("MUSIC");
		Application.LoadLevel("Menu");
		Engine.RunFrames(1);
		// After the load only one MUSIC object exists, and it is the one from before.
		Assert.Same(music, Assert.Single(GameObject.FindGameObjectsWithTag("MUSIC")));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TurnOffOBJHidesItsObjectOnAClick()
	{
		Fresh.Prefs();
		SceneLook.Start();
		GameObject panel = new GameObject("Panel");
		SceneLook.Button().AddComponent<TurnOffOBJ>().theObject = panel;
		Engine.RunFrames(1);
		// The mouse down lands inside the button, and a frame later the panel is hidden.
		Engine.QueueMouse(EventType.MouseDown, new Vector2(50, 25));
		Engine.RunFrames(1);
		Assert.False(panel.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}
}
