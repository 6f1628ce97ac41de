/*
 * Starts "Race" on fresh PlayerPrefs, expects the "GCManager" store loaded with 100 coins, saves
 * 250, and expects 250 once the scene starts again.
 */
using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void ProgressStoreLoadsOnAwakeAndSurvivesARestart()
	{
		Fresh.Prefs();
		Scenes.Start("Race");
		GameCenterR8 store = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		Assert.True(store.mDataLoaded);
		Assert.Equal(100, store.SoftCurrency);
		store.SoftCurrency = 250;
		store.SaveData();

		Scenes.Start("Race");
		store = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		Assert.Equal(250, store.SoftCurrency);
		Assert.Empty(Engine.Exceptions);
	}
}
