/*
 * Static 2D vector helpers working in degrees.
 */
using UnityEngine;

public class VectorUtil
{
	public static void Rotate(ref Vector2 v, float angle)
	{
		angle = Mathf.Deg2Rad * angle;
		float cos = Mathf.Cos(angle);
		float sin = Mathf.Sin(angle);
		// x is held in a local because the y formula still needs the old v.x.
		float x = v.x * cos - v.y * sin;
		v.y = v.x * sin + v.y * cos;
		v.x = x;
	}

	public static void Normalise(ref Vector2 v)
	{
		float magnitude = v.magnitude;
		// A zero vector is left as is.
		if (magnitude > 0.0)
		{
			v.x /= magnitude;
			v.y /= magnitude;
		}
	}

	public static float DotProduct(Vector2 v0, Vector2 v1)
	{
		return v0.x * v1.x + v0.y * v1.y;
	}

	public static float AngleBetween(Vector2 v0, Vector2 v1, bool limit)
	{
		VectorUtil.Normalise(ref v0);
		VectorUtil.Normalise(ref v1);
		float dot = VectorUtil.DotProduct(v0, v1);
		// Clamping keeps Acos from returning NaN when rounding pushes the dot past ±1.
		if (limit)
		{
			if (dot > 1f)
			{
				dot = 1f;
			}
			if (dot < -1f)
			{
				dot = -1f;
			}
		}
		return Mathf.Rad2Deg * Mathf.Acos(dot);
	}

	public static float AngleBetweenSigned(Vector2 v0, Vector2 v1)
	{
		float angle = VectorUtil.AngleBetween(v0, v1, true);
		Vector2 rotated = new Vector2(v0.x, v0.y);
		VectorUtil.Rotate(ref rotated, -angle);
		float miss = VectorUtil.AngleBetween(rotated, v1, true);
		// v0 was turned clockwise by the angle; if that misses v1 the sign flips. For (1,0) to
		// (0,1): 90, rotated (0,-1), miss 180, result -90.
		if (miss >= 1f)
		{
			angle = -angle;
		}
		return angle;
	}
}
