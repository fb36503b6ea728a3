/*
 * Holds one hero's combat state and keeps it the same on every client in a Photon room. Almost
 * every public setter only sends a buffered RPC, and the matching Rpc method writes the backing
 * field on each client, so values should be changed through the properties and not the fields.
 * RpcSetHeroModel instantiates a hero prefab and copies its HeroStats in as base values.
 * RefreshStats later rebuilds the derived stats from that base plus the equipment list. Damage and
 * healing go through SetHp into RPCChangeHp, which moves the hero from standing to knocked out to
 * dead and raises the Action events that views listen to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class HeroModel : Photon.PunBehaviour
{
    public bool debugEquipmentChange;

    protected int m_slotID;
    protected int m_heroID;
    [SerializeField]
    protected int m_maxHP;
    [SerializeField]
    protected int m_hp;

    protected int m_maxArmor;
    protected int m_armor;
    /// <summary>
    /// Second health pool that only takes damage once the hero is knocked out; the hero dies when
    /// it reaches zero or below.
    /// </summary>
    protected int m_bodyHP;
    protected int m_attackValue;
    protected float m_attackDelay;
    protected float m_blockChance;
    protected float m_blockReduction;
    protected float m_criticalChance;
    protected float m_criticalMultiplier;
    protected bool m_CannotEquipItems;

    [HideInInspector] protected const int m_swipeCost = 2;

    protected HeroAttackType m_attackType;

    public string m_HeroName;
    public HeroAttack heroAttack;
    public Animator animator;
    public GameObject heroApperance;

    #region actions
    public Action onAttackStart;
    public Action onAttackEnd;
    public Action onHeroDamaged;
    public Action onHeroHealed;
    public Action onKnockout;
    public Action onDeath;
    public Action onSwap;
    public Action onCriticalDamage;
    /// <summary>
    /// Receives the raw change passed to SetHp (positive for damage, negative for healing) and the
    /// effect type, after hp or bodyHP has already been updated.
    /// </summary>
    public Action<int, EffectType> OnHpChange;
    public Action OnArmorReduction;
    public Action OnAttackBlock;
    #endregion

    public float swapDelay = 0.2f;

    public bool isWaitingSwap;
    public bool deathAnimationPlaying;
    public bool isSwapping;

    private bool m_isStunned;
    private bool m_isAttacking;
    private bool m_isFrozen;

    /// <summary>
    /// Each counter grows by one on every RpcIsFrozen or RpcIsStunned call on this client, whether
    /// the state is being set or cleared.
    /// </summary>
    public int freezeTickTime;
    public int stunTickTime;

    private bool m_isImmune;


    public bool m_isDead;
    public bool m_isKnockedOut;

    public List<Condition> conditions;

    public List<Equipment> equipments;
    public Action onEquipmentChange;

    /// <summary>
    /// Base stats from the prefab instantiated in RpcSetHeroModel; RefreshStats resets from it, so
    /// RpcSetHeroModel must have run first.
    /// </summary>
    private HeroStats loadedHeroStats;

    public Resistence[] resistences;

    /// <summary>
    /// Resistances granted by equipment; RefreshStats rebuilds this list from scratch and
    /// GetTotalResistence multiplies it on top of the unit's own entry.
    /// </summary>
    public List<Resistence> resistenceModifiers = new List<Resistence>();

    /// <summary>
    /// Starts at 1, lets the first matching unit resistance replace that value, then multiplies in
    /// every matching equipment entry. Example: a unit entry of 0.5 and two equipment entries of
    /// 0.8 give 0.5 × 0.8 × 0.8 = 0.32. resistences must already be assigned, which RpcSetHeroModel
    /// does.
    /// </summary>
    public float GetTotalResistence(Modifier modifier)
    {
        float total = 1;
        //unit resistences

        if (resistences.Length > 0)
        {
            // Only the first unit entry for a modifier counts; later entries for the same modifier
            // are ignored.
            Resistence item = resistences.FirstOrDefault(x => x.attackModifier == modifier);
            if (item != null)
            {
                total = item.reduction;
            }
        }

        //equipment

        if (resistenceModifiers.Count > 0)
        {
            IEnumerable<Resistence> modifierList = resistenceModifiers.Where(x => x.attackModifier == modifier);

            foreach (Resistence resistence in modifierList) total *= resistence.reduction;
        }

        // The result is floored at 0 but has no upper bound, so factors above 1 come through
        // unchanged.
        return Mathf.Max(total, 0);
    }



    public ActionPointsHandler actionPointsHandler;

    public Sprite equipmentSprite;

    public bool isHuman = true;

    /// <summary>
    /// Copied from the loaded HeroAttack in RpcSetHeroModel.
    /// </summary>
    private bool holdAttack = true;

    #region Getters and setters

    //Shorter way to say if it is our turn (human input)
    public bool isMine
    {
        // Heroes with isHuman false never count as owned, even when this client owns the
        // PhotonView; isHuman is set locally in SetHeroModel and is not synced.
        get
        {
            if (isHuman)
                return photonView.isMine;
            else return false;
        }
    }

    public int swipeCost
    {
        get { return m_swipeCost; }
    }

    /// <summary>
    /// As with the other networked properties, the setter never writes the field itself;
    /// AllBuffered also has the server store the RPC so that clients joining later replay it.
    /// </summary>
    public bool isAttacking {
        get { return m_isAttacking; }
        set {
            photonView.RPC("RpcIsAttacking", PhotonTargets.AllBuffered, value);
        } }

    public bool isStunned
    {
        get { return m_isStunned; }
        set
        {
            photonView.RPC("RpcIsStunned", PhotonTargets.AllBuffered, value);
        }
    }

    public bool isFrozen {
        get { return m_isFrozen; }
        set
        {
            photonView.RPC("RpcIsFrozen", PhotonTargets.AllBuffered, value);
        }
    }

    public bool cannotBeEquiped {
        get { return m_CannotEquipItems; }
        set
        {
            photonView.RPC("RpcCannotBeEquiped", PhotonTargets.AllBuffered, value);
        }
    }

    public bool CanSwap
    {
        get
        {
            // Only attacking or stunned heroes are blocked from swapping; other states such as
            // isFrozen do not affect this check.
            if (isAttacking || isStunned)
                return false;

            return true;
        }
    }

    public bool isDead
    {
        get { return m_isDead; }
        set
        {
            photonView.RPC("RpcSetIsDead", PhotonTargets.AllBuffered, value);
        }
    }

    public bool isKnockedOut
    {
        get { return m_isKnockedOut; }
        set
        {
            // onKnockout fires here only on the client that sets the property, before the RPC is
            // sent, while RPCChangeHp fires it on every client.
            if (value && onKnockout != null)
            {
                onKnockout();
            }
            photonView.RPC("RpcSetIsKnockedOut", PhotonTargets.AllBuffered, value);
        }
    }

    public int SlotID {
        get {
            return m_slotID; 
        }
        set {
            photonView.RPC("RpcSetSlotID", PhotonTargets.AllBuffered, value);
        }
     }

    public Slot slot
    {
        get
        {
            // Uses the ally list for heroes this client controls and the enemy list otherwise, so
            // SlotID indexes whichever side this client sees the hero on.
            return isMine ? TargetManager.GetAllies()[SlotID] : TargetManager.GetEnemies()[SlotID];
        }
    }

    public int heroID
    {
        get { return m_heroID; }
        set
        {
            photonView.RPC("RpcSetHeroID", PhotonTargets.AllBuffered, value);
        }
    }

    public int hp
    {
        get { return m_hp; }
    }

    /// <summary>
    /// change is subtracted from hp, so pass a positive value for damage and a negative one for
    /// healing. AllBufferedViaServer routes the call through the server so every client, including
    /// this one, applies changes in the same order; hp here stays unchanged until the server echoes
    /// the call back.
    /// </summary>
    public void SetHp(int change, EffectType effectType)
    {        
        photonView.RPC("RPCChangeHp", PhotonTargets.AllBufferedViaServer, change, effectType);
    }

    [PunRPC]
    void RPCChangeHp(int change, EffectType effectType)
    {
        // Once the hero is dead, further damage or healing is ignored.
        if (isDead)
            return;

        if (onHeroDamaged != null && change > 0)
        {
            onHeroDamaged();
        }

        if (effectType == EffectType.BLOCK || effectType == EffectType.CRITICAL_N_BLOCK)
        {
            if (OnAttackBlock != null)
            {
                OnAttackBlock();
            }
        }

        // While the hero is standing, change hits hp; after a knockout it goes to bodyHP instead.
        // Example: hp 5, bodyHP 10 and a change of 8 leave hp at -3 and knock the hero out; a
        // later change of 12 takes bodyHP to -2 and kills.
        if (!isKnockedOut)
        {
            m_hp -= change;

            // Healing is capped at maxHP, but there is no lower clamp, so hp can stay negative.
            if (m_hp > m_maxHP)
            {
                m_hp = m_maxHP;
            }

            if (OnHpChange != null)
            {
                OnHpChange(change, effectType);
            }

            if (m_hp <= 0)
            {
                // If bodyHP is already zero or less, emptying hp kills the hero outright without a
                // knockout step.
                if (bodyHP <= 0)
                {
                    if (onDeath != null)
                    {
                        onDeath();
                    }

                    // Fields are written directly rather than through the setters because this
                    // method already runs on every client.
                    m_isDead = true;
                    m_isKnockedOut = true;
                }
                else
                {
                    if (onKnockout != null)
                    {
                        onKnockout();
                    }
                    m_isKnockedOut = true;
                }


            }
        }
        else
        {

            // This branch has no maxHP cap, so a negative change raises bodyHP by its full amount.
            m_bodyHP -= change;

            if (OnHpChange != null)
            {
                OnHpChange(change, effectType);
            }

            if (bodyHP <= 0)
            {
                if (onDeath != null)
                {
                    onDeath();
                }
                m_isDead = true;
                m_isKnockedOut = true;
            }
        }
    }

    public int maxHp
    {
        get { return m_maxHP; }
        set
        {
            photonView.RPC("RpcSetMaxHP", PhotonTargets.AllBuffered, value);
        }
    }

    public int bodyHP
    {
        get { return m_bodyHP; }
        set
        {
            photonView.RPC("RpcSetBodyHP", PhotonTargets.AllBuffered, value);
        }
    }

    public float attackDelay
    {
        get { return m_attackDelay; }
        set
        {
            // Delays at or below 0.1 are raised to 0.1 before being sent.
            if (value <= .1f)
            {
                value = .1f;
            }

            photonView.RPC("RpcSetAttackDelay", PhotonTargets.AllBuffered, value);
        }
    }

    public int armor
    {
        get { return m_armor; }
        set
        {
            photonView.RPC("RpcSetArmor", PhotonTargets.AllBuffered, value);
        }
    }

    public int maxArmor
    {
        get { return m_maxArmor; }
        set
        {
            photonView.RPC("RpcSetMaxArmor", PhotonTargets.AllBuffered, value);
        }
    }

    public int attackValue {
        get { return m_attackValue; }
        set
        {
            photonView.RPC("RpcSetAttackValue", PhotonTargets.AllBuffered, value);
        }
    }

    public HeroAttackType attackType
    {
        get { return m_attackType; }
        set
        {
            photonView.RPC("RpcSetAttackType", PhotonTargets.AllBuffered, value);
        }
    }

    public string myName {
        get { return m_HeroName; }
        set
        {
            photonView.RPC("RpcSetName", PhotonTargets.AllBuffered, value);
        }
    }

    public float criticalChance {
        get { return m_criticalChance; }
        set
        {
            // Clamped to 0–100 before sending, so the value is kept on a percentage scale.
            float clampedChance = value;
            if(clampedChance > 100f)
            {
                clampedChance = 100f;
            }
            if(clampedChance < 0f)
            {
                clampedChance = 0f;
            }
            photonView.RPC("RpcSetCriticalChance", PhotonTargets.AllBuffered, clampedChance);
        }
    }

    public bool isImmune {
        get { return m_isImmune; }
        set
        {
            photonView.RPC("RpcSetImmune", PhotonTargets.AllBuffered, value);
        }
    }

    public float criticalMultiplier {
        get { return m_criticalMultiplier; }
        set
        {
            photonView.RPC("RpcSetCriticalMultiplier", PhotonTargets.AllBuffered, value);
        }
    }

    public float blockChance
    {
        get { return m_blockChance; }
        set
        {
            // Clamped to 0–100 like criticalChance.
            if( value > 100f)
            {
                value = 100f;
            }
            if(value < 0f)
            {
                value = 0f;
            }
            photonView.RPC("RpcSetBlockChance", PhotonTargets.AllBuffered, value);
        }
    }

    public float blockReduction
        {
            get { return m_blockReduction; }
            set
            {
                photonView.RPC("RpcSetBlockReduction", PhotonTargets.AllBuffered, value);
            }
        }

    #endregion

    /// <summary>
    /// Fires onSwap on every client; HeroView uses it to move the hero to its new slot.
    /// </summary>
    [PunRPC]
    void RpcSetSlotID(int change)
    {
        m_slotID = change;

        if (onSwap != null)
        {
            onSwap();
        }
    }

    [PunRPC]
    void RpcSetHeroID(int change)
    {
        m_heroID = change;
    }

    [PunRPC]
    void RpcSetMaxHP(int change)
    {
        m_maxHP = change;
    }

    [PunRPC]
    void RpcSetAttackType(HeroAttackType change)
    {
        m_attackType = change;
    }

    [PunRPC]
    void RpcSetBodyHP(int change)
    {
        m_bodyHP = change;
    }

    [PunRPC]
    void RpcSetAttackDelay(float change)
    {
        m_attackDelay = change;
    }

    [PunRPC]
    void RpcSetArmor(int change)
    {
        m_armor = change;
    }

    [PunRPC]
    void RpcSetMaxArmor(int change)
    {
        m_maxArmor = change;
    }

    [PunRPC]
    void RpcSetIsDead(bool change)
    {
        m_isDead = change;
    }

    [PunRPC]
    void RpcSetIsKnockedOut(bool change)
    {
        m_isKnockedOut = change;
    }

    [PunRPC]
    void RpcIsFrozen(bool change)
    {
        m_isFrozen = change;
        freezeTickTime++;
    }

    [PunRPC]
    void RpcIsAttacking(bool change)
    {
        m_isAttacking = change;
    }

    [PunRPC]
    void RpcCannotBeEquiped(bool change)
    {
        m_CannotEquipItems = change;
    }

    [PunRPC]
    void RpcIsStunned(bool change)
    {
        m_isStunned = change;
        stunTickTime++;
    }

    [PunRPC]
    void RpcSetCriticalChance(float change)
    {
        m_criticalChance = change;
    }

    [PunRPC]
    void RpcSetCriticalMultiplier(float change)
    {
        m_criticalMultiplier = change;
    }

    [PunRPC]
    void RpcSetBlockChance(float change)
    {
        m_blockChance = change;
    }

    [PunRPC]
    void RpcSetBlockReduction(float change)
    {
        m_blockReduction = change;
    }

    [PunRPC]
    void RpcSetImmune(bool change)
    {
        m_isImmune = change;
    }

    [PunRPC]
    void RpcSetAttackValue(int change)
    {
        m_attackValue = change;
    }

    [PunRPC]
    void RpcSetName(string change)
    {
        m_HeroName = change;
    }

    /// <summary>
    /// Sets isHuman only on this client, then loads the hero on the other clients by RPC and on
    /// this one by a direct call. PhotonTargets.Others is not buffered, so only clients already in
    /// the room receive it.
    /// </summary>
    public void SetHeroModel(int heroID, bool isHuman) {
        this.isHuman = isHuman;
        photonView.RPC("RpcSetHeroModel", PhotonTargets.Others, heroID);

        RpcSetHeroModel(heroID);
    }

    [PunRPC]
    void RpcSetHeroModel(int heroID)
    {
        // Each client instantiates its own copy of Resources/Heroes/Hero{heroID}; the prefab must
        // carry HeroStats and HeroAttack components or the lines below throw.
        GameObject loadedHero = Instantiate(Resources.Load("Heroes/Hero" + heroID)) as GameObject;

        loadedHeroStats = loadedHero.GetComponent<HeroStats>();

        heroAttack = loadedHero.GetComponent<HeroAttack>();

        holdAttack = heroAttack.holdAttack;

        // Fields are set directly, without RPCs, because every client runs this same method with
        // the same heroID.
        m_maxArmor = loadedHeroStats.maxArmor;
        m_blockReduction = loadedHeroStats.blockReduction;
        m_maxHP = loadedHeroStats.HP;
        m_hp = loadedHeroStats.HP;
        m_armor = loadedHeroStats.armor;
        m_attackValue = loadedHeroStats.attackValue;
        m_attackDelay = loadedHeroStats.attackDelay;
        m_CannotEquipItems = loadedHeroStats.untargetableByEquipments;
        m_bodyHP = loadedHeroStats.bodyHP;
        m_criticalChance = loadedHeroStats.criticalChance;
        m_criticalMultiplier = loadedHeroStats.criticalMultiplier;
        m_blockChance = loadedHeroStats.blockChance;
        gameObject.name = loadedHeroStats.heroName;
        m_HeroName = loadedHeroStats.heroName;
        m_heroID = heroID;
        m_attackType = loadedHeroStats.attackType;

        animator = loadedHero.GetComponentInChildren<Animator>();

        resistences = loadedHeroStats.resistences;

        heroApperance = loadedHero;

        // From here on, raising onEquipmentChange recomputes the stats from these base values.
        onEquipmentChange += RefreshStats;

    }

    /// <summary>
    /// Resets critical chance, block chance, attack value and attack delay to the loaded base
    /// values, then applies every equipment stat change once per stack. Each step goes through a
    /// networked setter, so every intermediate value is sent as a buffered RPC, and the next step
    /// reads the getter to build on it. Armor, HP and block reduction are left as they are.
    /// </summary>
    public void RefreshStats()
    {
        // Cleared first so that repeated refreshes do not keep adding the same resistances.
        resistenceModifiers.Clear();

        criticalChance = loadedHeroStats.criticalChance;

        blockChance = loadedHeroStats.blockChance;

        attackValue = loadedHeroStats.attackValue;

        attackDelay = loadedHeroStats.attackDelay;

        foreach (Equipment equipment in equipments)
        {
            for (int i = 0; i < equipment.stack; i++)
            {
                for (int j = 0; j < equipment.statsChanges.Length; j++)
                {
                    switch (equipment.statsChanges[j].stat)
                    {
                        case AdaptableStats.ATTACK:
                        {
                            // The additive modifier is applied first, then the multiplier, rounded
                            // down. Example: attack 10 with +2 and ×1.5 at stack 2 gives
                            // (10+2)×1.5 = 18, then (18+2)×1.5 = 30.
                            attackValue += equipment.statsChanges[j].valueModifier;
                            attackValue = Mathf.FloorToInt(attackValue * equipment.statsChanges[j].valueMultiplier);
                            break;
                        }
                        case AdaptableStats.ATTACK_SPEED:
                        {
                            // The attackDelay setter still raises any result at or below 0.1 to
                            // 0.1 at each step.
                            attackDelay += equipment.statsChanges[j].valueModifier;
                            attackDelay = attackDelay * equipment.statsChanges[j].valueMultiplier;
                            Debug.Log("Attack Delay " + attackDelay);
                            break;
                        }

                        case AdaptableStats.BLOCK_CHANCE:
                        {
                            // Added, then multiplied like attack; the setter clamps every
                            // intermediate result to 0–100.
                            blockChance = (blockChance + equipment.statsChanges[j].valueModifier) * equipment.statsChanges[j].valueMultiplier;
                            break;
                        }
                        case AdaptableStats.CRITICAL_CHANCE:
                        {
                            criticalChance = (criticalChance + equipment.statsChanges[j].valueModifier) * equipment.statsChanges[j].valueMultiplier;
                            break;
                        }
                        case AdaptableStats.RESISTENCE:

                            // One entry is added per stack, so GetTotalResistence multiplies the
                            // same factor in once per stack.
                            resistenceModifiers.Add(equipment.statsChanges[j].GetAsResistence());

                            break;
                    }
                }
            }
        }
    }



}

/// <summary>
/// Pairs an attack modifier with the factor that GetTotalResistence multiplies in for it.
/// </summary>
[Serializable]
public class Resistence
{
    public Modifier attackModifier;
    public float reduction;


    public string Log()
    {
        // Builds a JSON-style object with the enum name quoted and the reduction written as a bare
        // number.
        return "{" + string.Format("\"attackModifier\":\"{0}\",\"reduction\":{1}", attackModifier, reduction) + "}";
    }
}
