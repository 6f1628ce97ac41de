// The start: does the host's part (what a scene would hold, built by Scenes) and runs the engine stand-in's frames.
// In a race it plays too: it taps the block ahead of the car until the road joins up (turning toward the flag or
// the finish line when it can), presses the buttons of the end-of-run menus, and prints what the player sees.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Race";
		Debug.echo = false;
		Scenes.Start(scene);
		GameCenterR8 store = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		GameObject boardObj = GameObject.FindGameObjectWithTag("GameBoard");
		RacerBoard board = boardObj != null ? boardObj.GetComponent<RacerBoard>() : null;
		int levelUps = 0, ends = 0;
		string last = null;
		for (int frame = 0; frame < 30 * 60 * 4 && !Application.quitRequested && levelUps < 2 && ends < 4; frame++)
		{
			Engine.Frame();
			if (board == null) continue;
			string seen = string.Format("{0,-6} score {1} odo {2} coins {3} level {4}", board.Status.Text, board.Score.Text,
				board.Odo.Text, board.CurrencyLabel.Text, store.CurrentLevel + 1);
			if (board.Multiplier.Text != "") seen += " " + board.Multiplier.Text;
			if (seen != last) Console.WriteLine("{0,6:0.0}s  {1}  fuel {2:0}", Time.time, seen, board.Car.mUIFuel);
			last = seen;
			if (Shown("MENU_Hint"))
			{
				Console.WriteLine("{0,6:0.0}s  hint: {1} (board paused: {2})", Time.time, GameObject.FindGameObjectWithTag("TUTORIAL_HINT").GetComponent<UI_Label>().Text, board.Paused);
				Engine.RunSeconds(1f);
				Press("MENU_Hint", "BUTTON_HintClose");
			}
			foreach (string menu in new string[] { "MENU_Crashed", "MENU_OutOfFuel", "MENU_Win" })
			{
				if (!Shown(menu)) continue;
				Console.WriteLine("{0,6:0.0}s  {1} shown: {2}", Time.time, menu, menu == "MENU_Win" ? "level done, progress saved (level " + (store.CurrentLevel + 1) + " next, best " + store.BestScore + ")" : "the run ends");
				if (menu == "MENU_Win") levelUps++; else ends++;
				if (scene == "Tutorial" && menu == "MENU_Win") { levelUps = 2; break; }
				Engine.RunSeconds(1f);
				Press(menu, menu == "MENU_Win" ? "BUTTON_NextLevel" : "BUTTON_Restart");
				if (menu == "MENU_Win") GameObject.Find(menu).SetActive(false);
			}
			Steer(board);
		}
		Console.WriteLine("Scene " + Application.loadedLevelName + " ran " + Time.frameCount + " frames; coins " + store.SoftCurrency
			+ "; tutorial done " + store.mTutorialDone + "; best score " + store.BestScore + "; runs " + store.TimesPlayed + " scoring " + store.TotalScore);
		Engine.Quit();
	}

	static bool Shown(string menu)
	{
		return GameObject.Find(menu) != null;
	}

	// A button press reaches the button's ISimpleEvent.
	static void Press(string menu, string button)
	{
		Console.WriteLine("        press " + button);
		((ISimpleEvent)GameObject.Find(menu).transform.Find(button).GetComponent(typeof(ISimpleEvent))).HandleEvent();
	}

	static GameObject s_Block;
	static int s_Taps, s_Wait;

	// Taps the block the car drives into next while it does not join up, leads off the board or away from the target;
	// after each round of four taps it asks less of the block.
	public static void Steer(RacerBoard board)
	{
		AI_CAR car = board.Car;
		if (!car.Drive || car.Crashed || car.CurrentCube == null || board.Paused || --s_Wait > 0) return;
		Vector3 exit = Exit(car.CurrentCube);
		Vector3 ahead = exit + (exit - car.CurrentCube.transform.position);
		GameObject block = null;
		foreach (Transform t in board.BoardRoot.transform)
			if ((t.position - ahead).magnitude < 10f) block = t.gameObject;
		if (block != s_Block) { s_Block = block; s_Taps = 0; }
		bool bad = car.NextCube == null;
		if (!bad)
		{
			Vector3 next = Exit(car.NextCube), centre = board.GetBlock(0).transform.position;
			GameObject target = Target(board);
			bool off = next.x < centre.x - 40f || next.z < centre.z - 40f || next.x > centre.x + 540f || next.z > centre.z + 540f;
			bool away = target != null && (next - target.transform.position).magnitude > (exit - target.transform.position).magnitude;
			bad = (s_Taps < 8 && off) || (s_Taps < 4 && away);
		}
		if (!bad || block == null || s_Taps >= 12) return;
		Vector2 tap = RaceScene.GuiPosition(Camera.main, block.transform.position);
		Engine.QueueMouse(EventType.MouseDown, tap);
		Engine.QueueMouse(EventType.MouseUp, tap);
		s_Taps++;
		s_Wait = 3;
	}

	static Vector3 Exit(GameObject block)
	{
		return block.GetComponent<BlockTag>().mRoutes[0].GetNodePlacement(1f);
	}

	// The flag while one is out, else the finish line once it is down.
	static GameObject Target(RacerBoard board)
	{
		Transform flag = board.BoardOthers.transform.Find("Flag");
		if (flag != null) return flag.gameObject;
		foreach (Transform t in board.BoardRoot.transform)
			if (t.name.EndsWith("FinishLine")) return t.gameObject;
		return null;
	}
}
