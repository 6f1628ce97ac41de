// A stand-in for DebugConsole, the in-game debug console script the project used (a third-party Unity
// script, not part of this repository). Only its visibility flag is kept: SteamPower hides the console.
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
	public static bool isVisible = true;
}
