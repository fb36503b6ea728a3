/*
 * Drives one hero across the network with Photon PUN. After MatchFSM raises onStartMatch, the
 * Attack coroutine ticks every 0.1 s of real time. Each tick fills delayCount toward attackDelay
 * and, when a target is available, broadcasts CmdAttackHero so every client runs
 * HeroAttack.DoAttack. Equipment, conditions, slot changes and death go through pairs of methods:
 * a public one sends the RPC, and the [PunRPC] one changes heroModel and heroView, which keeps
 * clients in step. Swaps check both heroes' busy and death flags, wait in WaitAndSwap while either
 * cannot swap, and spend one action point before handing off to SwapManager. Start creates the
 * lists the RPCs fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

public class HeroController : Photon.PunBehaviour
{
    private bool m_isDisabled = false;
    public HeroView heroView;

    public HeroModel heroModel;

    /// <summary>
    /// Attack charge in seconds, raised by 0.1 on each AttackCycle tick. An attack is requested
    /// once it reaches heroModel.attackDelay.
    /// </summary>
    float delayCount = 0;
    bool attackBarDisabled;
    /// <summary>
    /// Counted separately on each client. RemoveCondition therefore matches the same condition only
    /// if every client received the same insertions in the same order.
    /// </summary>
    int nextConditionID;
    int nextEquipmentID;

    bool matchStarted = false;

    public bool isDuel = false;

    bool holdAttack = false;
    /// <summary>
    /// Set by AttackNow until CmdAttackHero runs. While it is set, AttackCycle skips its reset
    /// checks and OnSwap keeps the current charge.
    /// </summary>
    bool setToAttack = false;

    void Start ()
    {
        heroModel.conditions = new List<Condition>();
        heroModel.equipments = new List<Equipment>();

        // Registers for death, match start, duel and swap events. The lists above must exist
        // before any equipment or condition RPC arrives.
        heroModel.onDeath += OnDeath;
        MatchFSM fsm = FindObjectOfType<MatchFSM>();

        heroModel.actionPointsHandler = ActionPointsHandler.instance;

        fsm.onStartMatch += StartMatch;
        fsm.onDuel += StartDuel;

        heroModel.onSwap += OnSwap;
    }


    public bool isMine
    {
        get
        {         
            return heroModel.isMine;
        }
    }

    private void StartMatch()
    {
        StartCoroutine(Attack());
        matchStarted = true;
    }

    /// <summary>
    /// Moves a living hero into slot 1 when it is owned locally or AI-controlled. A remote human's
    /// copy is left for its owner's client to move.
    /// </summary>
    private void StartDuel()
    {
        isDuel = true;
        if (!heroModel.isDead && isMine)
        {
            SwapManager.instance.SwapHeroByID(heroModel, 1);
        }
        else if (!heroModel.isHuman && !heroModel.isDead)
        {
            SwapManager.instance.SwapHeroByID(heroModel, 1);
        }
    }

    public void HeroAppearence()
    {
        // Sends the call to the other clients and then runs it directly, so the local view also
        // updates at once.
        photonView.RPC("RpcHeroApperance", PhotonTargets.Others);
        RpcHeroApperance();
    }

    [PunRPC]
    public void RpcHeroApperance()
    {
        heroView.SetHeroAppearence(heroModel.heroApperance);
    }

    // Inserts a equipment.
    public void InsertEquipment(string equipmentName)
    {
        // AllBuffered keeps the call in the room buffer, so players who join later replay every
        // equipment change.
        photonView.RPC("RpcInsertEquipment", PhotonTargets.AllBuffered, equipmentName);
    }
    [PunRPC]
    private void RpcInsertEquipment(string newEquipmentName)
    {
        if (heroModel.cannotBeEquiped)
        {
            return;
        }
        // Loads the prefab by name from Resources/Equipments. The name must match a prefab that
        // has an Equipment component.
        GameObject equipmentObject = Instantiate(Resources.Load("Equipments/" + newEquipmentName, typeof(GameObject))) as GameObject;
        Equipment equipment = equipmentObject.GetComponent<Equipment>();
        List<Equipment> storedEquipments = heroModel.equipments;
        // Equipment that does not keep other items first breaks everything already equipped. Only
        // that kind of equipment replaces the displayed equipment sprite.
        if (!equipment.keepEquippedItens)
        {
            for (int i = 0; i < storedEquipments.Count; i++)
            {
                if (storedEquipments[i] != null)
                {
                    storedEquipments[i].OnItemBroken();
                }
            }
            if (equipment.sprite != null)
            {
                heroView.ShowEquipment(equipment.sprite);
            }
        }
        equipment.SetHero(this);
        heroModel.equipments.Add(equipment);
        equipmentObject.transform.SetParent(heroModel.heroApperance.transform);
        equipmentObject.transform.localPosition = Vector3.zero;
        if (heroModel.onEquipmentChange != null)
        {
            heroModel.onEquipmentChange();
        }
    }

    // Removes a equipment.
    public void RemoveEquipment(int equipmentID)
    {
        photonView.RPC("RpcRemoveEquipment", PhotonTargets.AllBuffered, equipmentID);
    }
    [PunRPC]
    void RpcRemoveEquipment(int equipmentID)
    {
        // Matches are collected first and removed in a second loop, because removing from a List
        // while enumerating it with foreach throws. Unbreakable items are never removed.
        List<Equipment> toRemove = new List<Equipment>();
        foreach (Equipment equipment in heroModel.equipments)
        {
            if (equipment != null && !equipment.unbreakable && equipment.equipmentID == equipmentID)
            {
                toRemove.Add(equipment);
            }
        }
        bool removeEquip = false;
        bool hideImage = false;

        foreach (Equipment equipment in toRemove)
        {
            equipment.EndEffect();
            heroModel.equipments.Remove(equipment);
            removeEquip = true;
            if (!equipment.keepEquippedItens && equipment.sprite != null)
            {
                hideImage = true;
            }
        }

        if (hideImage)
        {
            heroView.HideEquipment();
        }

        if (removeEquip)
        {
            if (heroModel.onEquipmentChange != null)
            {
                heroModel.onEquipmentChange();
            }
        }
    }

    public void InsertCondition(string conditionName)
    {
        photonView.RPC("RpcInsertCondition", PhotonTargets.All, conditionName);
    }
    [PunRPC]
    private void RpcInsertCondition(string newConditionName)
    {
        // Each condition gets the next local ID and is parented under the hero's transform.
        GameObject conditionObject = Instantiate(Resources.Load("Conditions/" + newConditionName, typeof(GameObject))) as GameObject;
        Condition condition = conditionObject.GetComponent<Condition>();

        condition.hero = heroModel;
        condition.controller = this;
        nextConditionID++;
        condition.transform.parent = condition.hero.transform;
        condition.conditionID = nextConditionID;
        heroModel.conditions.Add(condition);
    }

    // Removes a Condition.
    public void RemoveCondition(int conditionID)
    {
        photonView.RPC("RpcRemoveCondition", PhotonTargets.All, conditionID);
    }

    [PunRPC]
    void RpcRemoveCondition(int conditionID)
    {
        List<Condition> toRemove = new List<Condition>();
        foreach (Condition condition in heroModel.conditions)
        {
            if (condition.conditionID == conditionID && condition != null)
            {
                toRemove.Add(condition);
            }
        }

        foreach (Condition condition in toRemove)
        {
            heroModel.conditions.Remove(condition);
            condition.DestroyCondition();
        }
    }

    public void ResetAttackCycle()
    {
        delayCount = 0;
    }

    IEnumerator Attack()
    {
        // The 2 s start delay uses real time. Remote human heroes leave at once, because their
        // owner's client runs their cycle.
        yield return new WaitForSecondsRealtime(2f);

        if (!heroModel.isMine && heroModel.isHuman)
        {
            yield break;
        }
        // A zero attackDelay ends the coroutine, so AttackCycle never divides by it and this hero
        // never attacks on its own.
        if(heroModel.attackDelay == 0)
        {
            ResetAttackCycle();
            yield break;
        }

        while (true)
        {
            yield return new WaitForSecondsRealtime(.1f);
            // During a duel, a hero that has left slot 1 is swapped back on every tick.
            if (isDuel && heroModel.SlotID != 1)
            {
                StartDuel();
            }
            if (heroModel.isAttacking || heroModel.isSwapping)
            {
                yield return new WaitForSecondsRealtime(.1f);
            }
            if (isMine || !heroModel.isHuman)
            {
                AttackCycle();
            }
        }
    }

    public void AttackNow()
    {
        setToAttack = true;
        photonView.RPC("CmdAttackHero", PhotonTargets.All);
    }


    /// <summary>
    /// Called every 0.1 s. Example: with attackDelay 1.5, the 15th tick reaches 1.5 and fires, and
    /// the attack bar shows 0.5 after the 7th or 8th tick. While the hero is dead, attacking,
    /// disabled, stunned, or a melee hero in a back slot, the charge restarts from zero on every
    /// tick. A frozen hero keeps its charge unchanged.
    /// </summary>
    public void AttackCycle()
    {
        if (!setToAttack)
        {
            if (heroModel.isDead || heroModel.isAttacking || m_isDisabled || heroModel.isStunned)
            {
                ResetAttackCycle();
            }
            if (heroModel.SlotID >= 3 && heroModel.attackType != HeroAttackType.RANGED && heroModel.attackType != HeroAttackType.ONLY_RANGED)
            {
                ResetAttackCycle();
            }
        }
        if (heroModel.isFrozen)
        {
            return;
        }

        delayCount += .1f;

        if (IsTargetAvailable())
        {
            if (delayCount >= heroModel.attackDelay)
            {
                // The charge is not cleared here. It restarts on a later tick once DoAttack has
                // set isAttacking.
                photonView.RPC("CmdAttackHero", PhotonTargets.All);
            }
        }
        else
        {
            // Without a target the charge is capped at a full bar, so the hero attacks on the
            // first tick after a target returns.
            if (delayCount >= heroModel.attackDelay)
            {
                delayCount = heroModel.attackDelay;
            }
        }


        if (attackBarDisabled)
        {
            return;
        }
        if (isMine || heroModel.isHuman)
        {
            // The bar is updated for locally owned heroes and for every human hero, but not for
            // remote AI.
            float delayPercentage = delayCount / heroModel.attackDelay;
            heroModel.slot.UpdateAttackBar(delayPercentage);
        }
    }

    private bool IsTargetAvailable()
    {
        // Blocks attacks only when the hero in front of this slot is dead and the attack is set to
        // need a front target.
        if (heroModel.slot.frontSlot.heroModel.isDead && heroModel.heroAttack.requireFrontTarget)
        {
            return false;
        }
        return true;
    }

    public void SetHeroToSlot(int newSlot, bool resetPosition)
    {
        // Outside a room, the change is applied locally with no RPC.
        if (PhotonNetwork.room != null)
        {
            photonView.RPC("RpcSetHeroToSlot", PhotonTargets.All, newSlot, resetPosition);
        }
        else
        {
            RpcSetHeroToSlot(newSlot, resetPosition);
        }
    }

    [PunRPC]
    public void RpcSetHeroToSlot(int newSlot, bool resetPosition)
    {
        heroView.SetHeroToSlot(newSlot, resetPosition);
        heroModel.SlotID = newSlot;
        // Done after SlotID changes, so the slot now holding this hero points back to this
        // controller.
        heroModel.slot.heroController = this;
    }

    public void SwapHero(HeroModel hero1, HeroModel hero2, bool hasCost = true)
    {
        // Disabled, frozen or pre-match heroes report a failed swap, except in a duel. The later
        // checks return silently.
        if (!isDuel)
        {
            if(m_isDisabled || !matchStarted || heroModel.isFrozen)
            {
                SwapManager.instance.SwapInputFailed(hero1, hero2);
                return;
            }
        }

        if (hero1.deathAnimationPlaying || hero2.deathAnimationPlaying)
        {
            return;
        }

        if(hero1.isSwapping || hero2.isSwapping)
        {
            return;
        }

        if (hero1.isWaitingSwap || hero2.isWaitingSwap)
        {
            return;
        }

        //Last 3 heroes swaping check
        if(hero1.SlotID < 3 && hero1.isDead && !hero1.slot.backSlot.heroModel.isDead )
        {
            return;
        }
        if (hero2.SlotID < 3 && hero2.isDead && !hero2.slot.backSlot.heroModel.isDead)
        {
            return;
        }


        // If either hero is busy, both are marked as waiting and the swap is retried by
        // WaitAndSwap instead of being dropped.
        if (!hero1.CanSwap || !hero2.CanSwap)
        {
            hero1.isWaitingSwap = true;
            hero2.isWaitingSwap = true;

            StartCoroutine(WaitAndSwap(hero1, hero2, hasCost));
            return;
        }

        if (hasCost)
        {
            heroModel.actionPointsHandler.AddAP(-1);
        }
        SwapManager.instance.SwapHero(hero1, hero2);
    }

    IEnumerator WaitAndSwap(HeroModel hero1, HeroModel hero2, bool hasCost)
    {
        hero1.isWaitingSwap = true;
        hero2.isWaitingSwap = true;

        hero2.slot.ToggleSwapFeedback(true);
        hero1.slot.ToggleSwapFeedback(true);

        // Polls every 0.1 s of real time. The death and busy checks are repeated afterwards
        // because the state may have changed while waiting.
        while (!hero1.CanSwap || !hero2.CanSwap)
        {
            yield return new WaitForSecondsRealtime(.1f);
        }

        hero1.isWaitingSwap = false;
        hero2.isWaitingSwap = false;

        hero2.slot.ToggleSwapFeedback(false);
        hero1.slot.ToggleSwapFeedback(false);

        if (hero1.deathAnimationPlaying || hero2.deathAnimationPlaying)
        {
            yield break;
        }

        if (hero1.isSwapping || hero2.isSwapping || hero1.isDead || hero2.isDead)
        {
            yield break;
        }

        hero1.isSwapping = true;
        hero2.isSwapping = true;

        if (hasCost)
        {
            heroModel.actionPointsHandler.AddAP(-1);
        }
        SwapManager.instance.SwapHero(hero1, hero2);
    }

    void OnSwap()
    {
        // The charge restarts when the swap partner is alive, unless an attack was already
        // requested with AttackNow.
        if (heroModel.slot.heroToSwap != null && !heroModel.slot.heroToSwap.heroModel.isDead)
        {
            if (!setToAttack)
            {
                delayCount = 0;
            }
        }
        heroModel.slot.heroToSwap = this;
    }


    [PunRPC]
    void CmdAttackHero()
    {
        setToAttack = false;
        // Runs on every client. DoAttack itself decides where hits are applied.
        StartCoroutine(heroModel.heroAttack.DoAttack(this, isMine));
    }

    #region Attack Output
    public void AttackAnimation(int attackAmount, float attackDelay)
    {
        StartCoroutine(heroView.AttackAnimationRoutine(attackAmount, attackDelay));
    }

    /// <summary>
    /// Each armor point absorbs one whole hit, whatever its size.
    /// </summary>
    public void DamageArmor()
    {
        heroModel.armor--;
        if(heroModel.OnArmorReduction != null)
        {
            heroModel.OnArmorReduction();
        }
    }


    public void DamageHp(int amount, bool isCritical, bool isBlock, EffectType effectType = EffectType.NORMAL)
    {
        // A block overrides a critical for the shown effect, and negative damage is clamped to 0.
        if (effectType == EffectType.NORMAL && isCritical)
        {
            effectType = EffectType.CRITICAL;
        }
        if (isBlock)
        {
            effectType = EffectType.BLOCK;
        }
        if(amount < 0)
        {
            amount = 0;
        }
        heroModel.SetHp(amount, effectType);
    }

    public void HealHp(int amount)
    {
        if (heroModel.onHeroHealed != null)
        {
            heroModel.onHeroHealed();
        }

        // Healing goes through SetHp with a negative amount and the HEAL effect.
        heroModel.SetHp(-amount, EffectType.HEAL);
    }

    #endregion


    #region Death_Chain
    public void OnDeath()
    {
        // Runs locally first, then on the other clients, so death is handled through the event on
        // the owner's side.
        RpcDeath();
        photonView.RPC("RpcDeath", PhotonTargets.Others);
    }

    [PunRPC]
    void RpcDeath()
    {
        heroModel.isDead = true;
        heroModel.isAttacking = false;
        heroModel.isStunned = false;
        heroModel.isSwapping = false;

        // The view is reparented to the slot, running position tweens are stopped, and it slides
        // back to the slot's origin over 0.3 s.
        heroView.transform.parent = heroModel.slot.transform;

        foreach (TweenPosition tp in heroView.gameObject.GetComponents<TweenPosition>())
        {
            tp.enabled = false;
        }
        
        TweenPosition.Begin(heroView.gameObject, 0.3f, Vector3.zero);

        // Equipment and conditions are only deactivated. Both lists keep their entries.
        foreach (Equipment equipment in heroModel.equipments)
        {
            if (equipment != null)
            {
                equipment.gameObject.SetActive(false);
            }
        }

        foreach (Condition condition in heroModel.conditions)
        {
            if (condition != null)
            {
                condition.gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region HeroState

    /// <summary>
    /// Living heroes slide back to their slot origin. The flag then makes AttackCycle reset the
    /// charge and makes SwapHero reject swaps outside duels.
    /// </summary>
    public void DisableHero()
    {
        if (!heroModel.isDead)
        {
            TweenPosition.Begin(heroModel.heroApperance.gameObject, 0.3f, Vector3.zero);
        }
        m_isDisabled = true;
    }

    public void EnableHero()
    {
        if (!heroModel.isDead)
        {
            TweenPosition.Begin(heroModel.heroApperance.gameObject, 0.3f, Vector3.zero);
        }
        m_isDisabled = false;
    }
    #endregion
}
