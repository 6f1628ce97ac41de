/*
 * Drives a dial arrow between -24.5 and 23.8 degrees: normally it shows the car speed, and once
 * the user drags it follows the pointer and sets NormalizedValue from 0 to 1. StartEvent and
 * StopEvent switch dragging, which during a slowdown is accepted only if UserCanOverride, and then
 * clears the board's slowdown.
 */
using UnityEngine;

public class SpeedControl : MonoBehaviour, ISimpleDrag
{
	private const float kMinRotation = -24.5f;

	private const float kMaxRotation = 23.8f;

	public string Name;

	public GameObject Arrow;

	public float YAdjust;

	public float NormalizedValue;

	public float CurrentCarSpeed;

	public float MinCarSpeed;

	public float SlowDownTarget;

	public bool UserValue;

	public bool UserCanOverride;

	private bool EnableDrag;

	private bool AutoSpeed = true;

	public Vector3 vU = Vector3.zero;

	public string HandlerName
	{
		get
		{
			return this.Name;
		}
	}

	private void Start()
	{
		this.Reset();
	}

	public void Reset()
	{
		this.NormalizedValue = 0f;
		this.Arrow.transform.rotation = Quaternion.AngleAxis(-kMaxRotation, Vector3.forward);
		this.vU = Vector3.zero;
		this.CurrentCarSpeed = 0f;
		this.AutoSpeed = true;
	}

	private float Scale(float value, float min, float max, float minScale, float maxScale)
	{
		return minScale + (value - min) / (max - min) * (maxScale - minScale);
	}

	private float NormaliseCarSpeed()
	{
		// Maps speed 0 to 150 onto 23.8 down to -24.5 without clamping; 75 gives -0.35.
		return this.Scale(this.CurrentCarSpeed, 0f, 150f, kMaxRotation, kMinRotation);
	}

	private void Update()
	{
		float angle = 0f;
		float carSpeedAngle = this.NormaliseCarSpeed();
		float minSpeedAngle = this.Scale(this.MinCarSpeed, 0f, 150f, kMaxRotation, kMinRotation);
		if ((this.EnableDrag && this.SlowDownTarget == 0f) || (this.EnableDrag && this.UserCanOverride))
		{
			this.vU = Input.mousePosition - new Vector3(Screen.width / 2, this.YAdjust, 0f);
			// Nothing in this class sets UserValue back to false.
			this.UserValue = true;
			if (this.UserCanOverride && this.SlowDownTarget != 0f)
			{
				Debug.Log("User Can Override -> ENABLED!!!");
				RacerBoard board = GameObject.FindGameObjectWithTag("GameBoard").GetComponent<RacerBoard>();
				board.SlowdownCar = false;
				board.levelSpeedPreSlowdown = 0f;
				this.UserCanOverride = false;
				this.SlowDownTarget = 0f;
			}
		}
		if (this.UserValue)
		{
			Vector3 to = new Vector3(0f, Screen.height, 0f);
			angle = VectorUtil.AngleBetweenSigned(this.vU, to);
			angle = Mathf.Clamp(angle, kMinRotation, kMaxRotation);
			// Angles at or above the minimum-speed angle mean slower than MinCarSpeed, so the
			// arrow and value are left as they were.
			if (angle >= minSpeedAngle)
			{
				return;
			}
			this.Arrow.transform.rotation = Quaternion.AngleAxis(-angle, Vector3.forward);
			// Maps -24.5 to 1 and 23.8 to 0; -0.35 gives 1 - 24.15/48.3 = 0.5.
			this.NormalizedValue = 1f - (angle + Mathf.Abs(kMinRotation)) / (kMaxRotation + Mathf.Abs(kMinRotation));
		}
		else
		{
			this.Arrow.transform.rotation = Quaternion.AngleAxis(-carSpeedAngle, Vector3.forward);
		}
	}

	public void StartEvent()
	{
		this.EnableDrag = true;
	}

	public void StopEvent()
	{
		this.EnableDrag = false;
	}
}
