/*
 * Static helpers for working with groups of scene objects: collecting by tag across a hierarchy
 * and switching a whole array on or off.
 */
using System.Collections;
using UnityEngine;


public class Util {
	
	// Recursive function to find game objects with a specific tag
	public static GameObject[] RecursiveFindMultiple(GameObject obj,string tag, bool inverse) {
		ArrayList RetObj = new ArrayList();
		
		if (inverse) {
			if (obj.tag != tag) {
				RetObj.Add(obj);
			}
		} else {
			if (obj.tag == tag) {
				RetObj.Add(obj);
			}
		}
		
		foreach (Transform child in obj.gameObject.transform) {
			//Search Recursive
			GameObject[] ObjFound = RecursiveFindMultiple(child.gameObject,tag,inverse);
			if (ObjFound.Length > 0) {
				RetObj.AddRange (ObjFound);
			}
		}
		return (GameObject[])RetObj.ToArray (typeof(GameObject));
	}

	public static void SetActiveState(GameObject[] objects, bool state)
	{
		foreach (GameObject obj in objects)
		{
			// Each object's own flag is set; its children are not changed.
			obj.SetActive (state);
		}
	}
	
}
