/*
 * Holds inspector data for timed colour changes: each MtlAnims pairs a material with two colours,
 * and MaterialAnim adds durations, fog colours and a material list.
 */
using UnityEngine;

[System.Serializable]
public class MtlAnims
{
	public Material Mtl;
	public Color ColourAB;
	public Color ColourBA;
}

[ExecuteInEditMode]
public class MaterialAnim : MonoBehaviour {
	
	/// <summary>
	/// 86400 is 24 × 3600 seconds, and 1440 is 24 × 60 minutes.
	/// </summary>
	const int kSecondsPerHour = 3600;
	const int kSecondsPerDay = 86400;
	const int kMinutesPerDay = 1440;
	
	public string TimeOfDayInfo;
	public System.TimeSpan TimeOfDay;
	
	public float	TimeAB = 8.0f;
	public float	Hold = 8.0f;
	public float	TimeBA = 8.0f;
	public Color FogColourAB;
	public Color FogColourBA;
	public MtlAnims[] Materials;

	[HideInInspector]public bool Initialised;
	
	// Use this for initialization
	void Start () {
		
		
	}
	

}
