/*
 * Strips conditions by type from the targets: for each entry of conditionsTypeIDs, after the
 * delay, every target loses all conditions whose conditionTypeID matches. Targets are resolved
 * again for each type, and onActionEnd fires once after the last one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionRemoveCondition : BaseAction
{
    public override void Awake()
    {
        onActionStart += DoAction;
        
        base.Awake();
    }

    public int[] conditionsTypeIDs;
    public TargetType targetType;
    public TeamType teamTarget;
    public float delayBetweenConditions;

    public void DoAction(Slot slot)
    {
        targetSlot = slot;
        StartCoroutine(DoRemoveCondition(slot));
    }

    public IEnumerator DoRemoveCondition(Slot targetSlot)
    {
        this.targetSlot = targetSlot;

		Debug.Log("Doing remove condition");

        for (int i = 0; i < conditionsTypeIDs.Length; i++)
        {
            yield return new WaitForSeconds(delayBetweenConditions);

            foreach (var slot in GetTargets(teamTarget, targetType))
            {
              //Remove condition code  
              List<Condition> conditions = slot.heroController.heroModel.conditions;                

			  // Matching IDs are gathered first and removed in a second pass, so the conditions
			  // list is not changed while the foreach walks it.
			  List<int> removableIDs = new List<int>();

				Debug.Log(GetTargets(teamTarget, targetType)[0].name);

                foreach (var c in conditions)
                {

				// Every condition of the matching type on a target is collected, so a target
				// holding several of them loses them all.
				if (c.conditionTypeID == conditionsTypeIDs[i])
					{
                        removableIDs.Add(c.conditionID);
                    }
                }


	            for (int j = 0; j < removableIDs.Count; j++)
	            {	                
                	slot.heroController.RemoveCondition(removableIDs[j]);
				}               
            }
        }
	    	
        if (onActionEnd != null) onActionEnd();

        yield return null;        
    }    
}
