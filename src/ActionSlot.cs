/*
 * Carries out a slot-level action on the target slot. Only SWAP with direction RIGHT moves
 * anything, and onActionEnd fires in the same frame for every type.
 */
using UnityEngine;
using System.Collections;

public class ActionSlot : BaseAction
{
    public override void Awake()
    {
        onActionStart += DoAction;

        base.Awake();
    }

    public ActionSlotType type;
    public SwipeDirection direction;
    public TargetType targetType;
    public TeamType teamTarget;
   

    public void DoAction(Slot slot)
    {
        targetSlot = slot;
        StartCoroutine(DoSlotAction(slot));
    }

    public IEnumerator DoSlotAction(Slot targetSlot)
    {
        this.targetSlot = targetSlot;

        bool isTargetEnemy = false;

        if (teamTarget == TeamType.ENEMY) isTargetEnemy = true;

        switch (type)
        {
            case ActionSlotType.SWAP:                

                HeroModel heroModel = targetSlot.heroModel;
                // Both card feedback markers are hidden for any SWAP, even when the direction
                // leads to no swap.
                targetSlot.cardFeedback.SetActive(false);
                targetSlot.negativeCardFeedback.SetActive(false);

                switch (direction)
                {
                    case SwipeDirection.RIGHT:
                        // Passes heroModel.SlotID - 3 as the destination, so a hero in slot 4 asks
                        // for slot 1.
                        SwapManager.instance.SwapHeroByID(heroModel, heroModel.SlotID - 3);
                        break;
                    default:
                        break;
                }

                break;

            default:
                break;
        }

        if (onActionEnd != null) onActionEnd();

        yield return null;        

    }   
   
}
