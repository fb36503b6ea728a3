/*
 * Once the special requirements pass, equips each listed item, by its prefab's name, on every slot
 * GetTargets resolves, with a delay before each item. It then shows one visual effect on the
 * target slot, raises onActionEnd and, if destroyWhenDone is set, destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class ActionEquipment : BaseAction
{

    public override void Awake()
    {
        onActionStart += DoAction;

        base.Awake();
    }

    public GameObject[] equipment;
    public TargetType targetType;
    public TeamType teamTarget;
    public float delayBetweenEquipments;
    public bool destroyWhenDone;

    public SpecialEquipmentRequirement[] specialRequirement;

    //Do the action if conditions are met
    public void DoAction(Slot slot)
    {
        targetSlot = slot;
        StartCoroutine(DoEquip(slot));
    }

    public IEnumerator DoEquip(Slot targetSlot)
    {
        this.targetSlot = targetSlot;

        // A failed requirement ends the coroutine before any equipment, effect, onActionEnd or
        // destruction.
        if (!CheckSpecialRequirements()) yield break;

        for (int i = 0; i < equipment.Length; i++)
        {
            yield return new WaitForSeconds(delayBetweenEquipments);

            foreach (var slot in GetTargets(teamTarget, targetType))
            {
                slot.heroController.InsertEquipment(equipment[i].name);
            }
        }

        if (hasVisualEffect)
        {
            ShowVisualEffect(targetSlot, .1f);
        }

        if (onActionEnd != null) onActionEnd();

        if (destroyWhenDone) Destroy(gameObject);
    }

    /// <summary>
    /// An empty requirement list passes, and the first EQUAL_TARGET_COMBO entry alone decides the
    /// result.
    /// </summary>
    private bool CheckSpecialRequirements()
    {
        foreach (var req in specialRequirement)
        {
            switch (req)
            {
                case SpecialEquipmentRequirement.EQUAL_TARGET_COMBO:

                    Slot[] comboCheckSlots;

                    // A team 1 target is checked against the allies and any other team against the
                    // enemies. The combo holds when a different, living slot has the same heroID.
                    if (targetSlot.teamID == 1)
                        comboCheckSlots = TargetManager.GetAllies();
                    else
                        comboCheckSlots = TargetManager.GetEnemies();

                    for (int i = 0; i < comboCheckSlots.Length; i++)
                    {
                        if (comboCheckSlots[i] != targetSlot && comboCheckSlots[i].heroModel.heroID == targetSlot.heroModel.heroID && !comboCheckSlots[i].heroModel.isDead) return true;                        
                    }
                    return false;
            }
        }
        return true;
    }
}
