/*
 * Inspector-filled record for one car: name, description, price, handling, menu models, paints
 * with costs and buttons, score modifier and sound clips; Start and Update are empty.
 */
using UnityEngine;

public class CarData : MonoBehaviour
{
	public string CarName = string.Empty;

	public string Description = string.Empty;

	public int Price;

	public float Acceleration = 0.6f;

	public float Deceleration = 0.6f;

	public Texture2D CarPicture;

	public GameObject CarMenuModel;

	public GameObject CarCrashMenuModel;

	/// <summary>
	/// CarManager.SetSkinsToPickedcar adopts this array as the active paint list.
	/// </summary>
	public Texture[] mCarPaints;

	public int[] mCarPaintCost;

	public Texture2D[] mCarPaintMenuButtons;

	public float ScoreModifier;

	public AudioClip CarStart;

	public AudioClip CarIdle;

	public AudioClip[] CarAccelerate;

	public AudioClip[] CarBrake;

	public AudioClip[] CarPop;

	public AudioClip[] CarRandom;

	public AudioClip[] CarTurn;

	public AudioClip[] CarJump;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
