using UnityEngine;

// A UI_Container whose children scroll by CurrentOffset. A mouse drag moves the content, and on
// release it eases to the nearest page of LockAmount. Offsets run from 0 down to MaxOffset, which
// is negative when the children overhang, so page n sits at -n * LockAmount.
public class UI_ScrollingContainer : UI_Container, IDirectionHintProvider
{
	public float LockAmount = 100.0f;
	public float LockSpeed = 10.0f;
	public Vector2 LockTarget;

	private bool Dragging = false;
	private bool Locking = false;
	private Vector2 DragLast;

	public void Force()
	{
		ClientOffset = LockTarget;
		Locking = false;
	}

	// A direction is valid while the content can still scroll that way
	public bool IsValidDirection(UI_DirectionHint.Direction direction)
	{
		switch (direction)
		{
			case UI_DirectionHint.Direction.kLeft:
				return ClientOffset.x < 0f;
			case UI_DirectionHint.Direction.kRight:
				return ClientOffset.x > MaxOffset.x;
			case UI_DirectionHint.Direction.kUp:
				return ClientOffset.y < 0f;
			default:
				return ClientOffset.y > MaxOffset.y;
		}
	}

	public override void ControlOnCancel()
	{
		Dragging = false;
		base.ControlOnCancel();
	}

	protected override UI_Control ControlOnInput()
	{
		Event ev = Event.current;
		Vector2 mp = ev.mousePosition;

		// Children are hit where they are drawn, shifted by the offset
		ev.mousePosition = mp - ClientOffset;
		UI_Control Result = base.ControlOnInput();
		ev.mousePosition = mp;

		switch (ev.type)
		{
			case EventType.MouseDown:
				// A press on a child still starts a drag, so pages of buttons can be scrolled
				if (ClientRect.Contains(mp))
				{
					Dragging = true;
					Locking = false;
					DragLast = mp;
					Result = Result ? Result : this;
				}
				break;

			case EventType.MouseDrag:
				if (Dragging)
				{
					ClientOffset = ClampOffset(ClientOffset + (mp - DragLast));
					DragLast = mp;
					Result = this;
				}
				break;

			case EventType.MouseUp:
				if (Dragging)
				{
					// Lock to the nearest page
					Dragging = false;
					LockTarget = ClampOffset(new Vector2(Snap(ClientOffset.x), Snap(ClientOffset.y)));
					Locking = true;
					Result = Result ? Result : this;
				}
				break;
		}

		return Result;
	}

	protected override void ControlOnUpdate()
	{
		base.ControlOnUpdate();

		// Ease towards the locked page, then sit on it exactly
		if (Locking)
		{
			ClientOffset = Vector2.Lerp(ClientOffset, LockTarget, Time.deltaTime * LockSpeed);
			if ((ClientOffset - LockTarget).magnitude < 0.5f)
			{
				ClientOffset = LockTarget;
				Locking = false;
			}
		}
	}

	private float Snap(float offset)
	{
		return (LockAmount > 0f) ? Mathf.Round(offset / LockAmount) * LockAmount : offset;
	}

	private Vector2 ClampOffset(Vector2 offset)
	{
		Vector2 Max = MaxOffset;
		return new Vector2(Mathf.Clamp(offset.x, Mathf.Min(Max.x, 0f), 0f), Mathf.Clamp(offset.y, Mathf.Min(Max.y, 0f), 0f));
	}
}
