using UnityEngine;

// A fixed camera pose; Rotation is in Euler angles
[System.Serializable]
public class CameraSetup
{
	public Vector3 Position;
	public Vector3 Rotation;
}
