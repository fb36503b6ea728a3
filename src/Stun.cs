/*
 * Marks its hero stunned for a tick count derived from duration and the hero's stun tick time,
 * replacing an existing stun first. It clears the flag and destroys itself when the ticks end or
 * hp reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stun : Condition
{
    public int duration;
    int m_duration;

    public override void Start()
    {
        m_duration = duration;

        doEffect += StartStun;

        base.Start();
    }

    void StartStun()
    {
        StartCoroutine(DoStun());
    }

    IEnumerator DoStun()
    {
        // Stops at the first other STUN it finds, so at most one earlier stun is removed per
        // application.
        foreach (var item in hero.conditions)
        {
            // Removing previous Stun Conditions
            if (item.conditionTypeID == (int)ConditionType.STUN && item.conditionID != this.conditionID)
            {
                controller.RemoveCondition(item.conditionID);
                break;
            }
        }

        transform.parent = hero.heroApperance.transform;
        transform.localPosition = Vector3.zero;

        hero.isStunned = true;

        // Follows the same rule as Freeze: integer division by the tick time, then at least one
        // tick. Duration 6 with a tick time of 4 gives 1.
        if (hero.stunTickTime != 0)
        {
            m_duration = duration / hero.stunTickTime;
        }

        if(m_duration <= 1)
        {
            m_duration = 1;
        }

        while (m_duration > 0)
        {
            m_duration--;

            if(hero.hp <= 0)
            {
                StopStun();
            }

            yield return new WaitForSeconds(1f);
        }

        StopStun();
    }

    /// <summary>
    /// Clears isStunned before DestroyCondition, so the flag is reset even though the GameObject is
    /// destroyed.
    /// </summary>
    public void StopStun()
    {
        hero.isStunned = false;

        DestroyCondition();
    }
}
