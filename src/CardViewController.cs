/*
 * Drag-and-drop view for one card in hand, built on NGUI's UIDragDropItem. Start adds the visual
 * as a child, hooks the model's AP-cost event to both the usable check and the cost label, and for
 * human cards plays FadeCard when the ActionHandler chain ends. Drag start fills and highlights
 * the possible targets. A release or an ended touch routes the hit object to OnCardUsed, which
 * either returns the card to hand or calls DoAction. DoAction reports the play, runs the action
 * chain and sends effects; FadeCard then pays the AP cost and removes the card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyMobile;

public class CardViewController : UIDragDropItem
{
    public CardModel model;

    /// <summary>
    /// Card backup values for dragging purposes
    /// </summary>
    private Transform myParent;
    private UIWidget myWidget;

    #region New Card Code
    private UISprite cardVisualSprite;

    private bool isClicked;
    public bool IsClicked
    {
        get
        {
            return isClicked;
        }
        set
        {
            isClicked = value;
        }
    }
    #endregion


    private ActionPointsHandler apHandler;
    GameObject goVisual;
    bool canUse, lookingForTarget;
    bool lastTargetHover;
    ActionHandler actionHandler;

    /// <summary>
    /// Set in Start when an ActionEquipment component is present; SetPossibleTargets then skips
    /// heroes that cannot be equipped.
    /// </summary>
    bool isEquipmentCard;

    [HideInInspector]
    public bool isUserHuman = true;

    protected override void Start()
    {
        if (GetComponent<ActionEquipment>() != null)
        {
            isEquipmentCard = true;
        }

        model = GetComponent<CardModel>();

        model.OnApCostChanged += OnAPChanged;

        // The visual copy's collider is disabled here; the card's own collider is the one FadeCard
        // later disables.
        goVisual = NGUITools.AddChild(gameObject, model.CardVisual.gameObject);
        goVisual.GetComponent<CardVisual>().SetVisuals(model);
        goVisual.GetComponent<BoxCollider>().enabled = false;

        cardVisualSprite = goVisual.GetComponent<UISprite>();

        model.OnApCostChanged += APCostChanged;

        actionHandler = GetComponent<ActionHandler>();

        apHandler = ActionPointsHandler.instance;

        // Captured here because DoAction can clear transform.parent, and ReturnToHand tweens back
        // to this parent's position. The parent must carry a UIWidget, whose size the card copies.
        myParent = transform.parent;
        UIWidget wigParent = myParent.GetComponent<UIWidget>();
        myWidget = GetComponent<UIWidget>();
        myWidget.SetDimensions(wigParent.width, wigParent.height);

        if (model.isHuman)
        {
            GetComponent<ActionHandler>().OnActionOver += FadeCard;

            // Grays the card immediately if the current AP value is below its cost.
            CheckAPCost(apHandler.currentAPValue);
        }

        foreach (var item in model.visualEffects)
        {
            BattleEffectsHandler.PreloadEffect(item.name);
        }

        base.Start();
    }


    private void ReturnToHand()
    {
        HighlightSlots(false);
        lookingForTarget = false;
        TweenPosition.Begin(gameObject, .2f, myParent.position);
    }

    protected override void Update()
    {
        // Only while isClicked is set does the end of the first touch raycast from the main camera
        // and treat the hit object as the drop target.
        if (isClicked && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                OnInputUp(Input.GetTouch(0).position);
            }
        }
        base.Update();
    }

    void OnInputUp(Vector3 pos)
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(pos);
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider != null)
            {
                OnCardUsed(hit.transform.gameObject);
            }
        }
    }

    private void OnAPChanged()
    {
        CheckAPCost();
    }

    /// <summary>
    /// A negative argument means no value was given, so the current actionPoints are floored and
    /// used instead. For example, 3.7 points becomes 3, and a card costing 4 turns gray. OnCardUsed
    /// compares against the unfloored points.
    /// </summary>
    public void CheckAPCost(int apValue = -1)
    {
        if (apValue <= -1)
        {
            if (model == null)
            {
                return;
            }

            apValue = Mathf.FloorToInt(apHandler.actionPoints);
        }

        // A card drawn this frame has no visual before its Start, which checks the cost itself.
        if (model == null || cardVisualSprite == null)
        {
            return;
        }
        if (model.apCost > apValue)
        {
            cardVisualSprite.color = Color.gray;
            canUse = false;
        }
        else
        {
            cardVisualSprite.color = Color.white;
            canUse = true;
        }
    }

    public void APCostChanged()
    {
        UILabel apText = goVisual.GetComponent<CardVisual>().manaLabel;
        // At the default cost the text goes back to white; above it is red, below it blue.
        if(model.apCost == model.defaultApCost)
        {
            apText.text = model.apCost.ToString();
            apText.color = Color.white;
        }

        else if (model.apCost > model.defaultApCost)
        {
            apText.text = model.apCost.ToString();
            apText.color = Color.red;
        }

        else if (model.apCost < model.defaultApCost)
        {
            apText.text = model.apCost.ToString();
            apText.color = Color.blue;
        }
    }

    private void FixedUpdate()
    {
        if (lookingForTarget)
        {
            if (lastTargetHover != UICamera.hoveredObject)
            {
                if (UICamera.hoveredObject.CompareTag("HeroSlot"))
                {
                    lastTargetHover = UICamera.hoveredObject;
                }
            }
        }
    }

    private void OnInstantCardUsed()
    {
        lookingForTarget = false;
        DoAction(null);
    }

    /// <summary>
    /// The first matching branch wins, so a SELF card dropped on a HeroSlot-tagged object runs
    /// untargeted before any Slot check. For a Slot, a target outside possibleTargets sends the
    /// card back unless teamTarget is ALL. After that, only TARGETABLE cards receive the slot.
    /// </summary>
    public void OnCardUsed(GameObject surface)
    {
        // If current AP value is not enough to use the card
        if (model.apCost > ActionPointsHandler.instance.actionPoints)
        {
            // Back to Card position
            ReturnToHand();
        }
        // else if target hero slot otherwise
        else if (surface.CompareTag("HeroSlot") && model.cardType == CardType.SELF)
        {
            DoAction(null);
        }
        // else if slot is found in the object otherwise
        else if (surface.GetComponent<Slot>() != null)
        {
            Slot slot = surface.GetComponent<Slot>();
            if (model.teamTarget != TeamType.ALL && !model.possibleTargets.Contains(slot))
            {
                ReturnToHand();
                return;
            }
            else
            {
                if (model.cardType == CardType.TARGETABLE)
                {
                    DoAction(slot);
                }
                else
                {
                    // instant use
                    DoAction(null);
                }
            }
        }
        else
        {
            // Every else is card back to position
            ReturnToHand();
        }
    }


    void FadeCard()
    {
        StartCoroutine(FadeCardAndDestroy());
    }

    /// <summary>
    /// AP is deducted here, when the action chain ends, not when the card is dropped; a cost of 3
    /// calls AddAP(-3). The card grows to 1.6 times its scale and fades out over 0.4 seconds.
    /// </summary>
    IEnumerator FadeCardAndDestroy()
    {
        HighlightSlots(false);

        ActionPointsHandler.instance.AddAP(-model.apCost);

        float destroyDuration = .4F;
        float destroyScale = 1.6F;

        TweenScale.Begin(gameObject, destroyDuration, new Vector3(transform.localScale.x * destroyScale, transform.localScale.y * destroyScale, transform.localScale.z * destroyScale));
        TweenAlpha.Begin(gameObject, destroyDuration, 0, 0);
        // Persistent cards stay in the scene with their collider disabled. Others are destroyed
        // once the 0.4-second tween ends.
        if (model.PersistentEffect)
        {
            transform.parent = transform.parent;
            GetComponent<Collider>().enabled = false;
        }

        else
        {
            yield return new WaitForSeconds(destroyDuration);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Targets are recomputed on every drag start, before highlighting and before OnClicked is
    /// raised.
    /// </summary>
    protected override void OnDragDropStart()
    {
        SetPossibleTargets();
        HighlightSlots(true);
        model.OnClicked(model, this);
        base.OnDragDropStart();
    }

    /// <summary>
    /// Dead heroes are skipped, so turning highlights off also leaves them untouched.
    /// </summary>
    void HighlightSlots(bool toEnable)
    {
        for (int i = 0; i < model.possibleTargets.Count; i += 1)
        {
            if (model.possibleTargets[i].heroModel.isDead == false)
            {
                model.possibleTargets[i].ShowCardFeedback(model.negativeHighlight, toEnable);
            }
        }
    }

    /// <summary>
    /// Uses the same side logic as BaseAction.GetTargets. ALLY is the only ally choice, a non-human
    /// card flips it, and the negated value goes to TargetManager. The list is cleared first so
    /// repeated drags do not accumulate slots.
    /// </summary>
    public void SetPossibleTargets()
    {
        bool isAlly = false;
        model.possibleTargets.Clear();
        if (model.teamTarget == TeamType.ALLY)
        {
            isAlly = true;
        }
        else
        {
            isAlly = false;
        }
        if (model.isHuman == false)
        {
            isAlly = !isAlly;
        }

        List<Slot> targetSlotList = TargetManager.GetTargets(model.targetType, !isAlly, 0, false, isUserHuman);

        foreach (Slot slot in targetSlotList)
        {
            if (slot.heroModel.isDead)
            {
                continue;
            }

            if (isEquipmentCard && slot.heroModel.cannotBeEquiped)
            {
                continue;
            }

            model.possibleTargets.Add(slot);
        }
    }

    /// <summary>
    /// surface is null when the card is released over nothing, and then OnCardUsed is not called.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        if (surface != null) // Works for both click and drag.
        {
            OnCardUsed(surface);
        }
    }

    /// <summary>
    /// The card is detached from its parent only when OnCardUsed has a listener. isHuman is copied
    /// to the handler before StartAction because BaseAction.GetTargets reads it to decide which
    /// side counts as allies.
    /// </summary>
    public void DoAction(Slot slot)
    {
        if (model.OnCardUsed != null)
        {
            transform.parent = null;
            model.OnCardUsed(model.CardID, model.SlotIndex);
        }

        actionHandler.isHuman = model.isHuman;
        actionHandler.StartAction(PhotonNetwork.isMasterClient, slot);

        ShowCardVisualEffect(slot);
    }

    /// <summary>
    /// Without a slot, the effect goes to slot 0 on team 1 for ALLY cards and team 2 otherwise; an
    /// untargeted ENEMY card sends to team 2, slot 0. All effects are sent at once, with no delay
    /// between them.
    /// </summary>
    void ShowCardVisualEffect(Slot slot)
    {
        int teamID = 1;
        int slotID = 0;

        if (slot == null)
        {
            slotID = 0;

            if (model.teamTarget == TeamType.ALLY)
            {
                teamID = 1;
            }
            else
            {
                teamID = 2;
            }
        }

        else
        {
            teamID = slot.teamID;
            slotID = slot.SlotID;
        }

        foreach (GameObject effect in model.visualEffects)
        {
            BattleEffectsHandler.SendEffect(effect.name, teamID, slotID);
        }
    }
}
