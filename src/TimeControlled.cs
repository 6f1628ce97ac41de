/*
 * Turns target objects on or off by comparing the time of day from the Environment on the AM2PM
 * object with a From to To window, inclusive at both ends.
 */
using System;
using UnityEngine;

public class TimeControlled : MonoBehaviour
{
	public string From = "12:00";

	public string To = "13:00";

	public bool ActiveState = true;

	public GameObject[] Targets;

	private Environment mEnv;

	private TimeSpan FromTs;

	private TimeSpan ToTs;

	private bool mInvertState;

	private void Start()
	{
		if (this.Targets.Length == 0)
		{
			Debug.Log("WARNING! TimeControlled - No target objects?");
		}
		GameObject am2pm = GameObject.Find("AM2PM");
		this.mEnv = ((am2pm != null) ? ((Environment)am2pm.GetComponent(typeof(Environment))) : null);
		if (this.mEnv == null)
		{
			Debug.Log("WARNING! TimeControlled - Can't find AM2PM obj/Environment component?");
		}
		this.FromTs = TimeSpan.Parse(this.From);
		this.ToTs = TimeSpan.Parse(this.To);
		// A window crossing midnight is swapped and inverted: 22:00 to 02:00 becomes 02:00 to
		// 22:00 with results flipped, so ActiveState applies outside that span.
		if (this.FromTs > this.ToTs)
		{
			TimeSpan timeSpan = this.ToTs;
			this.ToTs = this.FromTs;
			this.FromTs = timeSpan;
			this.mInvertState = true;
		}
	}

	private void Update()
	{
		if (this.Targets.Length == 0 || !this.mEnv)
		{
			return;
		}
		TimeSpan timeOfDay = this.mEnv.TimeOfDay;
		bool inWindow = timeOfDay >= this.FromTs;
		inWindow &= (timeOfDay <= this.ToTs);
		bool active = inWindow ? this.ActiveState : (!this.ActiveState);
		active ^= this.mInvertState;
		foreach (GameObject target in this.Targets)
		{
			// Only changed targets are touched; a particle emitter on the target is switched to
			// match.
			if (target.activeSelf != active)
			{
				target.SetActive(active);
				if (target.particleEmitter != null)
				{
					target.particleEmitter.emit = active;
				}
			}
		}
	}
}
