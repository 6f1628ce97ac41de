using UnityEngine;

/// <summary>
/// LinkToProfileImage is assigned in the Inspector. The component runs no logic of its own.
/// </summary>
public class GetFBImage : MonoBehaviour {

	public UI_Image LinkToProfileImage;
	private Texture2D bumhole;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}

}
