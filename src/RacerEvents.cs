/*
 * Routes UI input to the camera and board: StartEvent and StopEvent begin and end a camera drag,
 * and HandleEvent runs the configured Action, each guarded by a check that its target is assigned.
 * None and RotateCamera have no case and do nothing.
 */
using System;
using UnityEngine;

public class RacerEvents : MonoBehaviour, ISimpleEvent, ISimpleDrag
{
	public enum Actions
	{
		None,
		RotateCameraLeft,
		RotateCameraRight,
		RotateBlock,
		RotateCamera,
		Restart,
		HighScore,
		Continue,
		Refuel,
		NextLevel
	}

	public string Name;

	public RacerEvents.Actions Action;

	public RacerCamera CameraControl;

	public RacerBoard BoardManager;

	/// <summary>
	/// Passed to RotateBlock and then set back to true, so a false value affects only one rotation.
	/// </summary>
	public bool HumanTouch = true;

	public string HandlerName
	{
		get
		{
			return this.Name;
		}
	}

	public void StartEvent()
	{
		if (this.CameraControl)
		{
			this.CameraControl.StartDrag();
		}
	}

	public void StopEvent()
	{
		if (this.CameraControl)
		{
			this.CameraControl.StopDrag();
		}
	}

	public void HandleEvent()
	{
		switch (this.Action)
		{
		case RacerEvents.Actions.RotateCameraLeft:
			if (this.CameraControl)
			{
				this.CameraControl.RotateLeft();
			}
			break;
		case RacerEvents.Actions.RotateCameraRight:
			if (this.CameraControl)
			{
				this.CameraControl.RotateRight();
			}
			break;
		case RacerEvents.Actions.RotateBlock:
			if (this.BoardManager)
			{
				// Uses the GameObject's name, not the Name field.
				this.BoardManager.RotateBlock(base.name, this.HumanTouch);
				this.HumanTouch = true;
			}
			break;
		case RacerEvents.Actions.Restart:
			if (this.BoardManager)
			{
				// In the Tutorial scene the score is not posted, but the game still restarts.
				if (Application.loadedLevelName != "Tutorial")
				{
					this.BoardManager.UpdateScoreToSocialMedia();
				}
				this.BoardManager.RestartGame();
			}
			break;
		case RacerEvents.Actions.Continue:
			if (this.BoardManager)
			{
				this.BoardManager.ContinueGameAfterRepair();
			}
			break;
		case RacerEvents.Actions.Refuel:
			if (this.BoardManager)
			{
				this.BoardManager.ContinueGameAfterRefuel();
			}
			break;
		case RacerEvents.Actions.HighScore:
			if (this.BoardManager)
			{
				// Loads the HighScore scene, though only when a BoardManager is assigned.
				Application.LoadLevel("HighScore");
			}
			break;
		case RacerEvents.Actions.NextLevel:
			if (this.BoardManager)
			{
				this.BoardManager.NextLevel();
			}
			break;
		}
	}
}
