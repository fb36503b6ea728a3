/*
 * Drives a hero's visuals from its HeroModel: Start subscribes to the model's events so that
 * damage, hp changes, armor loss, swaps and death turn into animations, tweens, sounds and slot UI
 * updates. The appearance's local position under its slot doubles as state: attacks move it away
 * from zero, and the death animation waits for it to return. Attack timing runs as a coroutine
 * that stops early if the hero dies or changes slot midway.
 */
using System.Collections;
using com.zaltelio.standards;
using UnityEngine;

public class HeroView : MonoBehaviour
{
    public Transform heroShadowTransform;

    public HeroModel heroModel;

    BattleTextHandler battleTextHandler;

    public Animator animator;

    public GameObject deathEffect;

    public AudioClip[] swapSFX;

    public AudioClip deathSFX;

    private Vector3 m_scale;
    public GameObject damagedEffect;

    private bool deathAnimationPlaying;

    void Start () {
        heroModel.onHeroDamaged += UpdateLifebar;
        heroModel.OnHpChange += ShowHPChange;
        heroModel.OnArmorReduction += ShowArmorReduction;
        heroModel.onDeath += DisableLifeBar;
        heroModel.onDeath += OnDeath;

        heroModel.onSwap += MoveToSlot;
        heroModel.onHeroDamaged += OnHeroDamaged;

        battleTextHandler = FindObjectOfType<BattleTextHandler>();

        // The shadow is enabled only when the local setting allows it and the hero is still alive.
        if (LocalSaveData.LocalData.CanShowShadows && !heroModel.isDead)
        {
            heroShadowTransform.gameObject.SetActive(true);
        }
	}

    /// <summary>
    /// Runs on every client after RpcSetSlotID: the hero is reparented to its new slot and tweened
    /// to the slot's origin over swapDelay, and the slot is told the swap is done only when the
    /// tween ends.
    /// </summary>
    void MoveToSlot()
    {
        heroModel.transform.SetParent(heroModel.slot.transform);

        TweenPosition move = TweenPosition.Begin(gameObject, heroModel.swapDelay, Vector3.zero);
        move.SetOnFinished(OnSwapFinished);

        if (heroModel.animator != null && !heroModel.isDead)
        {
            heroModel.animator.Play("Jump");
        }

        // Random.Range with integers excludes the upper bound, so any clip in swapSFX can be
        // picked.
        SoundManager.Instance.PlaySound(swapSFX[UnityEngine.Random.Range(0,swapSFX.Length)]);
    }

    void OnSwapFinished()
    {
        heroModel.slot.SwapDone();
    }

    void OnHeroDamaged()
    {
        StartCoroutine(DamagedFeedback());
    }

    IEnumerator DamagedFeedback()
    {
        // The original scale is captured only on the first hit, so overlapping hits always restore
        // the full size and not a half-squashed one.
        if ( m_scale == Vector3.zero)
        {
            m_scale = transform.localScale;
        }
        damagedEffect.SetActive(true);
        // Squashes height and depth to 80% for 0.1 seconds, then tweens back.
        TweenScale.Begin(gameObject, 0.1f, new Vector3(transform.localScale.x, transform.localScale.y * 0.8f, transform.localScale.z * 0.8f));

        yield return new WaitForSeconds(0.1f);

        TweenScale.Begin(gameObject, 0.1f, m_scale);
        damagedEffect.SetActive(false);
    }

    /// <summary>
    /// Parents the appearance under this view and moves the shadow and damage effect onto it so
    /// they follow it. It then copies the appearance's sprite to the slot and hides the appearance
    /// object.
    /// </summary>
    public void SetHeroAppearence(GameObject heroAppearance)
    {
        GameObject loadedHero = heroAppearance;

        loadedHero.transform.parent = gameObject.transform;  
        loadedHero.transform.localPosition = Vector3.zero;
        loadedHero.transform.localRotation = Quaternion.Euler(Vector3.zero);
        heroShadowTransform.parent = loadedHero.transform;
        heroShadowTransform.localPosition = new Vector3(-0.08f, 0.27f, 0.155f);
        damagedEffect.transform.parent = loadedHero.transform;

        heroModel.slot.spriteImage.sprite = heroAppearance.GetComponentInChildren<HeroSpriteAppearence>().sprite;
        heroModel.slot.spriteImage.preserveAspect = true;
        heroAppearance.SetActive(false);
    }

    public void SetHeroToSlot(int newSlot, bool resetPosition)
    {
        transform.parent = heroModel.slot.transform;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        if(resetPosition)
            transform.localPosition = Vector3.zero;
        // Attack bars stay visible only for heroes this client controls.
        if (!heroModel.isMine)
        {
            heroModel.slot.EnableDisableAttackBar(false);
        }
    }

    public void ShowHPChange(int change, EffectType effectType)
    {
        // A plain block shows its own text and skips the lifebar update; CRITICAL_N_BLOCK falls
        // through and shows damage.
        if (effectType == EffectType.BLOCK)
        {
            battleTextHandler.ShowBlock(heroModel.heroApperance);
            return;
        }

        // The effect type's enum value indexes textColors, which needs an entry for every
        // EffectType value that can arrive here.
        battleTextHandler.ShowDamage(heroModel.heroApperance, change, battleTextHandler.textColors[(int)effectType]);
        UpdateLifebar();
    }

