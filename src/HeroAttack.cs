/*
 * Runs a hero's attack sequence as a coroutine. For each AttackOrder entry it picks targets
 * through TargetManager, plays animation and sound, spawns visuals, and applies damage, armor loss
 * or healing to each target's HeroController. Damage for each target is rolled in GetDamageValue,
 * which writes the shared isBlock and isCritical flags that DoAttack reads right after the call.
 * Start keeps a copy of each entry's modifier so ResetAttack can undo ChangeAttackType. The
 * onAttackStart and onAttackEnd callbacks wrap the whole sequence, and the attacker's isAttacking
 * flag is raised at its start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.zaltelio.standards;
using System;

public class HeroAttack : MonoBehaviour
{

    /// <summary>
    /// Results of the most recent GetDamageValue roll. Both are cleared before each damage roll, so
    /// one target's block or critical never carries over to the next.
    /// </summary>
    bool isCritical = false;
    bool isBlock = false;
    public List<Slot> targets;
    public AttackOrder[] attackOrder;
    public float delayBetweenAttacks = 0;
    public bool animationForEveryAttack = false;
    public GameObject attackVisual;
    public GameObject localAttackVisual;
    public bool holdAttack = true;
    public bool requireFrontTarget = true;
    /// <summary>
    /// Copy of each entry's modifier taken in Start. ResetAttack restores by index, so it lines up
    /// only while attackOrder keeps the length it had in Start.
    /// </summary>
    List<Modifier> storedModifiers;
    public bool hasAction = false;
    public bool actionBeforeAttack = false;
    ActionHandler actionHandler;
    public AudioClip[] attackSFX;

    void Start ()
    {

        storedModifiers = new List<Modifier>();
        if (hasAction)
        {
            // Only fetched when hasAction is set, and every use of actionHandler below is guarded
            // by the same flag.
            actionHandler = GetComponent<ActionHandler>();
        }

        foreach(AttackOrder order in attackOrder)
        {
            storedModifiers.Add(order.modifier);
        }
    }

    /// <summary>
    /// Sets isAttacking, then walks attackOrder in order, waiting delayBetweenAttacks before
    /// resolving each entry. It stops early if the attacker dies mid-sequence; in that case
    /// onAttackEnd is not raised.
    /// </summary>
    public IEnumerator DoAttack(HeroController attacker, bool isMine)
    {
        HeroModel attackerModel = attacker.heroModel;
        bool attackerIsHuman = attacker.heroModel.isHuman;
        // The argument is overwritten here, so the model's own ownership flag decides the target
        // side and whether hits are applied.
        isMine = attacker.heroModel.isMine;

        if (hasAction)
        {
            actionHandler.isHuman = attackerIsHuman;
        }

        attackerModel.isAttacking = true;
        isCritical = false;
        isBlock = false;
        // Starts at 1. It becomes 0.5 once a RANGED hero in slot 0–2 has to fall back to a FRONT
        // target, and it stays at 0.5 for the remaining orders of this attack.
        float pointBlankShotModifier = 1;

        if (attackerModel.onAttackStart != null)
        {
            attackerModel.onAttackStart();
        }

        for (int i = 0; i < attackOrder.Length; i++)
        {
            // Same rule as CanAttack: a hero in slot 3 or higher that is neither RANGED nor
            // ONLY_RANGED skips every entry. onAttackEnd still fires after the loop.
            if (attackerModel.SlotID >= 3 && attackerModel.attackType != HeroAttackType.RANGED && attackerModel.attackType != HeroAttackType.ONLY_RANGED)
            {
                continue;
            }
            if (attackerModel.isDead)
            {
                yield break;
            }
            if (actionBeforeAttack && hasAction)
            {
                actionHandler.StartAction(true, attacker.heroModel.slot);
                yield return new WaitForSeconds(.2f);
            }
            // Example: valueModifier 2, attackValue 5 and valueMultiplier 1.5 give (2+5)*1.5 =
            // 10.5, which rounds up to 11.
            int baseDamage = Mathf.CeilToInt((attackOrder[i].valueModifier + attackerModel.attackValue) * attackOrder[i].valueMultiplier);
            yield return new WaitForSeconds(delayBetweenAttacks);

            bool isEnemyTarget = true;
            if (attackOrder[i].teamType == TeamType.ALLY)
            {
                isEnemyTarget = false;
            }

            // The side flag is passed inverted for heroes not owned locally. Only RANGED heroes,
            // and not ONLY_RANGED ones, fall back to FRONT when the configured target type returns
            // no slots.
            if (isMine)
            {
                targets = TargetManager.GetTargets(attackOrder[i].targetType, isEnemyTarget, attackerModel.SlotID, true, true);
                if (targets.Count <= 0 && attackerModel.attackType == HeroAttackType.RANGED)
                {
                    targets = TargetManager.GetTargets(TargetType.FRONT, isEnemyTarget, attackerModel.SlotID, true, true);
                    if (attacker.heroModel.SlotID <= 2)
                    {
                        pointBlankShotModifier = .5f;
                    }
                }
            }
            else
            {
                targets = TargetManager.GetTargets(attackOrder[i].targetType, !isEnemyTarget, attackerModel.SlotID, true, true);
                if (targets.Count <= 0 && attackerModel.attackType == HeroAttackType.RANGED)
                {
                    targets = TargetManager.GetTargets(TargetType.FRONT, !isEnemyTarget, attackerModel.SlotID, true, true);
                    if (attacker.heroModel.SlotID <= 2)
                    {
                        pointBlankShotModifier = .5f;
                    }
                }
            }

            attacker.AttackAnimation(attackOrder.Length, delayBetweenAttacks);

            if (attackSFX.Length > 0)
            {
                Singleton<SoundManager>.Instance.PlaySound(attackSFX[UnityEngine.Random.Range(0,attackSFX.Length)], 1);
            }
               
            foreach (Slot target in targets)
            {
                if(attackVisual != null)
                {
                    Instantiate(attackVisual, target.heroModel.heroApperance.transform.position, Quaternion.identity);
                }
                if(localAttackVisual != null)
                {
                    localAttackVisual.SetActive(true);
                }
                // Visuals play on every client. Effects are skipped on clients where the attacker
                // is a remote human, so only its owner's client applies them.
                if (!isMine && attackerIsHuman)
                {
                    continue;
                }
                if (target.heroController == null)
                {
                    continue;
                }

                if (attackOrder[i].type == AttackType.DAMAGE)
                {
                    isBlock = false;
                    isCritical = false;

                    int finalDamage = GetDamageValue(baseDamage, target.heroController.heroModel, attackOrder[i].modifier, attackerModel);

                    if (isCritical && attackerModel.onCriticalDamage != null)
                    {
                        attackerModel.onCriticalDamage();
                    }

                    // Example: a roll of 11 with the point-blank factor 0.5 gives floor(5.5) = 5.
                    finalDamage = Mathf.FloorToInt(finalDamage * pointBlankShotModifier);

                    // Spectral hits always reach HP. Any other positive hit on an armored target
                    // removes exactly one armor point instead of HP, whatever its size. A zero
                    // hit, such as a block, goes to DamageHp so the block effect shows.
                    if (finalDamage >= 0)
                    {
                        if (attackOrder[i].modifier == Modifier.SPECTRAL)
                        {
                            target.heroController.DamageHp(finalDamage, isCritical, isBlock, EffectType.SPECTRAL);
                        }
                        else if (target.heroController.heroModel.armor > 0 && finalDamage > 0)
                        {
                            target.heroController.DamageArmor();
                        }
                        else
                        {
                            target.heroController.DamageHp(finalDamage, isCritical, isBlock);
                        }
                    }
                }
                else if (attackOrder[i].type == AttackType.HEAL)
                {
                    // Heals by the raw valueModifier, so attackValue and valueMultiplier do not
                    // change the amount.
                    target.heroController.HealHp(attackOrder[i].valueModifier);
                }
                // Fires once per target, not once per attack order.
                if (hasAction && !actionBeforeAttack)
                {
                    actionHandler.StartAction(true, attacker.heroModel.slot);
                }
            }
        }

        yield return new WaitForSeconds(delayBetweenAttacks);
        if (attacker.heroModel.isDead)
        {
            yield break;
        }
        if (attackerModel.onAttackEnd != null)
        {
            attackerModel.onAttackEnd();
        }
    }

    /// <summary>
    /// Order matters: a block returns 0 before critical or resistance are considered. Example: 11
    /// base, a critical with multiplier 1.5 gives floor(16.5) = 16, then a resistance of 0.8 gives
    /// floor(12.8) = 12.
    /// </summary>
    public int GetDamageValue(int baseDamage, HeroModel heroModel, Modifier modifier, HeroModel attackerModel)
    {
        int finalDamage = baseDamage;

        // Try to block
        if(modifier != Modifier.PIERCING && heroModel.blockChance > 0)
        {
            // Random.Range with int bounds returns 0–99, so a blockChance of 25 blocks on 25 of
            // the 100 values.
            int rand = UnityEngine.Random.Range(0, 100);
            if(rand < heroModel.blockChance)
            {
                isBlock = true;
                return 0;
            }

        }

        // try to critical
        if (modifier != Modifier.SPELL && attackerModel.criticalChance > 0)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < attackerModel.criticalChance)
            {
                isCritical = true;
                finalDamage = Mathf.FloorToInt(finalDamage * attackerModel.criticalMultiplier);
            }
        }

        // try to defend
        if (modifier != Modifier.SPECTRAL)
        {
            // Spectral damage bypasses the target's resistance factor and is only floored.
            finalDamage = Mathf.FloorToInt(finalDamage * heroModel.GetTotalResistence(modifier) );
        }
        else
        {
            finalDamage = Mathf.FloorToInt(( finalDamage));
        }
        return finalDamage;
    }

    /// <summary>
    /// Lets callers apply DoAttack's slot rule before starting an attack.
    /// </summary>
    public bool CanAttack(HeroController attacker)
    {
        if (attacker.heroModel.SlotID >= 3 && attacker.heroModel.attackType != HeroAttackType.RANGED && attacker.heroModel.attackType != HeroAttackType.ONLY_RANGED)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// AttackOrder is a class, so the modifier written into each entry stays until ResetAttack
    /// restores the copy from Start.
    /// </summary>
    public void ChangeAttackType(Modifier modifier)
    {
        foreach (AttackOrder order in attackOrder)
        {
            order.modifier = modifier;
        }
    }
    public void ResetAttack()
    {
        for (int i = 0; i < attackOrder.Length; i++)
        {
            attackOrder[i].modifier = storedModifiers[i];
        }
    }

    /// <summary>
    /// One step of an attack: damage is (valueModifier + attackValue) * valueMultiplier, while
    /// healing uses valueModifier alone.
    /// </summary>
    [System.Serializable]
    public class AttackOrder
    {
        public int valueModifier;
        public float valueMultiplier = 1;
        public AttackType type;
        public Modifier modifier;
        public TargetType targetType;
        public TeamType teamType;
        public string[] specialModifiers;

    }
}
