/*
 * Exercises the menu controls on small trees built in code. Each frame records every drawn control
 * in Engine.Drawn, and queued mouse events are handled on the next frame. Handler calls show up as
 * scene loads, Debug.Logged lines or changed objects. Manager gives each test fresh prefs, a reset
 * engine and a UI object holding ResourceManager and UI_Manager. Add builds a placed control,
 * Beside attaches a handler or layout to an existing control's object, and Button wires a click to
 * a logged OpenURL so hits can be counted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The menus' own IMGUI controls, on a small UI tree driven by the stand-in's frame loop.
public class UiTests
{
	/// <summary>
	/// Placement and depth are set only when T is a UI_Control, and other components are returned
	/// as added. With a parent, x and y are relative to it, as the drawn rectangles show.
	/// </summary>
	static T Add<T>(string name, float x, float y, float w, float h, int depth = 0, Component parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		T c = go.AddComponent<T>();
		UI_Control ctrl = c as UI_Control;
		if (ctrl) { ctrl.ControlPlacement = new Rect(x, y, w, h); ctrl.Depth = depth; }
		return c;
	}

	static T Beside<T>(Component on, string name = null) where T : Component
	{
		T c = on.gameObject.AddComponent<T>();
		// Name is set by reflection, so only pass a name for types with a public field Name.
		// Otherwise GetField returns null and SetValue throws.
		if (name != null) c.GetType().GetField("Name").SetValue(c, name);
		// An empty array, so a UI_CommonEvents never has null ExtraActions.
		if (c is UI_CommonEvents) (c as UI_CommonEvents).ExtraActions = new UI_CommonEvents.ExtraAction[0];
		return c;
	}

	static Texture2D Tex(string name, int w = 4, int h = 4)
	{
		Texture2D t = new Texture2D(w, h);
		t.name = name;
		return t;
	}

	static void Mouse(EventType type, float x, float y)
	{
		Engine.QueueMouse(type, new Vector2(x, y));
	}

	static void Click(float x, float y)
	{
		// Down and up at one point, both handled in the same frame.
		Mouse(EventType.MouseDown, x, y);
		Mouse(EventType.MouseUp, x, y);
		Engine.Frame();
	}

	/// <summary>
	/// A copy is returned, so later frames don't change what an assertion holds.
	/// </summary>
	static string[] Drawn() { return Engine.Drawn.ToArray(); }

	static UI_Manager Manager()
	{
		Fresh.Prefs();
		Engine.Reset();
		GameObject ui = new GameObject("UI");
		ui.AddComponent<ResourceManager>();
		// ResourceManager is added first, on the same object as the manager.
		return ui.AddComponent<UI_Manager>();
	}

	// J1
	[Fact]
	public void MenuDrawsInDepthOrderAndAClickCallsTheHandlerByName()
	{
		UI_Manager ui = Manager();
		// A camera drawn over the UI; the second top camera is left unset.
		ui.TopCamera = new GameObject("TopCamera").AddComponent<Camera>();
		ui.RenderTopCamera = true;
		UI_Label top = Add<UI_Label>("Top", 0, 0, 100, 20, 5);
		top.Text = "Title";
		UI_Label lines = Add<UI_Label>("Lines", 0, 300, 10, 10, 6);
		// The text holds one backslash between the words, and the drawn line shows it as \n.
		// AutoSize kBoth then sizes the label to 24 by 32.
		lines.Text = "one\\two";
		lines.AutoSize = UI_Label.AutoSizeMode.kBoth;
		UI_Container panel = Add<UI_Container>("Panel", 100, 100, 300, 200, 1);
		Add<UI_Box>("Back", 0, 0, 300, 200, 0, panel);
		UI_Button play = Add<UI_Button>("Play", 10, 10, 80, 40, 2, panel);
		play.NormalImage = Tex("play");
		play.OnClickHandler = Beside<UI_Actions>(panel);
		play.OnClickFunction = "LoadScene";
		play.Tag = "Garage";
		Engine.Frame();
		// The lowest depth draws first. The panel at depth 1 offsets its children from (100,100),
		// so Play at (10,10) lands at (110,110). The labels at depths 5 and 6 follow.
		Assert.Equal(new[] { "Box \"\" (100,100,300,200)", "DrawTexture play (110,110,80,40)", "Label \"Title\" (0,0,100,20)",
			"Label \"one\\ntwo\" (0,300,24,32)" }, Drawn());

		// (150,130) lies inside Play's drawn rectangle, which runs from (110,110) to (190,150), so
		// LoadScene runs with the tag Garage.
		Click(150, 130);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	// J2
	[Fact]
	public void ClickActionsRunAfterTheSfxWait()
	{
		Manager();
		UI_Button go = Add<UI_Button>("Go", 0, 0, 100, 50);
		go.OnClickFunction = "Go";
		GameObject panel = new GameObject("Panel");
		panel.SetActive(false);
		UI_CommonEvents show = Beside<UI_CommonEvents>(go, "Go");
		show.Action = UI_CommonEvents.Actions.ActivateGameObject;
		show.GameObjectRef = panel;
		show.GameObjectReset = 1f;
		show.Sfx = new AudioClip("click", 0.5f);
		UI_CommonEvents web = Beside<UI_CommonEvents>(go, "Go");
		web.Action = UI_CommonEvents.Actions.ShowWebPage;
		web.URL = "http://example.com/racer";
		web.Sfx = show.Sfx;
		web.SfxStyle = UI_CommonEvents.AudioPlayStyle.NoWait;
		UI_Image car = Add<UI_Image>("Car", 0, 100, 50, 50);
		car.Resource = "red";
		Resources.Register("red", Tex("red"));
		Resources.Register("blue", Tex("blue"));
		UI_ResourceSwap swap = Beside<UI_ResourceSwap>(go, "Go");
		swap.ResourceControl = car;
		swap.Swaps = new[] { new Swap { From = "blue", To = "red" } };
		swap.AllowReverse = true;
		Engine.Frame();

		// The web action uses NoWait, so its URL is logged at once. The panel waits for the
		// 0.5-second click sound.
		Click(50, 25);
		Assert.Contains("OpenURL http://example.com/racer", Debug.Logged);
		Assert.False(panel.activeSelf);
		Engine.RunSeconds(0.5f);
		Assert.True(panel.activeSelf);
		// With AllowReverse, the blue-to-red swap also runs backward and turns red into blue.
		Assert.Equal("blue", car.Resource);
		Engine.RunSeconds(1.1f);
		// GameObjectReset turns the panel off again one second after it came on.
		Assert.False(panel.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	// J3
	[Fact]
	public void ContentIsShownByName()
	{
		ResourceManager resources = Manager().GetComponent<ResourceManager>();
		// Bundles are enabled before the first frame, so the menus bundle is loaded from
		// StreamingAssets.
		resources.EnableBundles = true;
		resources.bundleNames = new[] { "menus" };
		AssetBundle bundle = new AssetBundle();
		bundle.Register("red", Tex("red-bundled"));
		WWW.RegisterBundle("file://" + Application.dataPath + "/StreamingAssets/AssetBundles/menus.unity3d", bundle);
		Resources.Register("red", Tex("red"));
		Resources.Register("blue", Tex("blue"));
		UI_Image car = Add<UI_Image>("Car", 0, 0, 40, 40);
		car.CrossFade = true;
		car.Resource = "blue";
		UI_LabelList names = Add<UI_LabelList>("Names", 0, 50, 100, 20);
		names.Mode = UI_LabelList.SourceMode.StringMode;
		names.TextStrings = new[] { "one", "two", "three" };
		names.Index = 1;
		Engine.Frame();
		// Only Resources has blue, so the image is drawn from there. The list shows index 1 of its
		// strings.
		Assert.Equal(new[] { "DrawTexture blue (0,0,40,40)", "Label \"two\" (0,50,100,20)" }, Drawn());

		car.Resource = "red";
		Engine.Frame();
		// The bundle's red is chosen over the red in Resources. During the cross-fade both the old
		// and new textures are drawn.
		Assert.Contains(Drawn(), d => d.StartsWith("DrawTexture red-bundled"));
		Assert.Contains(Drawn(), d => d.StartsWith("DrawTexture blue"));
		Engine.RunSeconds(0.6f);
		Assert.Equal("DrawTexture red-bundled (0,0,40,40)", Drawn()[0]);
		// After 0.6 seconds the fade is over, and only the new image remains beside the label.
		Assert.Equal(2, Drawn().Length);

		// A sound by name: the bundle's asset of that name is a picture, so the sound comes from Resources.
		bundle.Register("beep", Tex("beep"));
		Resources.Register("beep", new AudioClip("beep", 1f));
		UI_Button play = Add<UI_Button>("Play", 0, 200, 100, 50);
		UI_Actions sound = Beside<UI_Actions>(play);
		sound.SoundResource = "beep";
		play.OnClickHandler = sound;
		play.OnClickFunction = "PlaySound";
		Engine.Frame();
		Click(50, 225);
		Assert.Equal("beep", play.GetComponent<AudioSource>().clip.name);
		Assert.Empty(Engine.Exceptions);
	}

	// J4
	[Fact]
	public void SliderDragGivesAValueThatSettingsSaveAndRestore()
	{
		Manager();
		UI_Container track = Add<UI_Container>("Track", 0, 0, 120, 20);
		UI_DragImage knob = Add<UI_DragImage>("Knob", 0, 0, 20, 20, 0, track);
		knob.DragArea = track;
		knob.UnitMax = 100;
		// The volume is saved before the settings menu is enabled, so the menu reads it on enable.
		PlayerPrefs.SetFloat("Setting_SFXVolume", 30f);
		GameObject menu = new GameObject("Settings");
		menu.SetActive(false);
		GlobalSettings settings = menu.AddComponent<GlobalSettings>();
		settings.pSFXVolumeSlider = knob;
		menu.SetActive(true);
		Engine.Frame();
		// The knob can travel the 120-wide track less its own 20, so 100 units. A saved 30 of
		// UnitMax 100 therefore puts it at x 30.
		Assert.Equal(30f, knob.ControlPlacement.x, 3);

		Mouse(EventType.MouseDown, 40, 10);
		Mouse(EventType.MouseDrag, 85, 10);
		Mouse(EventType.MouseUp, 85, 10);
		Engine.Frame();
		// The drag of 45, from x 40 to 85, moves the knob from 30 to 75, and 75 of 100 gives 0.75.
		Assert.Equal(0.75f, knob.Value, 3);
		Engine.Frame();
		settings.enabled = false;
		// Once the menu is disabled, the saved volume reads 0.75 × 100 = 75.
		Assert.Equal(75f, PlayerPrefs.GetFloat("Setting_SFXVolume"), 3);
		Assert.Empty(Engine.Exceptions);
	}

	// J5
	[Fact]
	public void DigitStripsScrollToTheLabelsText()
	{
		Manager();
		UI_Label score = Add<UI_Label>("Score", 0, 0, 100, 20);
		score.Text = "37";
		TextToIndex digits = new GameObject("Digits").AddComponent<TextToIndex>();
		digits.TextControl = score;
		digits.IndexControls = new UI_ScrollControl[2];
		for (int i = 0; i < 2; i++)
		{
			UI_ScrollingContainer strip = Add<UI_ScrollingContainer>("Strip" + i, 20 * i, 30, 20, 10);
			// Each digit is 10 high in its strip, which matches LockAmount.
			strip.LockAmount = 10;
			Add<UI_Label>("Digits", 0, 0, 20, 100, 0, strip).Text = "0123456789";
			UI_ScrollControl scroll = Beside<UI_ScrollControl>(strip);
			scroll.Direction = UI_ScrollControl.Directions.kVertical;
			scroll.Speed = 10;
			digits.IndexControls[i] = scroll;
		}
		Engine.RunSeconds(2f);
		// "37" gives digit 3 to the first strip and 7 to the second, so the offsets are −3 × 10
		// and −7 × 10.
		Assert.Equal(-30f, digits.IndexControls[0].GetComponent<UI_ScrollingContainer>().CurrentOffset.y, 1);
		Assert.Equal(-70f, digits.IndexControls[1].GetComponent<UI_ScrollingContainer>().CurrentOffset.y, 1);
		Assert.Empty(Engine.Exceptions);
	}

	// Buttons whose click logs "OpenURL <name>" through UI_Actions.ShowWebPage.
	static UI_Button Button(string name, float x, float y, int depth = 0, Component parent = null)
	{
		UI_Button b = Add<UI_Button>(name, x, y, 100, 50, depth, parent);
		b.NormalImage = Tex(name);
		b.OnClickHandler = Beside<UI_Actions>(b);
		b.OnClickFunction = "ShowWebPage";
		b.Tag = name;
		return b;
	}

	/// <summary>
	/// Counts log lines ending in the button's URL, one per handled click.
	/// </summary>
	static int Clicks(string name) { return Debug.Logged.Count(l => l.EndsWith("OpenURL " + name)); }

	[Fact]
	public void DepthOrdersDrawingUpwardAndInputDownward()
	{
		Manager();
		Button("High", 0, 0, 2);
		Button("Low", 0, 0, 1);
		UI_Container panel = Add<UI_Container>("Panel", 200, 0, 100, 50, 3);
		Button("Front", 0, 0, 1, panel);
		Button("Behind", 0, 0, 0, panel);
		Engine.Frame();
		// Within each level the lowest depth draws first. The panel at depth 3 comes after both
		// root buttons, and its children are placed from x 200.
		Assert.Equal(new[] { "DrawTexture Low (0,0,100,50)", "DrawTexture High (0,0,100,50)",
			"DrawTexture Behind (200,0,100,50)", "DrawTexture Front (200,0,100,50)" }, Drawn());

		Click(50, 25);
		Click(250, 25);
		// Input goes to the highest depth: High over Low at (50,25), and Front over Behind at
		// (250,25).
		Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { Clicks("High"), Clicks("Low"), Clicks("Front"), Clicks("Behind") });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnInputTransparentControlLetsTheClickThrough()
	{
		Manager();
		Button("Under", 0, 0, 0);
		// The top button lets clicks through, so the button under it gets the hit.
		Button("Glass", 0, 0, 1).InputTransparent = true;
		Engine.Frame();
		Click(50, 25);
		Assert.Equal(1, Clicks("Under"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DisabledOrInactiveControlsAreSkipped()
	{
		Manager();
		UI_Container panel = Add<UI_Container>("Panel", 0, 0, 300, 50);
		UI_Button off = Button("Off", 0, 0, 0, panel);
		off.IsEnabled = false;
		off.UseBuiltInEnableBehaviour = true;
		Button("Hidden", 100, 0, 0, panel).gameObject.SetActive(false);
		Button("Root", 0, 100).IsEnabled = false;
		Button("After", 0, 200, 1);
		Engine.Frame();
		// The inactive button draws nothing at all.
		Assert.DoesNotContain(Drawn(), d => d.Contains("Hidden"));
		// Only the control with the built-in enable behaviour draws disabled.
		Assert.Equal(new[] { "DrawTexture Off (0,0,100,50) disabled", "DrawTexture Root (0,100,100,50)", "DrawTexture After (0,200,100,50)" }, Drawn());

		Click(50, 25);
		Click(150, 25);
		Click(50, 125);
		// No disabled or inactive button takes a click, whether it was drawn or not.
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Clicks("Off"), Clicks("Hidden"), Clicks("Root") });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LayoutsPlaceByAnchorAndMargin()
	{
		Manager();
		UI_Container panel = Add<UI_Container>("Panel", 0, 0, 400, 300);
		UI_SimpleLayout corner = Beside<UI_SimpleLayout>(Add<UI_Box>("Corner", 0, 0, 100, 50, 0, panel));
		corner.UseSimpleAnchor = true;
		corner.SimpleAnchor = LayoutAnchor.LowerRight;
		corner.HMargin = 10;
		corner.VMargin = 5;
		Beside<UI_FillLayout>(Add<UI_Box>("Bar", 0, 0, 10, 20, 1, panel)).FillMode = FillPlacement.Bottom;
		UI_ProportionalLayout mid = Beside<UI_ProportionalLayout>(Add<UI_Box>("Mid", 0, 0, 40, 20, 2, panel));
		mid.Location = new Vector2(0.25f, 0.5f);
		UI_Container row = Add<UI_Container>("Row", 0, 0, 400, 20, 3, panel);
		Beside<UI_LineLayout>(row).Gap = 5;
		Add<UI_Box>("B", 0, 0, 30, 20, 1, row);
		Add<UI_Box>("A", 0, 0, 20, 20, 0, row);
		Engine.Frame();
		// Corner is at 400 − 100 − 10 = 290 and 300 − 50 − 5 = 245. Bar fills the width at the
		// bottom, at y 300 − 20 = 280. Mid centres at (100,150), which gives (80,140). The row
		// places A, at depth 0, first at 0, then B at 20 + 5 = 25.
		Assert.Equal(new[] { "Box \"\" (290,245,100,50)", "Box \"\" (0,280,400,20)", "Box \"\" (80,140,40,20)",
			"Box \"\" (0,0,20,20)", "Box \"\" (25,0,30,20)" }, Drawn());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ContainerClippingCullsAgainstItsRectOrTheScreen()
	{
		Manager();
		UI_Container[] panels = new UI_Container[3];
		for (int i = 0; i < 3; i++)
		{
			panels[i] = Add<UI_Container>("Panel", 100, 100 * i, 100, 50);
			// Each panel gets a different clip mode, taken from the enum's first three values.
			panels[i].Clipping = (ClipMode)i;
			Add<UI_Label>("In", 10, 10, 50, 20, 0, panels[i]).Scale = 2;
			Add<UI_Label>("Out", 150, 0, 50, 20, 0, panels[i]);
		}
		Engine.Frame();
		// A scale of 2 grows a label about its centre, so (110,10,50,20) becomes (85,0,100,40).
		// Out lies at x 250, right of each panel's edge at 200, and is drawn only in the third
		// panel.
		Assert.Equal(new[] { "Label \"UI_Label\" (85,0,100,40)", "Label \"UI_Label\" (110,110,50,20)",
			"Label \"UI_Label\" (85,200,100,40)", "Label \"UI_Label\" (250,200,50,20)" }, Drawn());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnEmptyContentListDrawsNothingAndBreaksNothing()
	{
		Manager();
		UI_LabelList list = Add<UI_LabelList>("List", 0, 0, 100, 20);
		list.Mode = UI_LabelList.SourceMode.StringMode;
		list.TextStrings = new string[0];
		Add<UI_Label>("After", 0, 30, 100, 20, 1).Text = "after";
		Engine.Frame();
		// The empty list draws nothing, and the control after it still draws.
		Assert.Equal(new[] { "Label \"after\" (0,30,100,20)" }, Drawn());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMultiActionWithAnUnknownChoiceDoesNothing()
	{
		Manager();
		UI_Button go = Add<UI_Button>("Go", 0, 0, 100, 50);
		GameObject panel = new GameObject("Panel");
		UI_MultiAction multi = Beside<UI_MultiAction>(go, "Go");
		multi.Objects = new[] { panel };
		multi.Choice = "Explode";
		Engine.Frame();
		Click(50, 25);
		Assert.True(panel.activeSelf);
		// The unknown choice raises exactly one ArgumentException and leaves the panel unchanged.
		// A valid choice afterwards still runs.
		Assert.IsType<System.ArgumentException>(Engine.Exceptions.Single());

		multi.Choice = "ToggleActivate";
		Click(50, 25);
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void AnImageKeepsItsTextureWhenTheResourceIsNotATexture()
	{
		Manager();
		Resources.Register("car", Tex("car"));
		Resources.Register("song", new AudioClip("song", 1f));
		UI_Image image = Add<UI_Image>("Image", 0, 0, 40, 40);
		image.Resource = "car";
		Engine.Frame();
		image.Resource = "song";
		Engine.Frame();
		Assert.Equal(new[] { "DrawTexture car (0,0,40,40)" }, Drawn());
		// The earlier texture is kept and an error is logged.
		Assert.Contains("UI_Image: ERROR: Resource not an image - song", Debug.Logged);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ACrossFadingPrefabShowsItsFirstAtOnceThenFadesToTheNext()
	{
		Manager();
		// The labels made while CreatingAssets is set are registered as the sources the prefab
		// loads by name.
		Engine.CreatingAssets = true;
		foreach (string name in new[] { "A", "B" })
		{
			UI_Label label = Add<UI_Label>("Panel_" + name, 0, 0, 100, 20);
			label.Text = "Panel " + name;
			Resources.Register(label.name, label.gameObject);
		}
		Engine.CreatingAssets = false;
		UI_Prefab panel = Add<UI_Prefab>("Panel", 0, 0, 100, 20);
		panel.CrossFade = true;
		panel.Resource = "Panel_A";
		Engine.RunFrames(2);
		// The first resource appears without any fade.
		Assert.Equal(new[] { "Label \"Panel A\" (0,0,100,20)" }, Drawn());

		panel.Resource = "Panel_B";
		Engine.RunSeconds(0.2f);
		// Mid-fade, both panels draw with a partial alpha.
		Assert.Equal(2, Drawn().Count(d => d.Contains(" color (1,1,1,0.")));
		Engine.RunSeconds(0.4f);
		Assert.StartsWith("Label \"Panel B\" (0,0,100,20)", Assert.Single(Drawn()));

		// A change during a fade: the panel still fading out goes at once.
		panel.Resource = "Panel_A";
		Engine.RunSeconds(0.2f);
		panel.Resource = "Panel_B";
		Engine.RunSeconds(0.6f);
		// A change during a fade drops the outgoing panel, and after 0.6 seconds only B is drawn.
		Assert.StartsWith("Label \"Panel B\" (0,0,100,20)", Assert.Single(Drawn()));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ADragPastTheAreaClampsTheValueToOne()
	{
		Manager();
		UI_Container track = Add<UI_Container>("Track", 0, 0, 120, 20);
		UI_DragImage knob = Add<UI_DragImage>("Knob", 0, 0, 20, 20, 0, track);
		knob.DragArea = track;
		knob.UnitMax = 100;
		Engine.Frame();
		Mouse(EventType.MouseDown, 10, 10);
		Mouse(EventType.MouseDrag, 115, 10);
		Engine.Frame();
		// A drag of 105 to the right would pass the 100-unit travel, so the value clamps at 1.
		// Dragging back past the start gives 0.
		Assert.Equal(1f, knob.Value);
		Mouse(EventType.MouseDrag, 1, 10);
		Engine.Frame();
		Assert.Equal(0f, knob.Value);
		Assert.Empty(Engine.Exceptions);
	}

	// Issue 3: the project's own scrolling container, direction hints, button variants and fade
	static UI_ScrollingContainer Pages(out UI_Button second)
	{
		UI_ScrollingContainer pages = Add<UI_ScrollingContainer>("Pages", 0, 0, 200, 100);
		// One page is 200 wide, so Second at x 300 sits on the second page.
		pages.LockAmount = 200;
		Button("First", 0, 0, 0, pages);
		second = Button("Second", 300, 0, 0, pages);
		return pages;
	}

	[Fact]
	public void AScrollSnapsToThePageAndClicksHitWhereChildrenAreDrawn()
	{
		Manager();
		UI_Button second;
		UI_ScrollingContainer pages = Pages(out second);
		Engine.Frame();
		Mouse(EventType.MouseDown, 150, 50);
		Mouse(EventType.MouseDrag, 40, 50);
		Mouse(EventType.MouseUp, 40, 50);
		Engine.RunSeconds(1f);
		// A leftward drag of 110 snaps to the next page boundary at −200.
		Assert.Equal(-200f, pages.CurrentOffset.x);
		// Second is now drawn at 300 − 200 = 100.
		Assert.Contains("DrawTexture Second (100,0,100,50)", Drawn());

		Click(150, 25);
		// The click hits where Second is drawn, not where it was placed.
		Assert.Equal(new[] { 1, 0 }, new[] { Clicks("Second"), Clicks("First") });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DirectionHintsShowOnlyWhereTheContentCanStillScroll()
	{
		Manager();
		UI_Button second;
		UI_ScrollingContainer pages = Pages(out second);
		GameObject hints = new GameObject("Hints");
		hints.SetActive(false);
		UI_DirectionHint hint = hints.AddComponent<UI_DirectionHint>();
		hint.HintProvider = pages.gameObject;
		hint.LeftHint = Add<UI_Box>("Left", 0, 0, 10, 10).gameObject;
		hint.RightHint = Add<UI_Box>("Right", 190, 0, 10, 10).gameObject;
		hints.SetActive(true);
		Engine.RunSeconds(0.5f);
		// On the first page only the right hint shows.
		Assert.Equal(new[] { false, true }, new[] { hint.LeftHint, hint.RightHint }.Select(h => h.GetComponent<UI_Control>().IsVisible));

		pages.LockTarget.x = -200;
		// Force applies the new lock target.
		pages.Force();
		Engine.RunSeconds(0.5f);
		Assert.Equal(new[] { true, false }, new[] { hint.LeftHint, hint.RightHint }.Select(h => h.GetComponent<UI_Control>().IsVisible));

		// With the second page gone, back on the first there is nowhere left to scroll.
		second.gameObject.SetActive(false);
		pages.LockTarget.x = 0;
		pages.Force();
		Engine.RunSeconds(0.5f);
		Assert.Equal(new[] { false, false }, new[] { hint.LeftHint, hint.RightHint }.Select(h => h.GetComponent<UI_Control>().IsVisible));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ToggleAndTouchButtonsFireTheEventBesideThem()
	{
		Manager();
		GameObject panel = new GameObject("Panel");
		UI_Button[] buttons = { Add<UI_ToggleButton>("Toggle", 0, 0, 100, 50), Add<UI_TouchArea>("Touch", 0, 100, 100, 50) };
		foreach (UI_Button b in buttons)
		{
			// Each button carries a UI_CommonEvents that toggles the same panel.
			UI_CommonEvents toggle = Beside<UI_CommonEvents>(b, "Toggle");
			toggle.Action = UI_CommonEvents.Actions.ToggleActivate;
			toggle.ToggleGameObject = panel;
		}
		Engine.Frame();
		Click(50, 25);
		Assert.False(panel.activeSelf);
		Click(50, 125);
		// The panel starts active, so the first click hides it and the second shows it again.
		Assert.True(panel.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSceneFadeEnds()
	{
		Fresh.Prefs();
		Engine.Reset();
		NewFade fade = new GameObject("Fade").AddComponent<NewFade>();
		fade.FadeTime = 0.5f;
		Engine.Frame();
		Assert.True(fade.IsFading());
		// While fading, the fade draws one item a frame. After its 0.5-second FadeTime it draws
		// nothing.
		Assert.Single(Drawn());
		Engine.RunSeconds(0.5f);
		Assert.False(fade.IsFading());
		Assert.Empty(Drawn());
		Assert.Empty(Engine.Exceptions);
	}
}
