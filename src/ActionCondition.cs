/*
 * Applies each listed condition, by its prefab's name, to every slot GetTargets resolves, then
 * raises onActionEnd once. DoAction is hooked to onActionStart in Awake and starts the coroutine.
 */
using UnityEngine;
using System.Collections;

public class ActionCondition : BaseAction
{
    public override void Awake()
    {
        onActionStart += DoAction;

        base.Awake();
    }

    public GameObject[] conditions;
    public TargetType targetType;
    public TeamType teamTarget;
    public float delayBetweenConditions; 

    public void DoAction(Slot slot)
    {
        targetSlot = slot;
        StartCoroutine(DoCondition(slot));
    }

    public IEnumerator DoCondition(Slot targetSlot)
    {
        this.targetSlot = targetSlot;

        for (int i = 0; i < conditions.Length; i++)
        {
            // The wait comes before each condition, so two conditions with a 0.5 s delay land at
            // 0.5 s and 1.0 s, and targets are resolved again after every wait.
            yield return new WaitForSeconds(delayBetweenConditions);

            foreach (var slot in GetTargets(teamTarget, targetType))
            {
                slot.heroController.InsertCondition(conditions[i].name);
            }
        }

        if (onActionEnd != null) onActionEnd();

        yield return null;            
    }
}
