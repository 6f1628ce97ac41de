/*
 * Keeps a single music object across scene loads. Any copy that isn't the object
 * FindGameObjectWithTag("MUSIC") returns destroys itself.
 */
using UnityEngine;

public class TitleMusic : MonoBehaviour {
	public GameObject PickedObject;

    void Awake() {
        GameObject MusicObject = GameObject.FindGameObjectWithTag("MUSIC");
        if(MusicObject != gameObject) {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(transform.gameObject);
    }
}
