using UnityEngine;

/// <summary>
/// Empty placeholder; it has no behaviour yet.
/// </summary>
public class PostHighscore : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	void	postHighscore()
	{
	}
}
