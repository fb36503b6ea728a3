/*
 * Swaps heroes between table slots by exchanging their SlotID values, looking up the local human
 * team in t1 and any other team in t2. SwapHero also exchanges the card feedback indicators of the
 * two slots, and CheckSwap decides which slot pairs may be swapped. Awake stores a static instance
 * for other code to reach.
 */
using UnityEngine;
using System;

public class SwapManager : Photon.PunBehaviour {

    public static SwapManager instance;

    public Slot[] t1;
    public Slot[] t2;

    public Action<HeroModel, HeroModel> OnSwapFailed;

    HeroModel heroToSwap1;
    HeroModel heroToSwap2;

    void Awake()
    {
        instance = this;
    }

	public void SwapHero (HeroModel hero1, HeroModel hero2)
    {
        int slotID1 = hero1.SlotID;
        int slotID2 = hero2.SlotID;

        // Feedback states are read before any change, so exchanging them cannot overwrite a value
        // still to be copied.
        bool cardFeedback1 = hero1.slot.cardFeedback.activeInHierarchy;
        bool cardFeedback2 = hero2.slot.cardFeedback.activeInHierarchy;

        bool negativeFeedback1 = hero1.slot.negativeCardFeedback.activeInHierarchy;
        bool negativeFeedback2 = hero2.slot.negativeCardFeedback.activeInHierarchy;

        hero2.slot.negativeCardFeedback.gameObject.SetActive(negativeFeedback1);
        hero1.slot.negativeCardFeedback.gameObject.SetActive(negativeFeedback2);

        hero2.slot.cardFeedback.gameObject.SetActive(cardFeedback1);
        hero1.slot.cardFeedback.gameObject.SetActive(cardFeedback2);


        // Both IDs were captured first, so the second move still uses hero1's old slot.
        SwapHeroToSlot(hero1, slotID2);
        SwapHeroToSlot(hero2, slotID1);
    }

    public void SwapHeroByID(HeroModel heroModel, int slotID)
    {
        // t1 holds the local human's heroes; any other hero is looked up in t2 by slotID.
        Slot[] activeSlot = heroModel.isMine == true && heroModel.isHuman == true ? t1 : t2;
        HeroModel heroModel2 = activeSlot[slotID].heroModel;

        SwapHero(heroModel, heroModel2);
    }

    public void SwapInputFailed(HeroModel hero1, HeroModel hero2)
    {
        if (OnSwapFailed != null)
            OnSwapFailed(hero1, hero2);
    }

    void SwapHeroToSlot(HeroModel hero, int slotID)
    {
        Slot[] activeSlot = hero.isMine == true && hero.isHuman == true ? t1 : t2;

        hero.SlotID = slotID;
    }

    public bool CheckSwap(int slot1, int slot2)
    {
        // Pairs one or three apart may swap, except 2 and 3: 0 and 3 pass, 2 and 3 fail, 0 and 2
        // fail.
        if(Mathf.Abs(slot1 - slot2) == 3 || Mathf.Abs(slot1 - slot2) == 1)
        {
            if (slot1 == 2 && slot2 == 3 || slot1 == 3 && slot2 == 2)
                return false;

            return true;
        }
        else if(slot1 == 4 && slot2 == 1 || slot1 == 1 && slot2 == 4)
        {
            return true;
        } else
            return false;
    }

    #region Class Swap
    public class Swap
    {
        Slot slot1;
        Slot slot2;
    }
    #endregion
}
