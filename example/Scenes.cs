// The host's part of a scene: creates the objects that the scripts look up, by name, tag and layer.
using System;
using UnityEngine;

public static class Scenes
{
	// Resets the engine stand-in and loads the named scene through the scene builder.
	public static void Start(string scene)
	{
		Engine.Reset();
		Engine.SceneBuilder = Build;
		Engine.LoadScene(scene);
	}

	static void Build(string scene)
	{
		AddManagers();
		if (Array.IndexOf(Menus, scene) < 0) RaceScene.Build(scene);
	}

	// Scenes that are not races; any other name is a race ("Tutorial" with the tutorial's rules).
	static readonly string[] Menus = { "Menu", "HighScore", "Garage" };

	// The progress store first: other managers read its data in their Awake.
	public static GameCenterR8 AddManagers()
	{
		GameObject store = GameObject.FindGameObjectWithTag("GCManager");
		if (store != null) return store.GetComponent<GameCenterR8>();
		store = new GameObject("GCManager");
		store.tag = "GCManager";
		GameCenterR8 data = store.AddComponent<GameCenterR8>();
		// The scene loaded when a stage's last level is done.
		data.WinLevel = "Menu";
		return data;
	}

	// A named object, tagged when a tag is given, under parent when one is given.
	public static GameObject Make(string name, string tag, GameObject parent)
	{
		GameObject obj = new GameObject(name);
		if (tag != null) obj.tag = tag;
		if (parent != null) obj.transform.parent = parent.transform;
		return obj;
	}

	// A scene holds an unset string field as empty, not null (UI_Image reloads when Resource changes).
	public static UI_Image Image(string name, GameObject parent)
	{
		UI_Image image = Make(name, null, parent).AddComponent<UI_Image>();
		image.Resource = string.Empty;
		return image;
	}
}
