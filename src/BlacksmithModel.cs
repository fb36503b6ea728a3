/*
 * Holds data the blacksmith controller reads: the tutorial's local forge list, the card ids shown
 * when a tutorial forge is collected, and booster prices indexed by booster id.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Backend.DataModels;


public class BlacksmithModel : BlacksmithElement {
	#region LocalVariables

    public Game.Backend.DataModels.BlacksmithData.ForgeData[] ForgeList;
	public List<int> cardsList;
    [SerializeField] int [] boostersPrice;

    #endregion

    #region Properties

    public int [] BoostersPrice { 
        get {
            return boostersPrice;
        }set {
            boostersPrice = value;
        }
    }

    #endregion
	// Use this for initialization
	void Start () {

    }

}
