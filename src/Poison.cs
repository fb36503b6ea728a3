/*
 * Damage-over-time condition. Each second, for duration ticks, it passes the poison-resisted
 * damage to hero.SetHp, then destroys itself. It does not stop early when hp reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Poison : Condition
{
    public int duration;
    int m_duration;

    public int damage;
    public int maxStackSize = 3;

    public override void Start()
    {
        m_duration = duration;

        doEffect += StartPoison;
        
        base.Start();
    }

    void StartPoison()
    {
        Debug.Log("STARTING POISON!");
        StartCoroutine(DoPoison());
    }

    IEnumerator DoPoison()
    {
        while(m_duration > 0)
        {
            int damageValue = damage;
            // Rounds down after resistance; damage 7 with a factor of 0.5 gives 3.
            damageValue = Mathf.FloorToInt(damageValue * hero.GetTotalResistence(Modifier.POISON));

            m_duration--;

            // Damage is applied only where the hero is isMine or not human; elsewhere the tick
            // only counts down.
            if (hero.isMine || !hero.isHuman)
            {
                hero.SetHp(damageValue, EffectType.POISON);
            }
            
            yield return new WaitForSeconds(1f);
        }

        if(hero.hp <= 0)
        {
            DestroyCondition();
        }

        DestroyCondition();
    }
}
