/*
 * Runs a chain of Slot-taking callbacks in list order within a single call. Each BaseAction
 * registers its start and end callbacks through InsertAction at its order index, which keeps the
 * two lists parallel. A card's controller then calls StartAction with a target slot. StartAction
 * and StepAction then alternate recursively until every callback has run and OnActionOver fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionHandler : MonoBehaviour
{
    /// <summary>
    /// When true, StartAction captures the slot's hero model, and later steps receive that model's
    /// current slot instead of the original one.
    /// </summary>
    public bool storeHeroModel;

    public List<System.Action<Slot>> actions;
    public List<System.Action> actionsEnded;
    public System.Action OnActionOver;

    int step;

    [HideInInspector]
    public bool isHuman = true;

    HeroModel storedHeroModel;

    /// <summary>
    /// Both lists take the same index, so entry i of each belongs to one action. List.Insert throws
    /// ArgumentOutOfRangeException when index exceeds Count. Registering order 0 then 1 gives [A,
    /// B], while registering order 1 first on an empty list throws.
    /// </summary>
    public void InsertAction(System.Action<Slot> action, System.Action endCallBack, int index = 0)
    {
        if(actions == null)
        {
            actions = new List<System.Action<Slot>>();
        }

        if(actionsEnded == null)
        {
            actionsEnded = new List<System.Action>();
        }

        actions.Insert(index, action);
        actionsEnded.Insert(index, endCallBack);
    }

    /// <summary>
    /// Needs at least one inserted action: actions[0] runs with the given slot, then StepAction
    /// advances through the rest. With storeHeroModel set, the slot must be non-null because its
    /// heroController is read.
    /// </summary>
    public void StartAction(bool isHuman, Slot slot)
    {
        Slot preSlot = slot;
        if (storeHeroModel)
        {
            storedHeroModel = slot.heroController.heroModel;
        }

        step = 0;
        actions[step](preSlot);
        StepAction(preSlot);
    }

    /// <summary>
    /// Increments step, then either fires OnActionOver once step reaches Count or runs the next
    /// action through StartNextAction, which calls back here. With three actions the calls nest to
    /// depth three before OnActionOver runs.
    /// </summary>
    public void StepAction(Slot slot)
    {
        Slot preSlot = slot;

        if (storeHeroModel)
        {
            // Rereading storedHeroModel.slot on every step lets later actions follow the hero if
            // an earlier action moved it to another slot.
            preSlot = storedHeroModel.slot;
            Debug.Log("Stored Model = " + storedHeroModel.name + "Slot ID" + storedHeroModel.slot.SlotID);
        }

        step++;

        if (step >= actions.Count)
        {
            if (OnActionOver != null)
            {
                OnActionOver();   
            }
            return;
        }

        StartNextAction(preSlot);
    }

    void StartNextAction(Slot slot)
    {
        actions[step](slot);
        StepAction(slot);
    }
}
