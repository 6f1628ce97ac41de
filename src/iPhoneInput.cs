/*
 * Static touch data. touchCount is always 0, while touches and orientation keep their defaults
 * until assigned.
 */
using UnityEngine;

public class iPhoneInput
{
	public struct pos {
		public Vector2 position;
		public Vector2 deltaPosition;
		public iPhoneTouchPhase phase;

	};

	static public pos[] touches;

	static public iPhoneOrientation orientation;

	static public int touchCount
	{
		get { return 0; }
	}
}