    public void ShowArmorReduction()
    {
        battleTextHandler.ShowArmorReduction(gameObject, heroModel.armor, battleTextHandler.textColors[(int)EffectType.ARMOR_BREAK]);
    }

    void DisableLifeBar()
    {
        heroModel.slot.DisableLifeBar();
    }

    void UpdateLifebar()
    {
        heroModel.slot.UpdateLifeBar();
    }

    public void ShowEquipment(Sprite sprite)
    {
        heroModel.equipmentSprite = sprite;
        heroModel.slot.ShowEquipment(heroModel.equipmentSprite, true);
    }

    public void HideEquipment()
    {
        heroModel.equipmentSprite = null;
        heroModel.slot.HideEquipment();
    }

    /// <summary>
    /// Melee heroes in slots 0–2 jump forward; then the hero attacks, idles, waits attackDelay and
    /// jumps back. The slot at the start is remembered, and if the hero dies or moves to another
    /// slot between steps, the appearance is tweened home and isAttacking is cleared early. Example
    /// with attackDelay 1 for a melee hero: 0.4 + 0.1 + 0.3 + 1 + 0.3 = 2.1 seconds, measured in
    /// real time, so Time.timeScale does not stretch it.
    /// </summary>
    public IEnumerator AttackAnimationRoutine(int attackAmount, float attackDelay)
    {
        Animator heroAnimator = heroModel.animator;
        int attackSlotID = heroModel.SlotID;

        if (heroAnimator == null)
            yield break;

        GameObject appearance = heroModel.heroApperance;

        if (heroModel.isDead)
        {
            TweenPosition.Begin(appearance, 0.1f, Vector3.zero, false);
            heroModel.isAttacking = false;
            yield break;
        }

        //melee only
        if (heroModel.SlotID < 3 && heroModel.attackType != HeroAttackType.RANGED)
        {
            heroModel.animator.Play("Jump");

            // Moves the appearance forward to z = 1.35 in its parent's space, keeping x and y.
            TweenPosition.Begin(appearance, 0.15f, new Vector3(appearance.transform.localPosition.x, appearance.transform.localPosition.y, 1.35f), false);

            yield return new WaitForSecondsRealtime(0.4f);
        }

        if(heroModel.isDead || heroModel.SlotID != attackSlotID)
        {
            TweenPosition.Begin(appearance, 0.1f, Vector3.zero, false);
            heroModel.isAttacking = false;
            yield break;
        }

        heroAnimator.Play("Attack");

        yield return new WaitForSecondsRealtime(0.1f);

        if (heroModel.isDead || heroModel.SlotID != attackSlotID)
        {
            TweenPosition.Begin(appearance, 0.1f, Vector3.zero, false);
            heroModel.isAttacking = false;
            yield break;
        }

        yield return new WaitForSecondsRealtime(0.3f);

        heroAnimator.Play("Idle");

        yield return new WaitForSecondsRealtime(attackDelay);
        // Checks the captured slot, so the return jump plays for any hero that started in slots
        // 0–2.
        if (attackSlotID < 3)
        {
            TweenPosition.Begin(appearance, 0.2f, Vector3.zero, false);
            heroModel.animator.Play("Jump");
        }


        if(!heroModel.isDead)
            heroAnimator.Play("Idle");

        yield return new WaitForSecondsRealtime(0.3f);
        // Goes through the networked setter, so CanSwap becomes true again on every client.
        heroModel.isAttacking = false;



    }

    /// <summary>
    /// Sets the animator's dead flag, starts the death sequence, shows the death effect, hides the
    /// shadow and plays the death sound.
    /// </summary>
    public void OnDeath()
    {
        heroModel.animator.SetBool("IS_DEAD", true);

        StartCoroutine(DeathAnimation());
        deathEffect.SetActive(true);
        if (heroShadowTransform.gameObject.activeInHierarchy)
        {
            heroShadowTransform.gameObject.SetActive(false);
        }

        SoundManager.Instance.PlaySound(deathSFX);
    }

    IEnumerator DeathAnimation()
    {
        heroModel.deathAnimationPlaying = true;

        // Polls every 0.1 seconds until the appearance is back at its slot origin, so a death
        // during an attack waits for the return tween.
        while(heroModel.heroApperance.transform.localPosition != Vector3.zero)
        {
            yield return new WaitForSecondsRealtime(.1f);
        }

        heroModel.animator.Play("Death");

        yield return new WaitForSecondsRealtime(1f);

        heroModel.slot.EnableDisableAttackBar(false);
        heroModel.slot.HideEquipment();


        // Sinks the appearance 3 units over 2 seconds, but it is hidden after 0.5 seconds, before
        // the tween ends.
        TweenPosition.Begin(heroModel.heroApperance, 2f, Vector3.down * 3);

        yield return new WaitForSecondsRealtime(0.5f);
        heroModel.heroApperance.SetActive(false);

        // The slot is told of the death only after the whole sequence, about 1.5 seconds after the
        // appearance reached its origin.
        heroModel.slot.HeroDead();
        heroModel.deathAnimationPlaying = false;
    }




}
