using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine stand-in afresh, with its own PlayerPrefs file and the same random sequence.
public static class Fresh
{
	public static string Prefs()
	{
		string file = Path.Combine(Path.GetTempPath(), "racer-prefs-" + Path.GetRandomFileName());
		PlayerPrefs.filePath = file;
		Debug.echo = false;
		Random.InitState(1);
		return file;
	}
}
