using UnityEngine;

public class UI_Actions : MonoBehaviour
{
	// Variables
	public AudioClip SoundClip;
	public string SoundResource = string.Empty;
	
	// Handles
	private AudioSource audioSource;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Initialization
		if (SoundClip || SoundResource.Length > 0)
		{
			// Create
			audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
			audioSource.playOnAwake = false;
		}
	}
	
	/// <summary>
	/// Loads the scene.
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="tag">Tag.</param>
	public void LoadScene(MonoBehaviour from, string tag)
	{
		// Sigh; there is no setting anywhere to stop Android from loading other scenes in our bundle
		Application.LoadLevel(tag);
	}
	
	/// <summary>
	/// Loads the resource.
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="tag">Tag.</param>
	public void LoadResource(MonoBehaviour from, string tag)
	{
		// Does this object already exist?
		GameObject instance = GameObject.Find(tag);
		if (instance)
		{
			Debug.Log("LoadResource: ERROR: Instance of '" + tag + "' already exists");
			return;
		}
		
		// Load the resource
		Object o = ResourceManager.Instance.Load(tag);
		
		// Is it a game object?
		if (o.GetType() == typeof(GameObject))
		{
			// Create new one
			GameObject go = (GameObject)GameObject.Instantiate(o);
			go.name = tag;
		}
	}
	
	/// <summary>
	/// Destroys the game object.
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="tag">Tag.</param>
	public void DestroyGameObject(MonoBehaviour from, string tag)
	{
		GameObject go = GameObject.Find(tag);
		if (go)
		{
			Destroy(go);
		}
	}
	
	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="tag">Tag.</param>
	public void PlaySound(MonoBehaviour from, string tag)
	{
		AudioClip clip = SoundClip;
		// A configured SoundResource is reloaded on every play and takes precedence over
		// SoundClip.
		if (audioSource)
		{
			if (SoundResource.Length > 0)
			{
				clip = (AudioClip)ResourceManager.Instance.Load(SoundResource, typeof(AudioClip));
			}
			
			audioSource.clip = clip;
			audioSource.Play();
		}
	}
	
	/// <summary>
	/// Shows the web page
	/// </summary>
	/// <param name="from"></param>
	/// <param name="tag"></param>
	public void ShowWebPage(MonoBehaviour from, string tag)
	{
		Platform.ShowWebPage(tag);
	}
}
