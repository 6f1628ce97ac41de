using UnityEngine;

public class VectorUtil
{
	/// <summary>
	/// Angle is in degrees. A positive angle turns counterclockwise.
	/// </summary>
	public static void Rotate(ref Vector2 v, float angle)
	{
		angle = 0.017453292f * angle;
		float x;
		float num = Mathf.Cos(angle);
		float num2 = Mathf.Sin(angle);
		x = v.x * num - v.y * num2;
		v.y = v.x * num2 + v.y * num;
		v.x = x;
	}

	public static void Normalise(ref Vector2 v)
	{
		float magnitude = v.magnitude;
		// A zero vector is left as is, avoiding a divide by zero.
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
		float num = VectorUtil.DotProduct(v0, v1);
		// Clamping keeps rounding past ±1 from turning Acos into NaN. The result lies in 0..180.
		if (limit)
		{
			if (num > 1f)
			{
				num = 1f;
			}
			if (num < -1f)
			{
				num = -1f;
			}
		}
		float result = 57.29578f * Mathf.Acos(num);
		return result;
	}

	public static float AngleBetweenSigned(Vector2 v0, Vector2 v1)
	{
		float num = VectorUtil.AngleBetween(v0, v1, true);
		Vector2 v2 = new Vector2(v0.x, v0.y);
		// If v0 turned clockwise by the angle doesn't land within 1 degree of v1, then v1 was
		// counterclockwise and the sign flips. For v0 (1,0) and v1 (0,1) this gives -90. Angles
		// under 0.5 degrees always come back positive.
		VectorUtil.Rotate(ref v2, -num);
		float num2 = VectorUtil.AngleBetween(v2, v1, true);
		if (num2 >= 1f)
		{
			num = -num;
		}
		return num;
	}
}
