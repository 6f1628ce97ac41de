/*
 * Logs one random int at start: 0, 1 or 2, since int Random.Range excludes the upper bound.
 */
using UnityEngine;

public class TestRandom : MonoBehaviour {

	private int maxR = 3;

	void Start () {
		Debug.Log (Random.Range (0, maxR).ToString ());
	}

	void Update () {

	}
}
