/*
 * Holds the caravan screen's state: the rush price in diamonds and, for the tutorial, local hero
 * stats and active flags for three slots. Its Start starts the controller and moves the saved
 * caravan time forward to the server value when the server's is later.
 */
using Game.Backend;
using UnityEngine;

/*! \class CaravanModel
 *  \brief Data of the caravan screen.
 */
public class CaravanModel : CaravanElement
{
	private int mRenewDiamondCost;

	/// <summary>
	/// Three entries, indexed the same way as the view's three slots.
	/// </summary>
	private bool[] isSlotsActive = new bool[3];
	private HeroStats[] localHeroesStats = new HeroStats[3];

	public HeroStats[] LocalHeroesStats
	{
		get { return localHeroesStats; }
		set { localHeroesStats = value; }
	}

	public bool[] IsSlotsActive
	{
		get { return isSlotsActive; }
		set { isSlotsActive = value; }
	}

	public int RenewDiamondCost
	{
		get { return mRenewDiamondCost; }
		set {
			mRenewDiamondCost = value;
			// A computed price of zero or below becomes 1, so a rush never costs nothing.
			if (mRenewDiamondCost <= 0)  {
				mRenewDiamondCost = 1;
			}
		}
	}

	private void Start()
	{
		manager.controller.StartController ();

		// The saved time is only ever moved forward, never back to an older server value.
		if (LocalGameData.CaravanData.CaravanTime > LocalSaveData.LocalData.CaravanTime) {
			LocalSaveData.LocalData.CaravanTime = LocalGameData.CaravanData.CaravanTime;
		}		
	}
}
