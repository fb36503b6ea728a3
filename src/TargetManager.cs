/*
 * Keeps the two teams' slot arrays and turns a targeting rule into a list of slots. A singleton,
 * found or created on first use, backs the static calls. Two static fields hold the pressed and
 * hovered slots while Slot handles a drag. InternalGetTarget picks slots by TargetType from the
 * caller's side, using the layout of front 0-2 and back 3-5. It can strip slots whose hero is dead
 * before returning.
 */
using System.Collections;
using System.Collections.Generic;
using com.zaltelio.standards;
using UnityEngine;

public class TargetManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilt on each InternalGetTarget call and returned directly, so a caller's list is this
    /// same object until the next call replaces it.
    /// </summary>
    List<Slot> targets;

    /// <summary>
    /// t1 is returned as the allies, and t2 as the enemies and also as the AI team.
    /// </summary>
    public Slot[] t1, t2;


    /// <summary>
    /// Set by Slot.MouseOver and Slot.Press, and cleared by Slot.ClearSwap.
    /// </summary>
    public static Slot mouseOverSlot;
    public static Slot mouseDownSlot = null;
    private bool setupDone;

    private static TargetManager _instance;

    private static TargetManager Instance
    {
        get
        {
            // An existing TargetManager in the scene is preferred. Otherwise one is created under
            // the first UIRoot with unit scale.
            if (_instance == null)
            {
                _instance = FindObjectOfType<TargetManager>();
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "TargetManager";
                    _instance = go.AddComponent<TargetManager>();

                    go.transform.parent = UIRoot.list[0].transform;
                    go.transform.localScale = new Vector3(1, 1, 1);

                }
            }
            return _instance;
        }
    }
    
    public static void SwapSlots(int slotNumber, int slotNumber2, int team = 1)
    {
        Instance.SwapSlotsInternal(slotNumber, slotNumber2, team);

    }

    public static Slot[] GetIATeam()
    {
        return Instance.t2;
        
    }
    public static Slot[] GetEnemies()
    {
        return Instance.t2;
    }
    public static Slot[] GetAllies()
    {
        return Instance.t1;
    }

    /// <summary>
    /// By default this targets slot 0, keeps dead heroes and treats the caller as human.
    /// </summary>
    public static List<Slot> GetTargets(TargetType targetType, bool isEnemyHero, int slot = 0, bool ignoreDeadCharacters = false,bool isHuman = true)
    {
        return Instance.InternalGetTarget(targetType, isEnemyHero, slot,ignoreDeadCharacters,isHuman);
    }


    /// <summary>
    /// Slot numbers here are 1-based, so 1 and 4 pick indices 0 and 3. Team 1 uses t1 and any other
    /// value uses t2. The pair is only logged.
    /// </summary>
    public void SwapSlotsInternal(int slotNumber, int slotNumber2, int team = 1)
    {
        Slot slot1 = null;
        Slot slot2 = null;
        if (team == 1)
        {
            slot1 = t1[slotNumber - 1];
            slot2 = t1[slotNumber2 - 1];
        }
        else
        {
            slot1 = t2[slotNumber - 1];
            slot2 = t2[slotNumber2 - 1];
        }

        Debug.Log("Swapping: " + slot1.name + " " + slot2.name);
    }

    
    /// <summary>
    /// Turns the object's Animator back on after 0.4 s.
    /// </summary>
    IEnumerator RestartAnim(GameObject go)
    {
        yield return new WaitForSeconds(0.4F);
        go.GetComponent<Animator>().enabled = true;
        Debug.Log("Restarting Animation");
    }



    public List<Slot> InternalGetTarget(TargetType targetType, bool isEnemyHero, int slot, bool ignoreDeadCharacters,bool isHuman)
    {
        targets = new List<Slot>();

        // For a non-human caller the sides are mirrored, so an AI asking for enemies gets t1.
        if (!isHuman)
        {
            isEnemyHero = !isEnemyHero;
        }
        
        switch (targetType)
        {
            // NONE and SELF both return just the given slot index on the chosen side.
            case TargetType.NONE:
                if (isEnemyHero)
                    targets.Add(GetEnemies()[slot]);
                else
                    targets.Add(GetAllies()[slot]);
                break;

            // ALL lists enemies first and then allies, skipping null entries, and ignores
            // isEnemyHero.
            case TargetType.ALL:

                for (int i = 0; i < GetEnemies().Length; i++)
                {
                    if (GetEnemies()[i] != null)
                        targets.Add(GetEnemies()[i]);
                }

                for (int i = 0; i < GetAllies().Length; i++)
                {
                    if (GetAllies()[i] != null)
                        targets.Add(GetAllies()[i]);
                }

                break;

            case TargetType.ALL_TEAM:
                // ALL_TEAM returns every non-null slot on the chosen side.
                if (isEnemyHero)
                {
                    for (int i = 0; i < GetEnemies().Length; i++)
                    {
                        if (GetEnemies()[i] != null)
                            targets.Add(GetEnemies()[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < GetAllies().Length; i++)
                    {
                        if (GetAllies()[i] != null)
                            targets.Add(GetAllies()[i]);
                    }
                }
                break;

            // A back-row index is mapped to its column's front slot, so 5 gives 2. A front index
            // stays as it is.
            case TargetType.FRONT:

                if (isEnemyHero)
                {
                    int frontIndex = slot;
                    if (frontIndex > 2)
                    {
                        frontIndex -= 3;
                    }
                    targets.Add(GetEnemies()[frontIndex]);
                }

                else
                {
                    int frontIndex = slot;
                    if (frontIndex > 2)
                    {
                        frontIndex -= 3;
                    }
                    targets.Add(GetAllies()[frontIndex]);
                }

                break;

            // A front index is mapped to its back slot, so 1 gives 4. Nothing is added if the team
            // has no such slot.
            case TargetType.BACK:

                if (isEnemyHero)
                {

                    int backIndex = slot;
                    if (backIndex < 3)
                    {
                        backIndex += 3;
                    }
                    if (backIndex < GetEnemies().Length)
                    {
                        targets.Add(GetEnemies()[backIndex]);
                    }

                }

                else
                {
                    int backIndex = slot;
                    if (backIndex < 3)
                    {
                        backIndex += 3;
                    }

                    if (backIndex < GetAllies().Length)
                    {
                        targets.Add(GetAllies()[backIndex]);
                    }

                }

                break;

            case TargetType.BACKROW:

                // BACKROW takes indices from 3 up to the array end, so a team with only three
                // slots yields nothing.
                if (isEnemyHero)
                {
                    for (int i = 3; i < GetEnemies().Length; i++)
                    {
                        if (GetEnemies()[i] != null)
                            targets.Add(GetEnemies()[i]);
                    }
                }
                else
                {
                    for (int i = 3; i < GetAllies().Length; i++)
                    {
                        if (GetAllies()[i] != null)
                            targets.Add(GetAllies()[i]);
                    }
                }
                break;

            case TargetType.RANDOM_FRONTROW:

                // The recursive call replaces the targets field and returns it, so frontRow and
                // targets are the same list here. The chosen slot is read before Clear empties
                // that shared list, which leaves one slot. With no front-row slots, the empty list
                // is returned.
                List<Slot> frontRow = InternalGetTarget(TargetType.FRONTROW, isEnemyHero, slot, ignoreDeadCharacters, isHuman);

                // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count
                // - 1.
                int frontRowIndex = Random.Range(0, frontRow.Count);


                if (frontRow.Count > 0)
                {
                    Slot tempSlot = frontRow[frontRowIndex];
                    targets.Clear();
                    targets.Add(tempSlot);
                }

                Debug.Log("Targets Size:" + targets.Count);
                break;
            case TargetType.RANDOM_BACKROW:
                List<Slot> backRow = InternalGetTarget(TargetType.BACKROW, isEnemyHero, slot, ignoreDeadCharacters, isHuman);

                int backRowIndex = Random.Range(0, backRow.Count);
                // A fresh list is needed here, because the recursive call left targets pointing at
                // backRow.
                targets = new List<Slot>(1);
                if (backRow.Count > 0)
                {

                    Slot tempSlot = backRow[backRowIndex];
                    targets.Add(tempSlot);
                }

                break;

            case TargetType.FRONTROW:

                // FRONTROW reads indices 0 to 2, so each team needs at least three slots.
                if (isEnemyHero)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (GetEnemies()[i] != null)
                            targets.Add(GetEnemies()[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (GetAllies()[i] != null)
                            targets.Add(GetAllies()[i]);
                    }
                }
                break;

            // Adds the slot and, when one exists, its left neighbour. So 0 gives only 0, and 2
            // gives 2 and 1.
            case TargetType.FRONT_N_LEFT:

                if (isEnemyHero)
                {
                    targets.Add(GetEnemies()[slot]);
                    if (slot - 1 >= 0)
                    {
                        targets.Add(GetEnemies()[slot - 1]);
                    }
                }
                else
                {
                    targets.Add(GetAllies()[slot]);
                    if (slot - 1 >= 0)
                    {
                        targets.Add(GetAllies()[slot - 1]);
                    }
                }
                break;


            case TargetType.FRONT_N_RIGHT:
                // Mirrors the left case, bounded by index 2. So 2 gives only 2, and 0 gives 0 and
                // 1.
                if (isEnemyHero)
                {
                    targets.Add(GetEnemies()[slot]);
                    if (slot + 1 <= 2)
                    {
                        targets.Add(GetEnemies()[slot + 1]);
                    }
                }
                else
                {
                    targets.Add(GetAllies()[slot]);
                    if (slot + 1 <= 2)
                    {
                        targets.Add(GetAllies()[slot + 1]);
                    }
                }
                break;

            case TargetType.RANDOM_ALL:
                // Picks a side with equal chance, then any slot on it, dead or alive unless
                // filtered below. isEnemyHero is not used.
                int side = Random.Range(0, 2);
                if (side == 0)
                {
                    targets.Add(GetAllies()[Random.Range(0, GetAllies().Length)]);
                }
                if (side == 1)
                {
                    targets.Add(GetEnemies()[Random.Range(0, GetEnemies().Length)]);
                }
                break;
            case TargetType.RANDOM:
                // Unlike RANDOM_ALL, only living heroes are candidates, and each slot must have a
                // hero controller. If all are dead, nothing is added.
                if (isEnemyHero)
                {
                    List<Slot> livingSlots = new List<Slot>();
                    foreach (Slot opponent in GetEnemies())
                    {
                        if (!opponent.heroModel.isDead)
                        {
                            livingSlots.Add(opponent);
                        }
                    }
                    if (livingSlots.Count > 0)
                    {
                        targets.Add(livingSlots[Random.Range(0, livingSlots.Count)]);
                    }
                }
                else
                {
                    List<Slot> livingSlots = new List<Slot>();
                    foreach (Slot ally in GetAllies())
                    {
                        if (!ally.heroModel.isDead)
                        {
                            livingSlots.Add(ally);
                        }
                    }
                    if (livingSlots.Count > 0)
                    {
                        targets.Add(livingSlots[Random.Range(0, livingSlots.Count)]);
                    }
                }
                break;
            case TargetType.SELF:

                if (isEnemyHero)
                {
                    targets.Add(GetEnemies()[slot]);
                }
                else
                {
                    targets.Add(GetAllies()[slot]);
                }
                break;

            // Targets the whole column, front and back, for example slot 4 gives 4 and 1; the back
            // slot is skipped if the team has no such slot.
            case TargetType.LINE:

                if (isEnemyHero)
                {
                    if (slot > 2)
                    {
                        targets.Add(GetEnemies()[slot]);
                        targets.Add(GetEnemies()[slot - 3]);
                    }
                    else
                    {
                        targets.Add(GetEnemies()[slot]);
                        if (slot + 3 < GetEnemies().Length)
                        {
                            targets.Add(GetEnemies()[slot + 3]);
                        }
                    }
                }

                else
                {
                    if (slot > 2)
                    {
                        targets.Add(GetAllies()[slot]);
                        targets.Add(GetAllies()[slot - 3]);
                    }
                    else
                    {
                        targets.Add(GetAllies()[slot]);
                        if (slot + 3 < GetAllies().Length)
                        {
                            targets.Add(GetAllies()[slot + 3]);
                        }
                    }
                }

                break;

        }

        // Dead slots are collected first and removed afterwards, because the list cannot change
        // while foreach runs over it. The result can be empty, and TrimExcess then shrinks its
        // capacity.
        if (ignoreDeadCharacters)
        {
            List<Slot> removeList = new List<Slot>();
            foreach (Slot opp in targets)
            {
                if (opp.heroController.heroModel.isDead)
                {
                    removeList.Add(opp);
                }
            }

            foreach (Slot opp in removeList)
            {
                targets.Remove(opp);
            }
            targets.TrimExcess();
        }
        return targets;
    }
}
