/*
 * Base component for one step of a card's action chain. Awake finds the ActionHandler on the same
 * GameObject when none is assigned, registers onActionStart and onActionEnd at index order, and
 * preloads any visual effects by prefab name. Subclasses get a target lookup that flips sides for
 * non-human handlers, and a coroutine that sends effects one by one with a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseAction : MonoBehaviour
{
    public float delayToNextAction;
    public int order;
    [HideInInspector]
    public Slot targetSlot;

    public System.Action<Slot> onActionStart;
    public System.Action onActionEnd;

    [HideInInspector]
    public ActionHandler actionHandler;

    public GameObject[] visualEffects;
    [HideInInspector]
    public bool hasVisualEffect;

    /// <summary>
    /// Delegate values are captured when InsertAction runs, so onActionStart and onActionEnd must
    /// be assigned before this point. A later reassignment is not seen by the handler.
    /// </summary>
    public virtual void Awake()
    {
        if(actionHandler == null)
        {
            FindActionHandler();
        }

        SetAction();

        if (visualEffects.Length > 0)
        {
            hasVisualEffect = true;
            foreach (var item in visualEffects)
            {
                BattleEffectsHandler.PreloadEffect(item.name);
            }
        }
        
    }

    /// <summary>
    /// Leaves actionHandler null and logs an error when the GameObject has no ActionHandler.
    /// </summary>
    void FindActionHandler()
    {
        if(gameObject.GetComponent<ActionHandler>() != null)
        {
            actionHandler = gameObject.GetComponent<ActionHandler>();
        }

        else
        {
            Debug.LogError("There is no ACTION HANDLER attached to this object");
        }
    }

    void SetAction()
    {
        actionHandler.InsertAction(onActionStart, onActionEnd, order);
    }

    #region Utilities

    /// <summary>
    /// Any teamTarget other than ALLY counts as enemy, and the side is flipped for a non-human
    /// handler before being negated for TargetManager. For example, ENEMY from a human handler
    /// passes true, and from a non-human one passes false. A set targetSlot adds its SlotID to the
    /// query.
    /// </summary>
    public List<Slot> GetTargets(TeamType teamTarget = TeamType.ENEMY, TargetType targetType = TargetType.FRONT)
    {
        bool isAlly = false;

        if(teamTarget == TeamType.ALLY)
        {
            isAlly = true;
        }

        if(actionHandler.isHuman == false)
        {
            isAlly = !isAlly;
        }

        if(targetSlot != null)
        return TargetManager.GetTargets(targetType, !isAlly, targetSlot.SlotID);

        else
        return TargetManager.GetTargets(targetType, !isAlly);
    }

    public void ShowVisualEffect(Slot slot, float delay = 0.1f)
    {
        StartCoroutine(StartVisualEffect(slot.SlotID, slot.teamID, delay));
    }

    /// <summary>
    /// Waits before each effect rather than after it. Three effects at the default 0.1s delay go
    /// out at about 0.1, 0.2 and 0.3 seconds.
    /// </summary>
    IEnumerator StartVisualEffect(int slotID, int teamID, float delay)
    {
        foreach (GameObject effect in visualEffects)
        {
            yield return new WaitForSeconds(delay);
            BattleEffectsHandler.SendEffect(effect.name, teamID, slotID);
        }
    }
    #endregion
}
