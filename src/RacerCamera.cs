/*
 * Places the camera either at one of four preset poses chosen by index, or on an orbit around the
 * origin whose angle follows pointer drags and whose distance and height follow a slider. Other
 * components call StartDrag, StopDrag, RotateLeft and RotateRight, and Update applies the active
 * style each frame. Start saves the first camera and angle for Reset, shows the fixed-mode
 * adjusters only in Fixed style, and sets the slider to DefaultCameraT.
 */
using UnityEngine;

public class RacerCamera : MonoBehaviour
{
	public enum CameraStyles
	{
		Fixed,
		Free
	}

	public RacerCamera.CameraStyles CameraStyle = RacerCamera.CameraStyles.Free;

	public int CurrentCamera;

	/// <summary>
	/// RotateLeft and RotateRight wrap CurrentCamera within 0 to 3, so four entries are needed.
	/// </summary>
	public CameraSetup[] Cameras = new CameraSetup[4];

	public float Angle;

	public Vector2 CameraLocation = new Vector2(8f, 8f);

	public Vector2 CameraMax = new Vector2(430f, 554f);

	/// <summary>
	/// UpdateFree lerps CameraLocation between CameraMin and CameraMax by the slider value; 0.5
	/// with these defaults gives (480, 362).
	/// </summary>
	public Vector2 CameraMin = new Vector2(530f, 170f);

	public float TargetYOffset;

	public float DefaultCameraT = 0.5f;

	public UI_Control[] FixedAdjusters;

	public GameObject ViewController;

	private float mPlaneAngle;

	private bool mDragging;

	private bool mStartDrag;

	private float mDragStartAngle;

	private int mStartCamera;

	private float mStartAngle;

	private IUnitControlProvider mViewController;

	private Vector3 mDragPosition = default(Vector3);

	private Quaternion mDragRotation = default(Quaternion);

	private void Start()
	{
		this.mStartCamera = this.CurrentCamera;
		this.mStartAngle = this.Angle;
		foreach (UI_Control adjuster in this.FixedAdjusters)
		{
			adjuster.IsVisible = (this.CameraStyle == RacerCamera.CameraStyles.Fixed);
		}
		if (this.ViewController != null)
		{
			this.mViewController = (this.ViewController.GetComponent(typeof(IUnitControlProvider)) as IUnitControlProvider);
			if (this.mViewController != null)
			{
				this.mViewController.Value = this.DefaultCameraT;
			}
		}
	}

	public void Reset()
	{
		this.Angle = this.mStartAngle;
		this.CurrentCamera = this.mStartCamera;
	}

	public void RotateRight()
	{
		// Increments first, then wraps: 3 becomes 4, which fails the test, so the result is 0.
		this.CurrentCamera = ((++this.CurrentCamera <= 3) ? this.CurrentCamera : 0);
	}

	public void RotateLeft()
	{
		this.CurrentCamera = ((--this.CurrentCamera >= 0) ? this.CurrentCamera : 3);
	}

	public void StartDrag()
	{
		this.mDragging = true;
		this.mStartDrag = true;
		// Saved so UpdateFree can put the camera back in this pose before each raycast, keeping
		// the pointer-to-ground mapping fixed during the drag when this is the main camera.
		this.mDragPosition = base.transform.position;
		this.mDragRotation = base.transform.rotation;
	}

	public void StopDrag()
	{
		this.mDragging = false;
		this.mStartDrag = false;
	}

	private void Update()
	{
		switch (this.CameraStyle)
		{
		case RacerCamera.CameraStyles.Fixed:
			this.UpdateFixed();
			break;
		case RacerCamera.CameraStyles.Free:
			this.UpdateFree();
			break;
		}
	}

	private void UpdateFixed()
	{
		base.transform.position = this.Cameras[this.CurrentCamera].Position;
		base.transform.rotation = Quaternion.Euler(this.Cameras[this.CurrentCamera].Rotation);
	}

	private void UpdateFree()
	{
		if (this.mViewController != null)
		{
			float value = this.mViewController.Value;
			this.CameraLocation = this.CameraMin + (this.CameraMax - this.CameraMin) * value;
		}
		if (this.mDragging)
		{
			base.transform.position = this.mDragPosition;
			base.transform.rotation = this.mDragRotation;
			Plane plane = new Plane(Vector3.up, default(Vector3));
			// A second touch cancels the drag.
			if (Input.touchCount > 1)
			{
				this.StopDrag();
				return;
			}
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			float distance;
			if (plane.Raycast(ray, out distance))
			{
				Vector3 point = ray.GetPoint(distance);
				Vector2 v = new Vector2(point.x, point.z);
				// Signed angle of the ground hit point around the origin, measured from the +x
				// axis.
				this.mPlaneAngle = VectorUtil.AngleBetweenSigned(new Vector2(1f, 0f), v);
				if (this.mStartDrag)
				{
					this.mDragStartAngle = this.mPlaneAngle;
					this.mStartDrag = false;
				}
			}
		}
		// Adds the change since the last frame. A drag from 30 to 40 degrees on the ground plane
		// lowers Angle by 10. Setting mDragStartAngle to mPlaneAngle below makes the delta zero
		// while not dragging.
		this.Angle += this.mDragStartAngle - this.mPlaneAngle;
		this.mDragStartAngle = this.mPlaneAngle;
		// The (distance, height) pair is spun about the vertical axis by Angle, then the camera
		// aims at the origin raised by TargetYOffset.
		base.transform.position = Quaternion.Euler(0f, this.Angle, 0f) * new Vector3(this.CameraLocation.x, this.CameraLocation.y, 0f);
		base.transform.LookAt(new Vector3(0f, this.TargetYOffset, 0f), Vector3.up);
	}
}
