/*
 * At start, finds the highest bonus tier the current score passes and, only if it beats the best
 * tier stored on GameCenterR8, writes that tier's coins and threshold back and gives pBonusMenu to
 * pButtonAction as SwitchGameObjectOn.
 */
using UnityEngine;

public class BonusPoints : MonoBehaviour
{
	public int[] BonusLevels;

	public int[] BonusCoins;

	private int mBonusScore;

	private int mBonusValue;

	public UI_CommonEvents pButtonAction;

	public GameObject pBonusMenu;

	private int BonusBest = -1;

	private bool BonusFound;

	private void Start()
	{
		GameCenterR8 gameCenter = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		this.BonusBest = gameCenter.iHighestBonusLevel;
		int tier = -1;
		// Keeps the last index whose threshold the score strictly exceeds; stays -1 if none is
		// passed.
		for (int i = 0; i < this.BonusLevels.Length; i++)
		{
			if (gameCenter.CurrentScore > this.BonusLevels[i])
			{
				tier = i;
			}
		}
		if (tier > this.BonusBest)
		{
			this.mBonusScore = gameCenter.CurrentScore;
			this.mBonusValue = this.BonusCoins[tier];
			gameCenter.iBonusCoins = this.mBonusValue;
			gameCenter.iBonusLevel = this.BonusLevels[tier];
			gameCenter.iHighestBonusLevel = tier;
			this.pButtonAction.SwitchGameObjectOn = this.pBonusMenu;
		}
	}

	private void Update()
	{
	}
}
