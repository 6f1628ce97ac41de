/*
 * Turns global fog off only while this camera renders.
 */
using UnityEngine;

public class CameraNoFog : MonoBehaviour
{
	private void OnPreRender()
	{
		RenderSettings.fog = false;
	}

	private void OnPostRender()
	{
		RenderSettings.fog = true;
	}
}
