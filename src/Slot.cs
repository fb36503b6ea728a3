/*
 * Holds one hero position on the board, with its life, attack and equipment displays, and handles
 * drag swaps between positions. Front-row slots are 0-2 and back-row slots are 3-5, so SlotID ± 3
 * is the other slot of the same column. Press records the drag source and MouseOver the hovered
 * slot in TargetManager's static fields. Release then checks the swap rules and asks the hero
 * controller to swap. After a swap completes or a front hero dies, SwapManager is asked to swap
 * the column's back hero forward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Slot : MonoBehaviour
{
    //      0 1 2
    //      3 4 5
    public int SlotID;

    /// <summary>
    /// Team 2 hides its attack bar at start, and only team 1 shows it again after a swap.
    /// </summary>
    public int teamID;

    public Slot frontSlot;
    public Slot backSlot;

    public HeroController heroController;
    public HeroController heroToSwap;

    /// <summary>
    /// Reads through heroController, so after SwapDone it refers to the newly placed hero.
    /// </summary>
    public HeroModel heroModel
    {
        get { return heroController.heroModel; }
    }

    public GameObject mouseOverEffect;
    public GameObject swapFeedback;
    public GameObject cardFeedback;
    public GameObject negativeCardFeedback;

    public UnityEngine.UI.Image[] attackUI;
    public UnityEngine.UI.Image[] lifeUI;

    public System.Action onSlotHeroDead;


    public UnityEngine.UI.Image equipment;
    public UnityEngine.UI.Image equipmentVisual;
    public Animator equipmentAnimator;

    public void ActivateMouseOverEffect(bool toEnable)
    {
        mouseOverEffect.SetActive(toEnable);
    }

    private bool m_gameEnded;

    //Slot e consequentemente token pode ser utilizado como alvo
    public bool isMine;
    public int[] possibleSwipeID;

    public float explosionDelay;
    public GameObject explosionEffect;
    public UnityEngine.UI.Image spriteImage;

    ActionPointsHandler apHandler;
    void Start()
    {
        if (equipmentAnimator == null)
        {
            equipmentAnimator = equipment.GetComponent<Animator>();
        }

        if (teamID == 2)
        {
            EnableDisableAttackBar(false);
        }

        // The explosion reveal plays when the match-start callback fires.
        FindObjectOfType<MatchFSM>().onStartMatch += PlayExplosion;
        apHandler = ActionPointsHandler.instance;
    }

    public void UpdateLifeBar()
    {
        float length;
        if (!heroModel.isDead)
        {
            // For example, 30 of 120 hp gives 0.25. A dead hero gives 0 whatever its hp.
            length = (float)heroController.heroModel.hp / (float)heroController.heroModel.maxHp;
        }
        else
        {
            length = 0;
        }


        // At zero every life image is made invisible. Only lifeUI[0] has its fill changed.
        if (length == 0)
        {
            foreach (UnityEngine.UI.Image item in lifeUI)
            {
                item.canvasRenderer.SetAlpha(0);
            }
        }
        else
        {
            foreach (UnityEngine.UI.Image item in lifeUI)
            {
                item.canvasRenderer.SetAlpha(1);
            }
        }
        lifeUI[0].fillAmount = length;
    }

    public void UpdateAttackBar(float value)
    {
        attackUI[0].fillAmount = value;
    }

    public void DisableLifeBar()
    {
        lifeUI[0].fillAmount = 0;
        foreach (UnityEngine.UI.Image item in lifeUI)
        {
            item.canvasRenderer.SetAlpha(0);
        }
    }

    public void EnableDisableAttackBar(bool shouldEnable)
    {
        attackUI[0].transform.parent.gameObject.SetActive(shouldEnable);
    }

    public void ShowCardFeedback(bool isNegative, bool toEnable)
    {
        if (isNegative)
        {
            negativeCardFeedback.SetActive(toEnable);
        }
        else
        {
            cardFeedback.SetActive(toEnable);
        }
    }

    public void SwapDone()
    {

        if (heroToSwap == null)
        {
            return;
        }
        // From here on, heroModel is the incoming hero's model, so the flag cleared next and every
        // check below concern that hero.
        heroToSwap.heroModel.isSwapping = false;
        heroController = heroToSwap;
        heroModel.isWaitingSwap = false;
        heroToSwap = null;
        swapFeedback.SetActive(false);
        if (teamID == 1)
        {
            EnableDisableAttackBar(!heroModel.isDead);
        }
        
        UpdateLifeBar();

        if (heroModel.equipmentSprite != null)
        {
            ShowEquipment(heroModel.equipmentSprite,false);
        }
        else {
            HideEquipment();
        }



        if (heroModel.isDead)
        {
            negativeCardFeedback.SetActive(false);
            cardFeedback.SetActive(false);
        }



        // A living back-row hero whose front partner is dead is swapped to SlotID - 3. For
        // example, SlotID 4 with ally 1 dead asks for a swap to 1.
        if (SlotID > 2 && !heroModel.isDead)

        {


            if (heroModel.isHuman && heroModel.isMine)
            {
                if (TargetManager.GetAllies()[SlotID - 3].heroModel.isDead)
                {
                    SwapManager.instance.SwapHeroByID(heroModel, SlotID - 3);
                }
            }
            else {
                if (TargetManager.GetEnemies()[SlotID - 3].heroModel.isDead)
                {
                    SwapManager.instance.SwapHeroByID(heroModel, SlotID - 3);
                }
            }



        }

        // A dead front-row hero with a living back partner is swapped with SlotID + 3. For
        // example, 0 swaps with 3.
        if (SlotID <= 2 && heroModel.isDead)
        {

            if (heroModel.isHuman && heroModel.isMine)
            {

                if (!TargetManager.GetAllies()[SlotID + 3].heroModel.isDead)
                {
                    SwapManager.instance.SwapHeroByID(heroModel, SlotID + 3);
                }
            }
            else {
                if (!TargetManager.GetEnemies()[SlotID + 3].heroModel.isDead)
                {
                    SwapManager.instance.SwapHeroByID(heroModel, SlotID + 3);
                }
            }
        }
    }

    public void ToggleSwapFeedback(bool isEnabled)
    {
        swapFeedback.SetActive(isEnabled);
    }

    public void HeroDead()
    {
        // Only deaths in the front row start a swap with the back slot of the same column.
        if (SlotID <= 2)
        {
            if (heroController.heroModel.isMine)
            {
                StartCoroutine(EmptyFrontSwap(TargetManager.GetAllies()[SlotID + 3]));
            }
            else {
                StartCoroutine(EmptyFrontSwap(TargetManager.GetEnemies()[SlotID + 3]));
            }
        }

        if (onSlotHeroDead != null)
        {
            onSlotHeroDead();
        }


        mouseOverEffect.SetActive(false);
        swapFeedback.SetActive(false);
        cardFeedback.SetActive(false);
        negativeCardFeedback.SetActive(false);

    }

    public IEnumerator EmptyFrontSwap(Slot slot)
    {

        if (slot == null)
        {
            yield break;
        }

        if (heroModel.isDead)
        {
            // The swap runs only for the local player's heroes or for non-human heroes.
            if (slot.heroModel.isMine || !slot.heroModel.isHuman)
            {
                //swap
                SwapManager.instance.SwapHeroByID(slot.heroModel, SlotID);
            }

        }

        yield return null;
    }

    public void MouseOver()
    {
        if (!isMine)
        {
            return;
        }

        ActivateMouseOverEffect(true);
        TargetManager.mouseOverSlot = this;

    }

    public void OnMouseOut(GameObject draggedObject)
    {
        if (TargetManager.mouseOverSlot != null && this != TargetManager.mouseDownSlot)
        {
            TargetManager.mouseOverSlot.ToggleSwapFeedback(false);
        }

        ActivateMouseOverEffect(false);

        // The hovered slot is kept when the pointer has moved onto another Slot.
        if (UICamera.hoveredObject.GetComponent<Slot>() == null)
        {
            TargetManager.mouseOverSlot = null;
        }

    }

    public void Release()
    {
        if (isMine && TargetManager.mouseOverSlot != null && TargetManager.mouseDownSlot != null)
        {
            TargetManager.mouseDownSlot.ToggleSwapFeedback(false);
            if (TargetManager.mouseOverSlot != null)
                TargetManager.mouseOverSlot.ToggleSwapFeedback(false);

            // A front hero cannot be dragged onto a dead back slot, and a dead back hero cannot be
            // dragged forward.
            if (TargetManager.mouseOverSlot.SlotID > 2 && TargetManager.mouseOverSlot.heroController.heroModel.isDead && TargetManager.mouseDownSlot.SlotID <= 2)
            {
                return;

            }
            if (TargetManager.mouseDownSlot.SlotID > 2 && TargetManager.mouseDownSlot.heroController.heroModel.isDead && TargetManager.mouseOverSlot.SlotID <= 2)
            {
                return;

            }

            if (!TargetManager.mouseOverSlot.heroController.heroModel.isFrozen && !TargetManager.mouseDownSlot.heroController.heroModel.isFrozen)
            {
                if (TargetManager.mouseDownSlot != TargetManager.mouseOverSlot && SwapManager.instance.CheckSwap(TargetManager.mouseOverSlot.SlotID, TargetManager.mouseDownSlot.SlotID))
                {
                    
                    // A swap needs at least 2 action points. With 1 or fewer, the warning flashes
                    // instead.
                    if (apHandler.actionPoints > 1)
                    {
                        // The swap is issued through this slot's controller and is skipped during
                        // a duel.
                        if (heroController != null && !heroController.isDuel)
                        {
                            heroController.SwapHero(TargetManager.mouseDownSlot.heroModel, TargetManager.mouseOverSlot.heroModel, true);
                        }
                    }
                    else
                    {
                        apHandler.FlashNotEnoughtAP();
                    }
                }
            }
        }

        ClearSwap();
    }

    /// <summary>
    /// Hides the feedback on both drag ends and forgets them, so the next Press starts clean.
    /// </summary>
    private void ClearSwap()
    {
        if (TargetManager.mouseOverSlot != null)
            TargetManager.mouseOverSlot.ToggleSwapFeedback(false);
        if (TargetManager.mouseDownSlot != null)
            TargetManager.mouseDownSlot.ToggleSwapFeedback(false);

        TargetManager.mouseDownSlot = null;
        TargetManager.mouseOverSlot = null;
    }

    public void Press()
    {
        TargetManager.mouseDownSlot = this;
        ToggleSwapFeedback(true);

    }

    public void EndGame()
    {
        m_gameEnded = true;
        heroController.DisableHero();
    }

    /// <summary>
    /// SwapDone passes animate false to show equipment the hero already wears without replaying
    /// "Equip". The visual fades to full alpha over 0.5 s, ignoring time scale.
    /// </summary>
    public void ShowEquipment(Sprite sprite, bool animate = true)
    {
        equipment.gameObject.SetActive(true);

        if (animate)
        {
            equipmentAnimator.Play("Equip");
        }
        equipmentVisual.CrossFadeAlpha(1, 0.5f, true);
        equipmentVisual.sprite = sprite;

    }

    public void HideEquipment()
    {
        // Also clears the model's sprite, so later swaps of this hero show no equipment.
        heroModel.equipmentSprite = null;
        equipment.gameObject.SetActive(false);
    }

    public void PlayExplosion()
    {
        StartCoroutine(ExplosionRoutine());
    }

    IEnumerator ExplosionRoutine()
    {


        // After explosionDelay the effect appears. 0.15 s later the placeholder image is replaced
        // by the hero's own appearance.
        yield return new WaitForSeconds(explosionDelay);
        explosionEffect.SetActive(true);

        yield return new WaitForSeconds(0.15f);
        spriteImage.gameObject.SetActive(false);
        heroModel.heroApperance.SetActive(true);
    }
}
