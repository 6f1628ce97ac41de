// Part of the stand-in for the Unity engine API used by the game's scripts (not the engine): cameras (nothing is drawn).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float fieldOfView = 60f;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c != null && c.enabled && c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		// Perspective ray through a screen point (pixels, (0,0) bottom-left) from the camera's position.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = Math.Max(1, Screen.width), h = Math.Max(1, Screen.height);
			float x = position.x / w * 2f - 1f, y = position.y / h * 2f - 1f;
			float t = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			Transform tr = transform;
			Vector3 dir = tr.forward + tr.right * (x * t * (w / h)) + tr.up * (y * t);
			return new Ray(tr.position, dir);
		}

		public void Render() { }
	}
}
