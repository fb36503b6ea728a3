/*
 * Damage-over-time condition. Once a second it applies fire-resisted damage to its hero for
 * duration ticks. It removes itself when the ticks run out, when the hero's hp reaches zero, or
 * when the hero swaps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Burn : Condition
{
    public int duration;
    int m_duration;

    public int damage;

    /// <summary>
    /// The handlers must be added before base.Start, which invokes doEffect and so starts the
    /// coroutine.
    /// </summary>
    public override void Start()
    {
        m_duration = duration;

        doEffect += StartBurn;
        hero.onSwap += StopBurn;
        onConditionDestroyed += ConditionDestroyed;

        base.Start();
    }

    void StartBurn()
    {
        StartCoroutine(DoBurn());
    }

    IEnumerator DoBurn()
    {
        transform.parent = hero.heroApperance.transform;
        transform.localPosition = Vector3.zero;

        // The first tick hits at once, and each later tick comes one second after the previous
        // one. Duration 3 deals damage at about 0, 1 and 2 seconds and stops at about 3; duration
        // 0 deals none.
        while (m_duration > 0)
        {
            m_duration--;

            int damageValue = damage;
            // Scales by the hero's fire resistance and rounds down; damage 10 with a factor of
            // 0.55 gives 5.
            damageValue = Mathf.FloorToInt(damageValue * hero.GetTotalResistence(Modifier.FIRE));

            // Damage is applied only where the hero is isMine or not human; otherwise the tick
            // just counts down.
            if (hero.isMine || !hero.isHuman)
                controller.DamageHp(damageValue, false, false, EffectType.FIRE);

            if (hero.hp <= 0)
            {
                hero.onSwap -= StopBurn;
                StopBurn();
            }

            yield return new WaitForSeconds(1f);
        }
        StopBurn();
    }

    void ConditionDestroyed()
    {
        doEffect -= StartBurn;
        hero.onSwap -= StopBurn;
    }

    /// <summary>
    /// DestroyCondition raises onConditionDestroyed, which runs ConditionDestroyed a second time.
    /// Removing a handler that is already gone does nothing.
    /// </summary>
    void StopBurn()
    {
        ConditionDestroyed();
        DestroyCondition();
    }
}
