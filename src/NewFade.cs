using UnityEngine;

// Full screen fade in when the scene starts, on the object tagged GUI_FADE
public class NewFade : MonoBehaviour
{
	public Texture2D FadeTexture;
	public Color FadeColour = Color.black;
	public float FadeTime = 1.0f;

	private float mStartTime;

	void Start()
	{
		// Without a texture the fade is a plain colour
		if (FadeTexture == null)
		{
			FadeTexture = new Texture2D(1, 1);
			FadeTexture.SetPixel(0, 0, Color.white);
			FadeTexture.Apply();
		}
		mStartTime = Time.time;
	}

	public bool IsFading()
	{
		return (Time.time - mStartTime) < FadeTime;
	}

	void OnGUI()
	{
		if (IsFading())
		{
			// Alpha runs 1 -> 0 over FadeTime
			float alpha = 1.0f - Mathf.Clamp01((Time.time - mStartTime) / FadeTime);
			Color Store = GUI.color;
			GUI.depth = -100;	// Over the rest of the GUI
			GUI.color = new Color(FadeColour.r, FadeColour.g, FadeColour.b, FadeColour.a * alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FadeTexture);
			GUI.color = Store;
		}
	}
}
