/*
 * Base for timed effects attached to a hero. Start calls doEffect once, so subclasses add their
 * handler before calling base.Start. DestroyCondition raises onConditionDestroyed and then
 * destroys the GameObject.
 */
using UnityEngine;

public class Condition : MonoBehaviour
{
    public int conditionTypeID;
    public int conditionID;

    public HeroModel hero;
    public System.Action doEffect;

    public HeroController controller;

    public System.Action onConditionDestroyed;
    
    public virtual void Start ()
    {
        if(doEffect != null)
        {
            doEffect();
        }
    }

    public void DestroyCondition()
    {
        if(onConditionDestroyed != null)
        {
            onConditionDestroyed();
        }
        Destroy(gameObject);
    }
}
