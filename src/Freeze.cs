/*
 * Marks its hero frozen and clears the flag when the hero dies, takes damage, or the ticks run
 * out. Each of these ends by removing the condition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Freeze : Condition
{
    public int duration;
    int m_duration;

    public override void Start()
    {
        m_duration = duration;

        doEffect += StartFreeze;

        base.Start();
    }

    void StartFreeze()
    {
        StartCoroutine(DoFreeze());
    }

    IEnumerator DoFreeze()
    {
        transform.parent = hero.heroApperance.transform;
        transform.localPosition = Vector3.zero;

        hero.isFrozen = true;

        hero.onDeath += DestroyFreeze;
        hero.onHeroDamaged += DestroyFreeze;

        // Integer division: duration 5 with a tick time of 2 gives 2 one-second ticks. Duration 1
        // gives 0, which the clamp below raises to 1. A tick time of 0 keeps duration as the tick
        // count.
        if (hero.freezeTickTime != 0)
        {
            m_duration = duration / hero.freezeTickTime;
        }

        if (m_duration <= 1)
        {
            m_duration = 1;
        }

        while (m_duration > 0)
        {
            m_duration--;
            if (hero.hp <= 0)
            {
                DestroyFreeze();
            }
            yield return new WaitForSeconds(1f);
        }

        DestroyFreeze();

        DestroyCondition();
    }

    /// <summary>
    /// Unsubscribes from death and damage so a later event cannot call this again, then destroys
    /// the condition.
    /// </summary>
    void DestroyFreeze()
    {
        doEffect -= StartFreeze;
        hero.isFrozen = false;
        doEffect -= StartFreeze;

        hero.onDeath -= DestroyFreeze;
        hero.onHeroDamaged -= DestroyFreeze;

        DestroyCondition();
    }
}
