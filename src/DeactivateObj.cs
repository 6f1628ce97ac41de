using UnityEngine;

public class DeactivateObj : MonoBehaviour {

	private float m_fStartTime;
	public float deactiveTime = 0.2f;
	// Use this for initialization
	void OnEnable () {

		m_fStartTime = Time.time;
	
	}
	
	// Update is called once per frame
	void Update () {
		// Hides the object once deactiveTime seconds have passed since it was last enabled.
		if (Time.time  > m_fStartTime + deactiveTime) {
			gameObject.SetActive(false);
		}
	}
}
