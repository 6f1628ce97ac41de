/*
 * Each frame, eases the UI_ScrollingContainer on the same object toward an offset of Index times
 * -LockAmount along the chosen axis.
 */
using System;
using UnityEngine;

public class UI_ScrollControl : MonoBehaviour
{
	public enum Modes
	{
		kIndex
	}

	public enum Directions
	{
		kHorizontal,
		kVertical
	}

	public UI_ScrollControl.Modes Mode;

	public UI_ScrollControl.Directions Direction;

	public int Index;

	private UI_ScrollingContainer Container;

	public float Speed = 1f;

	public float MinSpeed = 1f;

	public float MaxSpeed = 1f;

	private void Start()
	{
		this.Container = base.GetComponent<UI_ScrollingContainer>();
	}

	private void Update()
	{
		Vector2 target;
		if (this.Direction == UI_ScrollControl.Directions.kHorizontal)
		{
			target = new Vector2(this.Index * -this.Container.LockAmount, this.Container.CurrentOffset.y);
		}
		else
		{
			target = new Vector2(this.Container.CurrentOffset.x, this.Index * -this.Container.LockAmount);
		}
		// The step is a Time.deltaTime*Speed share of the remaining distance; its length, clamped
		// to MinSpeed..MaxSpeed, then scales the step, so with all three at 1 it is used
		// unchanged.
		Vector2 step = Vector2.Lerp(this.Container.CurrentOffset, target, Time.deltaTime * this.Speed) - this.Container.CurrentOffset;
		float magnitude = step.magnitude;
		magnitude = Mathf.Clamp(magnitude, this.MinSpeed, this.MaxSpeed);
		this.Container.CurrentOffset += step * magnitude;
	}
}
