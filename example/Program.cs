// The start: does the host's part (what a scene would hold, built by Scenes) and runs the engine stand-in's frames.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Race";
		Scenes.Start(scene);
		for (int frame = 0; frame < 30 * 60 && !Application.quitRequested; frame++)
			Engine.Frame();
		GameCenterR8 store = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		Console.WriteLine("Scene " + Application.loadedLevelName + " ran " + Time.frameCount + " frames; coins " + store.SoftCurrency);
	}
}
