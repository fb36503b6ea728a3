/*
 * Deals or heals fixed amounts across the slots chosen for each AttackOrder or, when useHeroAttack
 * is set, just tells the target hero to attack. DoAction, hooked to onActionStart, picks the path.
 * The coroutine path walks attackOrder in order, resolves targets for each entry and raises
 * onActionEnd after the last wait, while the hero-attack path does not raise onActionEnd here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionDamage : BaseAction
{
    public override void Awake()
    {
        onActionStart += DoAction;

        base.Awake();

        targets = new List<Slot>();
    }

    /// <summary>
    /// Damage actions state in another action because They need the hero attack, and not using a loop, so we need a start action.
    /// </summary>
    public bool useHeroAttack;
    public AttackOrder[] attackOrder;
    public float delayBetweenAttacks;
    private List<Slot> targets;
    public bool destroyWhenDone;    

    /// <summary>
    /// One step of a DoAttack sequence: value is the raw amount, type chooses damage or heal,
    /// teamType and targetType select targets, and modifier decides whether resistance scaling
    /// applies.
    /// </summary>
    [System.Serializable]
    public class AttackOrder
    {
        public int value;
        public AttackType type;
        public TeamType teamType;
        public Modifier modifier;
        public TargetType targetType;
        public string[] specialModifiers;
    }

    public void DoAction(Slot slot)
    {
        targetSlot = slot;
        if (!useHeroAttack) StartCoroutine(DoAttack());
        else HeroAttack();
    }

    private void HeroAttack()
    {
        targetSlot.heroController.AttackNow();

        if (destroyWhenDone) if (actionHandler.isHuman) Destroy(gameObject);
    }

    public IEnumerator DoAttack()
    {        
        foreach (var ao in attackOrder)
        {
            targets.Clear();
            targets = GetTargets(ao.teamType, ao.targetType);

            foreach (var slot in targets)
            {
                EffectType effType = EffectType.NORMAL;

                if (hasVisualEffect)
                {
                    ShowVisualEffect(slot, delayBetweenAttacks);
                }

                int damageValue = -1;

                // Only SPECTRAL damage is scaled by the target's total resistance and floored:
                // value 10 at resistance 0.75 gives 7.5, floored to 7. Other modifiers pass the
                // value through unchanged.
                if (ao.modifier == Modifier.SPECTRAL)
                {
                    effType = EffectType.SPECTRAL;
                    damageValue = Mathf.FloorToInt(ao.value * slot.heroController.heroModel.GetTotalResistence(ao.modifier));
                }
                else
                {
                    damageValue = Mathf.FloorToInt(ao.value);
                }
                
                if (ao.type == AttackType.DAMAGE)
                {
                    slot.heroController.DamageHp(damageValue, false, false, effType);
                }
                else
                {                
                    // Heals use the unscaled ao.value, even for SPECTRAL entries.
                    slot.heroController.HealHp(ao.value);
                }
            }
            // The delay follows every entry, including the last, so onActionEnd comes one delay
            // after the final hits.
            yield return new WaitForSeconds(delayBetweenAttacks);
        }        

        if (onActionEnd != null) onActionEnd();

        if (destroyWhenDone) if (actionHandler.isHuman) Destroy(gameObject);
    }  
   
    /// <summary>
    /// Uses the same resistance formula as the SPECTRAL branch, but against the modifier argument
    /// rather than attack.modifier.
    /// </summary>
    public int GetDamageValue(AttackOrder attack, HeroModel hero, Modifier modifier)
    {
        int value = attack.value;

        value = Mathf.FloorToInt(value * hero.GetTotalResistence(modifier));

        return value;
    }   
}
