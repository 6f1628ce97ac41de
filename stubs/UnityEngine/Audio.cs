// Part of the stand-in for the Unity engine API used by the game's scripts (not the engine): sound clips and sources.
namespace UnityEngine
{
	// Unity makes clips from imported files (or AudioClip.Create); here the host makes one with a name and a length.
	public class AudioClip : Object
	{
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	// Nothing is heard: Play marks the source playing until the clip's length has passed in Time.time (or for ever when looping).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float startTime;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		// Like the game's own note says (RacerBoard.UnPauseSFX), Play starts the clip from its beginning.
		public void Play() { playing = clip != null; startTime = Time.time; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}
}
