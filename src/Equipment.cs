/*
 * Applies an item's effect to the hero it is attached to and counts the item down until it breaks.
 * SetHero reparents the item under the hero. For a locally owned or non-human hero, SetupEvents
 * then hooks StartEquipmentEffect to the chosen trigger and a durability handler to the chosen
 * break condition. Break handlers subtract durability and ask the hero controller to remove the
 * item by ID unless it is unbreakable. EndEffect reverses immunity, attack changes and added
 * armor, drops the same subscriptions and destroys the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Equipment : MonoBehaviour
{
    [System.Serializable]
    public class StatsChanges
    {
        public int valueModifier;
        public AdaptableStats stat;

        public float valueMultiplier = 1f;

        /// <summary>
        /// The int modifier is cast to the Modifier enum, and the multiplier becomes the reduction.
        /// </summary>
        public Resistence GetAsResistence()
        {
            return new Resistence()
            {
                reduction = valueMultiplier,
                attackModifier = (Modifier) valueModifier
            };
        }
    }

    //CAUSES
    public EquipmentEffectTrigger equipmentTrigger;
    public EquipmentEffectType equipmentEffect;
    public bool ResetAttackCycle;
    public EquipmentBreakType breakCondition;

    public TeamType teamTarget;
    public TargetType targetType;

    public float itemDurability;
    public HeroModel heroModel;
    public HeroController heroController;

    [Tooltip("Only works with type: APPLY_CONDITION")]
    public GameObject[] condition;

    [Tooltip("Only works with type: CHANGE_ATTACK_MODIFIER")]
    public Modifier attackModifier;

    [Tooltip("Only works with type: TRIGGER_BOOST_STAT")]
    public int maxStack = 1;
    [HideInInspector]
    public int stack = 1;

    public int equipmentID;
    private bool isBroken = false;
    private int addedArmor;

    public bool unbreakable;

    public StatsChanges[] statsChanges;

    public bool keepEquippedItens = false;

    public Sprite sprite;

    public void SetHero(HeroController controller)
    {
        heroController = controller;
        heroModel = heroController.heroModel;
        transform.parent = this.heroController.transform;
        //stacks bigger than 0
        if (stack <= 0)
        {
            stack = 1;
        }
        // A human hero owned by another client gets no subscriptions, so its copy of the item
        // neither triggers nor wears out here.
        if(controller.isMine || !controller.heroModel.isHuman) {
            SetupEvents();
        }
    }

    #region Events
    //When the effect should trigger
    private void SetupEvents()
    {
        switch (equipmentTrigger)
        {
            case EquipmentEffectTrigger.BLOCK:
                heroModel.OnAttackBlock += StartEquipmentEffect;
                break;
            case EquipmentEffectTrigger.DAMAGE_TAKEN:
                heroModel.onHeroDamaged += StartEquipmentEffect;
                break;
            case EquipmentEffectTrigger.INSTANT:
                // INSTANT fires once now and subscribes nothing, which is why EndEffect has no
                // case for it.
                StartEquipmentEffect();
                break;
            case EquipmentEffectTrigger.NEXT_ATTACK_START:
                heroModel.onAttackStart += StartEquipmentEffect;
                break;
            case EquipmentEffectTrigger.NEXT_ATTACK_END:
                heroModel.onAttackEnd += StartEquipmentEffect;
                break;
            case EquipmentEffectTrigger.ON_CRITICAL:
                heroModel.onCriticalDamage += StartEquipmentEffect;
                break;
            default:
                break;
        }
        switch (breakCondition)
        {
            case EquipmentBreakType.ATTACK:
                heroModel.onAttackEnd += OnAttack;
                break;
            case EquipmentBreakType.DAMAGE_TAKEN:
                heroModel.onHeroDamaged += OnDamageTaken;
                break;
            case EquipmentBreakType.BLOCK:
                heroModel.OnAttackBlock += OnDefense;
                break;
            case EquipmentBreakType.TIMED:
                // Started by name so EndEffect can stop it by name. WAVES hooks nothing, so none
                // of these handlers wears it down.
                StartCoroutine("StartTimer");
                break;
            case EquipmentBreakType.WAVES:
                break;
            default:
                break;
        }
    }

    private void StartEquipmentEffect()
    {
        if (isBroken)
        {
            return;
        }
        // The attack cycle resets before the durability check, so the reset still happens once
        // durability has reached zero.
        if (ResetAttackCycle)
        {
            heroController.ResetAttackCycle();
        }
        if (itemDurability <= 0)
            return;
        foreach (StatsChanges sc in statsChanges)
        {
            // Only ARMOR entries are added here, and on every trigger, so armor grows with each
            // repeated trigger; EndEffect takes the total back off.
            if (sc.stat == AdaptableStats.ARMOR)
            {
                heroModel.armor += sc.valueModifier;
                addedArmor += sc.valueModifier;
            }
        }
        switch (equipmentEffect)
        {
            case EquipmentEffectType.IMMUNITY:
                heroModel.isImmune = true;
                break;
            case EquipmentEffectType.APPLY_CONDITION_SELF:
                foreach (var go in condition)
                {
                    heroController.InsertCondition(go.name);
                }
                break;
            case EquipmentEffectType.APPLY_CONDITION_TARGET:
                foreach (var go in condition)
                {
                    Debug.Log("Condition go" + go.name);
                    // Targets are looked up again for each condition object, using this item's
                    // team and target type.
                    List<Slot> slots = this.GetTargets(teamTarget, targetType);
                    for (int i = 0; i < slots.Count; i++)
                    {
                        Debug.Log("Adding Condition");
                        slots[i].heroController.InsertCondition(go.name);
                    }
                }
                break;
            case EquipmentEffectType.CHANGE_ATTACK_MODIFIER:
                heroModel.heroAttack.ChangeAttackType(attackModifier);
                break;
            case EquipmentEffectType.DO_ACTION:
                // ALLY passes true and any other team false, together with the hero's slot.
                if (teamTarget == TeamType.ALLY)
                {
                    GetComponent<ActionHandler>().StartAction(true, heroModel.slot);
                }
                else
                {
                    GetComponent<ActionHandler>().StartAction(false, heroModel.slot);
                }
                break;
            case EquipmentEffectType.TRIGGER_BOOST_STAT:
                // One stack per trigger, up to maxStack.
                if (stack < maxStack)
                {
                    // With maxStack 3, triggers take stack from 1 to 2 to 3, and it then stays at
                    // 3.
                    stack++;
                }
                break;
            default:
                break;
        }
        return;
    }

    /// <summary>
    /// Reverts lasting effects and drops effect and break subscriptions before destroying the
    /// object, so no handler is left pointing at a destroyed item.
    /// </summary>
    public void EndEffect()
    {
        if (heroModel.isMine || !heroModel.isHuman)
        {
            switch (equipmentEffect)
            {
                case EquipmentEffectType.IMMUNITY:
                    heroModel.isImmune = false;
                    break;
                case EquipmentEffectType.CHANGE_ATTACK_MODIFIER:
                    heroModel.heroAttack.ResetAttack();
                    break;
                default:
                    break;
            }
            // Removes the armor total from all triggers, floored at zero: two triggers of +2 take
            // 4 off, so 3 armor would become 0.
            heroModel.armor = Mathf.Max(heroModel.armor - addedArmor, 0);

            switch (equipmentTrigger)
            {
                case EquipmentEffectTrigger.BLOCK:
                    heroModel.OnAttackBlock -= StartEquipmentEffect;
                    break;
                case EquipmentEffectTrigger.DAMAGE_TAKEN:
                    heroModel.onHeroDamaged -= StartEquipmentEffect;
                    break;
                case EquipmentEffectTrigger.NEXT_ATTACK_START:
                    heroModel.onAttackStart -= StartEquipmentEffect;
                    break;
                case EquipmentEffectTrigger.NEXT_ATTACK_END:
                    heroModel.onAttackEnd -= StartEquipmentEffect;
                    break;
                case EquipmentEffectTrigger.ON_CRITICAL:
                    heroModel.onCriticalDamage -= StartEquipmentEffect;
                    break;
                default:
                    break;
            }

            switch (breakCondition)
            {
                case EquipmentBreakType.ATTACK:
                    heroModel.onAttackEnd -= OnAttack;
                    break;
                case EquipmentBreakType.DAMAGE_TAKEN:
                    heroModel.onHeroDamaged -= OnDamageTaken;
                    break;
                case EquipmentBreakType.BLOCK:
                    heroModel.OnAttackBlock -= OnDefense;
                    break;
                case EquipmentBreakType.TIMED:
                    StopCoroutine("StartTimer");
                    break;
                case EquipmentBreakType.WAVES:
                    break;
                default:
                    break;
            }
        }
        // Destroyed in every case, including when the hero is neither local nor AI and nothing was
        // unsubscribed.
        Destroy(gameObject);
    }

    #endregion

    #region BreakEffect

    private void OnAttack()
    {
        // Each counted event takes one point, so durability 3 breaks on the third attack.
        itemDurability--;
        if (itemDurability <= 0)
        {
            OnItemBroken();
        }
        return;
    }

    private void OnAttackEnd()
    {
        itemDurability--;
        if (itemDurability <= 0)
        {
            OnItemBroken();
        }
        return;
    }

    private void OnDefense()
    {
        itemDurability--;
        if (itemDurability <= 0)
        {
            OnItemBroken();
        }
        return;
    }

    private void OnDamageTaken()
    {
        itemDurability--;
        if (itemDurability <= 0)
        {
            OnItemBroken();
        }
        return;
    }

    public void OnItemBroken()
    {
        // An unbreakable item keeps its effect and subscriptions when durability runs out.
        if (unbreakable == false)
        {
            heroController.RemoveEquipment(equipmentID);
        }
    }

    IEnumerator StartTimer()
    {
        // Durability counts as seconds here: 0.1 is taken every 0.1 seconds, so 2 gives about 20
        // ticks. The loop ends after the break call, even for an unbreakable item.
        while (itemDurability > 0)
        {
            yield return new WaitForSeconds(0.1f);
            itemDurability -= 0.1f;
            if (itemDurability <= 0)
            {
                OnItemBroken();
            }
        }

    }
    #endregion

    public List<Slot> GetTargets(TeamType teamTarget = TeamType.ENEMY, TargetType targetType = TargetType.FRONT)
    {
        // The parameters share the fields' names; StartEquipmentEffect passes the fields in.
        bool isAlly = false;
        if (teamTarget == TeamType.ALLY)
            isAlly = true;
        if (targetType == TargetType.NONE)
        {
            // NONE reuses the hero attack's current targets. Other types go to TargetManager with
            // the negated ally flag, the hero's slot and its human flag.
            return heroModel.heroAttack.targets;
        }
        return TargetManager.GetTargets(targetType, !isAlly, heroController.heroModel.SlotID, true, heroModel.isHuman);
    }
}
