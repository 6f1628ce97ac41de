/*
 * TriggerEnter plays the particle system and sound, spawns an optional prefab under BoardOthers,
 * and applies the configured pickup, flag, refuel, halt, score, currency and slowdown effects to
 * the RacerBoard on the Board object. mActive stops the prefab and board effects from repeating
 * until TriggerExit clears it. A spawned prefab with positive PrefabLife is destroyed by the
 * RemovePrefab coroutine after that many seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class TriggerAction : MonoBehaviour
{
	public ParticleSystem ParticleSystem;

	public GameObject Prefab;

	public float PrefabLife;

	public bool TriggerPickup;

	public bool TriggerFlag;

	public bool TriggerRefuel;

	public bool HaltCar;

	public float FuelAmount;

	public int ScoreAdjust;

	public int SoftCurrency;

	public float SlowDownPercentage;

	public float SlowDownTime;

	public AudioSource Sfx;

	private bool mActive;

	public void TriggerEnter()
	{
		if (this.ParticleSystem != null)
		{
			if (!this.ParticleSystem.isPlaying)
			{
				this.ParticleSystem.enableEmission = true;
				this.ParticleSystem.Play();
			}
		}
		if (this.Prefab != null && !this.mActive)
		{
			GameObject boardOthers = GameObject.Find("BoardOthers");
			GameObject spawned = (GameObject)UnityEngine.Object.Instantiate(this.Prefab, base.transform.position, default(Quaternion));
			spawned.transform.parent = boardOthers.transform;
			// Strips the "(Clone)" suffix Unity adds so the spawned object keeps the prefab's
			// name.
			spawned.name = spawned.name.Replace("(Clone)", string.Empty);
			if (this.PrefabLife > 0f)
			{
				base.StartCoroutine(this.RemovePrefab(this.PrefabLife, spawned));
			}
		}
		GameObject board = GameObject.Find("Board");
		RacerBoard racerBoard = (board != null) ? (board.GetComponent(typeof(RacerBoard)) as RacerBoard) : null;
		if (racerBoard && !this.mActive)
		{
			if (this.TriggerPickup)
			{
				racerBoard.TakenPickup();
			}
			if (this.TriggerFlag)
			{
				racerBoard.TakenFlag();
			}
			if (this.TriggerRefuel)
			{
				racerBoard.TakenRefuel();
				if (racerBoard.Car != null && !this.mActive && this.FuelAmount > 0f)
				{
					// Fuel goes to both the fuel value and mUIFuel, and the velocity modifier is
					// reset to 1.
					racerBoard.Car.Fuel += this.FuelAmount;
					racerBoard.Car.mUIFuel += this.FuelAmount;
					racerBoard.Car.mCarVelocityModifier = 1f;
				}
			}
			if (this.HaltCar)
			{
				Debug.Log("HALT CAR !!!!");
				racerBoard.HaltCar();
			}
			if (this.ScoreAdjust != 0)
			{
				racerBoard.ModifyScore(this.ScoreAdjust);
			}
			if (this.SoftCurrency != 0)
			{
				// Soft currency is not awarded in the Tutorial scene.
				if (Application.loadedLevelName != "Tutorial")
				{
					GameObject gcManager = GameObject.FindGameObjectWithTag("GCManager");
					GameCenterR8 gameCenter = (gcManager != null) ? gcManager.GetComponent<GameCenterR8>() : null;
					if (gameCenter != null)
					{
						gameCenter.SoftCurrency += this.SoftCurrency;
					}
				}
			}
			// A slowdown needs both a nonzero percentage and a nonzero time.
			if (this.SlowDownPercentage != 0f && this.SlowDownTime != 0f)
			{
				racerBoard.TakenSlowdown(this.SlowDownPercentage, this.SlowDownTime);
			}
		}
		if (this.Sfx != null)
		{
			this.Sfx.Play();
		}
		// Set last; the particles and sound above play on every entry regardless of this flag.
		this.mActive = true;
	}

	public void TriggerExit()
	{
		this.mActive = false;
	}

	private IEnumerator RemovePrefab(float waitSeconds, GameObject obj)
	{
		yield return new WaitForSeconds(waitSeconds);
		if (obj != null)
		{
			UnityEngine.Object.DestroyObject(obj);
		}
	}
}
