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
		GameCenterR8 component = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterR8>();
		this.BonusBest = component.iHighestBonusLevel;
		int num = -1;
		// Takes the last tier whose threshold the score strictly exceeds. BonusCoins is indexed by
		// the same tier.
		for (int i = 0; i < this.BonusLevels.Length; i++)
		{
			if (component.CurrentScore > this.BonusLevels[i])
			{
				num = i;
			}
		}
		// Pays only for a tier above the best already reached. A BonusBest of -1 lets any tier
		// through.
		if (num > this.BonusBest)
		{
			this.mBonusScore = component.CurrentScore;
			this.mBonusValue = this.BonusCoins[num];
			component.iBonusCoins = this.mBonusValue;
			component.iBonusLevel = this.BonusLevels[num];
			component.iHighestBonusLevel = num;
			this.pButtonAction.SwitchGameObjectOn = this.pBonusMenu;
		}
	}

	private void Update()
	{
	}
}
