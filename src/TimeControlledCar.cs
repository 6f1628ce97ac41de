/*
 * Turns a set of target objects on or off by whether the Environment's time of day falls inside a
 * From–To window. OnEnable reads the window from the TimeControlled component tagged
 * "EnvironmentTC", falling back to 06:00–18:00. It also finds the Environment on "AM2PM". Update
 * compares each frame and applies the result.
 */
using UnityEngine;
using System;

public class TimeControlledCar : MonoBehaviour {
	
	public GameObject[] Targets;	// generic set of sim non-drivelines
	private TimeControlled mEnv;
	public bool ActiveState; // temp, for 'Sync'
	private bool mInvertState; // special case 'Night' where to < from
	private Environment pEnviro;

	private TimeSpan FromTs;
	private TimeSpan ToTs;
	
	void OnEnable() {
		ActiveState = false;
		mInvertState = false;

		GameObject g1 = GameObject.Find("AM2PM");
		pEnviro = g1 != null ? (Environment)g1.GetComponent(typeof(Environment)) : null;
		if (pEnviro == null) {
			Debug.Log("WARNING! TimeControlled - Can't find AM2PM obj/Environment component?");
		}
		
		GameObject g0 = GameObject.FindGameObjectWithTag("EnvironmentTC");
		mEnv = g0 != null ? (TimeControlled)g0.GetComponent(typeof(TimeControlled)) : null;
		if (mEnv == null) {
			Debug.Log("WARNING! Time?");
			FromTs = TimeSpan.Parse("06:00");
	        ToTs = TimeSpan.Parse("18:00");
		} else {
	        FromTs = TimeSpan.Parse(mEnv.From);
	        ToTs = TimeSpan.Parse(mEnv.To);
		}
        // A window crossing midnight, such as 20:00 to 06:00, is stored as 06:00–20:00 with
        // mInvertState set. Update then enables targets outside that range.
        if (FromTs > ToTs)
        {	// swap them, invert state
            TimeSpan tmp = ToTs;
            ToTs = FromTs;
            FromTs = tmp;
            
            mInvertState = true;
        }
	}

	void Update() {
		if (Targets.Length == 0 || !pEnviro) {
			return;
		}
		
		TimeSpan timeToCompare = pEnviro.TimeOfDay;
		
        // Both bounds are inclusive. XOR with mInvertState flips the result: at 23:00 with the
        // swapped window, false ^ true gives enabled.
        bool enable = timeToCompare >= FromTs;
        enable &= timeToCompare <= ToTs;
        enable ^= mInvertState;
		
		// Apply to all targets
		foreach (GameObject T in Targets) {
			// Only targets whose state differs are changed, so particle emitters are switched just
			// on transitions.
			if (T.activeSelf != enable) {
				T.SetActive(enable);
				
				if (T.particleEmitter != null) T.particleEmitter.emit = enable;
			}
		}
	}
}
