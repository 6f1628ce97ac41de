/*
 * Each Update calls DestroyImmediate on PickedObject, so an assigned object is removed on the next
 * frame this component runs.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour 
{
	public GameObject PickedObject = null;
	void Update () 
	{
		UnityEngine.Object.DestroyImmediate(PickedObject);
	}
}
