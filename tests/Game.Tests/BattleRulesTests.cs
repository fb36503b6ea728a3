// Battle rules: heroes, cards and action points, conditions and equipment, each played
// in a match against the computer on the Gameplay scene, with the catalogue's cards and items.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class BattleRulesTests
{
    public BattleRulesTests()
    {
        // xUnit creates a new instance per test, so every test starts from a reset engine.
        EngineHost.Reset();
    }

    static Slot[] Mine => TargetManager.GetAllies();
    static Slot[] Theirs => TargetManager.GetEnemies();
    static HeroModel Hero(Slot slot) => slot.heroModel;
    static ActionPointsHandler AP => ActionPointsHandler.instance;
    /// <summary>
    /// Tests compare the AP label's text with the expected whole number of points.
    /// </summary>
    static string APShown => Kit.Get<UILabel>(AP, "apLabel").text;
    static DeckManager Deck => Kit.Find<DeckManager>();
    /// <summary>
    /// Returns the cached HeroStats for a hero ID. Edits made before Fight reach the heroes built
    /// for the match.
    /// </summary>
    static HeroStats Stats(int heroID) => CachedResources.GetCachedHeroes()[heroID];

    /// <summary>
    /// A match against an idle computer, just after the fight starts. Block and critical chances are
    /// 0 so every hit is exact. A hero whose prefab has no attack delay never attacks on its own:
    /// every hero is set so, except the player's (1-6, front row 1-3) when they should attack.
    /// </summary>
    static void Battle(bool myHeroesAttack = false, Action prefabs = null)
    {
        GameplayScene.ToMainScreen();
        // prefabs runs after the main screen loads and before the loop, so the loop's zero block,
        // critical and attack delay override any such values it sets.
        prefabs?.Invoke();
        foreach (HeroStats stats in CachedResources.GetCachedHeroes().Values)
        {
            stats.blockChance = stats.criticalChance = 0;
            // IDs above 6 are the computer's heroes (hero 7 faces hero 1), so they never attack;
            // when myHeroesAttack is false, no hero attacks at all.
            if (!myHeroesAttack || stats.heroID > 6)
                stats.attackDelay = 0;
        }
        GameplayScene.Fight();
        // Stopping the controller's coroutines leaves the computer idle: it plays no cards and
        // moves no heroes, so only the test acts.
        Kit.Find<IAController>().StopAllCoroutines();
        // One second lets the match settle before a test starts acting.
        EngineHost.RunSeconds(1);
    }

    static bool Floats(string text, EffectType colour)
    {
        BattleTextHandler texts = Kit.Find<BattleTextHandler>();
        // Searches only the active texts in the pool and matches both the text and the handler's
        // colour for that effect type. A text that has gone back to the pool no longer counts.
        return Kit.Get<List<GameObject>>(texts, "damagePoolList").Where(g => g.activeSelf).Select(g => g.GetComponent<DamageTextFeedback>().TextUI)
            .Any(t => t.text == text && t.color == texts.textColors[(int)colour]);
    }

    static void Swing(Slot slot)
    {
        // Starts an attack at once, whatever the timer says, and gives it 1.2 s of engine time to
        // land before the caller checks.
        slot.heroController.AttackNow();
        EngineHost.RunSeconds(1.2f);
    }

    /// <summary>
    /// Returns one entry per hand slot, null where the slot is empty, because
    /// GetComponentInChildren finds no card there.
    /// </summary>
    static CardViewController[] Hand() => Kit.Get<GameObject[]>(Deck, "cardsSlots").Select(s => s.GetComponentInChildren<CardViewController>()).ToArray();

    /// <summary>
    /// The card with that ID in the first hand slot, as the deck's own ADD_CARD_TO_DECK and
    /// DRAW_CHOOSE put it there, after discarding what the slot held.
    /// </summary>
    static CardViewController Deal(int cardID)
    {
        // Slot 0 is emptied and a step is run first so the drawn card can take that slot. The card
        // is then added to the deck and drawn by ID, and a second step lets it settle before it is
        // read back.
        if (Hand()[0] != null)
            Deck.DiscardCard(true, Hand()[0].model.CardID);
        EngineHost.Step();
        Deck.AddCardToDeck(cardID);
        Deck.DrawNextCard(cardID, false, null, true);
        EngineHost.Step();
        return Hand()[0];
    }

    static void Drag(CardViewController card) => card.gameObject.SendMessage("OnDragStart");

    static void Drop(CardViewController card, Slot slot)
    {
        // Pointing UICamera.hoveredObject at the slot makes the drag end treat that slot as the
        // drop target.
        UICamera.hoveredObject = slot.gameObject;
        card.gameObject.SendMessage("OnDragEnd");
        EngineHost.Step();
    }

    /// <summary>
    /// After the drop, Play waits the given seconds so the card's effect has time to show.
    /// </summary>
    static void Play(CardViewController card, Slot slot, float seconds = 0.5f)
    {
        Drag(card);
        Drop(card, slot);
        EngineHost.RunSeconds(seconds);
    }

    [Fact]
    public void HeroesAttackOnTheirTimerAsTheirOrdersSayMeleeFromTheFrontRangedAlsoFromTheBack()
    {
        // Hero 5 (back, middle) shoots: a RANGED hero whose order aims at the enemy's back row.
        Battle(true, () =>
        {
            Stats(5).attackType = HeroAttackType.RANGED;
            Stats(5).HeroAttack.attackOrder[0].targetType = TargetType.BACK;
            // With zero armour on every hero, each hit goes straight to HP, so HP can be counted
            // in hits.
            foreach (HeroStats stats in CachedResources.GetCachedHeroes().Values)
                stats.armor = 0;
        });
        List<float> swings = new List<float>();
        Hero(Mine[0]).onAttackStart += () => swings.Add(Time.time);
        int shots = 0, backMelee = 0, onlyRanged = 0;
        Hero(Mine[4]).onAttackStart += () => shots++;
        Hero(Mine[5]).onAttackStart += () => backMelee++;
        Hero(Mine[3]).onAttackStart += () => onlyRanged++;
        EngineHost.RunSeconds(10);
        // Hero 1 (melee, 14 a hit, every 2 s at most) hits the enemy in front of it, and so does
        // hero 4 behind it (ranged only, 18 a hit).
        Assert.InRange(swings.Count, 2, 4);
        Assert.True(swings.Zip(swings.Skip(1), (a, b) => b - a).All(gap => gap >= 2));
        Assert.InRange(onlyRanged, 2, 5);
        Assert.InRange(Hero(Theirs[0]).hp, 160 - 14 * swings.Count - 18 * onlyRanged, 160 - 14 * (swings.Count - 1) - 18 * (onlyRanged - 1));
        Assert.True(shots > 0);
        // Theirs[4] (140 HP) must have lost a whole number of 16-point hits from hero 5's shots.
        Assert.Equal(0, (140 - Hero(Theirs[4]).hp) % 16);
        Assert.True(Hero(Theirs[4]).hp < 140);
        // Hero 6, a melee hero in the back row, never swings, so the enemy's back-right hero keeps
        // its 180 HP.
        Assert.Equal(0, backMelee);
        Assert.Equal(180, Hero(Theirs[5]).hp);
    }

    [Fact]
    public void DamageGoesThroughArmourBlockCriticalAndResistanceWithFloatingNumbersAndHealingIsCapped()
    {
        Battle();
        HeroModel target = Hero(Theirs[0]);
        // Hero 1 hits for 14; hero 7 in front of it has 160 HP and 20 armour, and armour goes first.
        Swing(Mine[0]);
        // While armour remains, a hit takes one point of armour and no HP: 20 becomes 19, shown as
        // (19) in the armour-break colour.
        Assert.Equal(19, target.armor);
        Assert.Equal(160, target.hp);
        Assert.True(Floats("(19)", EffectType.ARMOR_BREAK));
        target.armor = 0;
        // A critical hit from a 14 attack must do 21, so 160 becomes 139.
        Hero(Mine[0]).criticalChance = 100;
        Swing(Mine[0]);
        Assert.Equal(160 - 21, target.hp);
        Assert.True(Floats("21", EffectType.CRITICAL));
        Hero(Mine[0]).criticalChance = 0;
        // A NORMAL resistance of 0.5 halves 14 to 7, so 139 becomes 132.
        target.resistences = new[] { new Resistence { attackModifier = Modifier.NORMAL, reduction = 0.5f } };
        Swing(Mine[0]);
        Assert.Equal(139 - 7, target.hp);
        Assert.True(Floats("7", EffectType.NORMAL));
        // A blocked hit changes no HP and floats (Block).
        target.blockChance = 100;
        Swing(Mine[0]);
        Assert.Equal(132, target.hp);
        Assert.True(Floats("(Block)", EffectType.BLOCK));
        // A blocked hit leaves the armour whole.
        target.armor = 5;
        Swing(Mine[0]);
        Assert.Equal(5, target.armor);
        Assert.Equal(132, target.hp);
        // Healing 50 on 132 HP stops at the 160 maximum. The floating number still shows the full
        // 50, and the life bar is full.
        Theirs[0].heroController.HealHp(50);
        EngineHost.Step();
        Assert.Equal(160, target.hp);
        Assert.True(Floats("50", EffectType.HEAL));
        Assert.Equal(1f, Theirs[0].lifeUI[0].fillAmount);
    }

    [Fact]
    public void AHeroIsKnockedOutThenDiesAndTheHeroBehindTakesTheEmptiedFrontSlot()
    {
        Battle();
        HeroModel front = Hero(Theirs[0]), behind = Hero(Theirs[3]);
        int knockouts = 0;
        front.onKnockout += () => knockouts++;
        // 160 damage, the hero's whole HP, only knocks it out.
        Theirs[0].heroController.DamageHp(160, false, false);
        EngineHost.Step();
        Assert.True(front.isKnockedOut);
        Assert.False(front.isDead);
        // After the knockout the hero survives 159 more damage and dies on the next 1, so 160 more
        // in all kills it. The knockout event fires only once.
        Theirs[0].heroController.DamageHp(159, false, false);
        EngineHost.Step();
        Assert.False(front.isDead);
        Theirs[0].heroController.DamageHp(1, false, false);
        EngineHost.Step();
        Assert.True(front.isDead);
        Assert.Equal(1, knockouts);
        Assert.Equal(0f, Theirs[0].lifeUI[0].fillAmount);
        // The hero behind (slot 3) must move up into slot 0, and the dead one goes to slot 3 with
        // its appearance hidden.
        Assert.True(EngineHost.RunUntil(() => Hero(Theirs[0]) == behind && Hero(Theirs[3]) == front, 10));
        Assert.False(front.heroApperance.activeSelf);
        Assert.False(behind.isDead);
    }

    [Fact]
    public void HeroStatsComeFromTheBackendIntoThePrefabTheBattleInstantiates()
    {
        // HP and attack are set to 1 and then refreshed. After 0.5 s the stats must hold the
        // backend values again (160 HP, 14 attack), so the refresh overwrites local edits and the
        // match prefab gets those values.
        Battle(false, () =>
        {
            Stats(1).HP = 1;
            Stats(1).attackValue = 1;
            Stats(1).Refresh();
            EngineHost.RunSeconds(0.5f);
        });
        Assert.Equal(160, Stats(1).HP);
        Assert.Equal(160, Hero(Mine[0]).maxHp);
        Assert.Equal(160, Hero(Mine[0]).hp);
        Assert.Equal(14, Hero(Mine[0]).attackValue);
        Assert.Equal(20, Hero(Mine[0]).armor);
        Assert.Equal(HeroAttackType.RANGED, Hero(Mine[1]).attackType);
    }

    [Fact]
    public void TheDeckIsBuiltFromTheSelectedDeckAndTheOpeningHandDealt()
    {
        Battle();
        int[] deck = LocalGameData.DeckData.DeckCards(LocalGameData.DeckData.SelectedDeck).Select(c => c.CardID).ToArray();
        // The deck list must hold all ten cards of the selected deck, the opening hand must come
        // from them, and the next card's sprite must be named card plus its ID.
        Assert.Equal(10, Kit.Get<List<GameObject>>(Deck, "deckCards").Count);
        Assert.All(Hand(), card => Assert.Contains(card.model.CardID, deck));
        UISprite next = Kit.Get<UISprite>(Deck, "nextCardSprite");
        Assert.True(next.enabled);
        Assert.Contains(next.spriteName, deck.Select(id => "card" + id));
    }

    [Fact]
    public void ADraggedCardShowsItselfPlaysOntoAnAllowedSlotWithEnoughAPAndATapDrawsForOneAP()
    {
        Battle();
        // No AP gain and -10 leave 0 AP. Since the later +3 shows as 3, the points cannot go below
        // zero here.
        AP.apGainFrequencyModifier = 0;
        AP.AddAP(-10);
        CardViewController card = Deal(1);
        GameObject box = Kit.Get<GameObject>(Deck, "descriptionBox");
        box.SetActive(false);
        // Card 1 aims at the enemy front; dragging it names it and lights that slot.
        Drag(card);
        Assert.True(box.activeSelf);
        Assert.Equal(Localization.Get("card1_name"), Kit.Get<UILabel>(Deck, "cardTitle").text);
        Assert.True(Theirs[0].negativeCardFeedback.activeSelf);
        // A touch ending, seen on the next step, must hide the description box again.
        EngineHost.Touches.Add(new Touch { phase = TouchPhase.Ended });
        EngineHost.Step();
        EngineHost.Touches.Clear();
        Assert.False(box.activeSelf);
        // Without AP, and on a slot it cannot target, it goes back to the hand.
        Drop(card, Theirs[0]);
        // With 3 AP, dropping on the own front (Mine[0]) and on the enemy back row (Theirs[3])
        // both fail. The card stays in slot 0, with no damage done and no AP spent.
        AP.AddAP(3);
        Play(card, Mine[0]);
        Play(card, Theirs[3]);
        Assert.Same(card, Hand()[0]);
        Assert.Equal(160, Hero(Theirs[0]).hp);
        Assert.Equal("3", APShown);
        // On the enemy front the card is played: card 1 does 10 (160 to 150) and costs 1 AP (3 to
        // 2). Its object is destroyed, which Unity's == reports as null.
        Play(card, Theirs[0]);
        Assert.True(card == null);
        Assert.Equal(150, Hero(Theirs[0]).hp);
        Assert.Equal("2", APShown);
        Assert.False(Theirs[0].negativeCardFeedback.activeSelf);
        // Tapping the emptied slot draws the next card for 1 AP; with no AP it does nothing.
        GameObject slot = Kit.Get<GameObject[]>(Deck, "cardsSlots")[0];
        Kit.Click(slot.GetComponent<UIButton>());
        EngineHost.Step();
        Assert.NotNull(Hand()[0]);
        Assert.Equal("1", APShown);
        // The deck is disabled so its free draw does not refill the slot; AP then goes to 0, and
        // the tap must draw nothing.
        Deck.enabled = false;
        Deck.DiscardCard(true, Hand()[0].model.CardID);
        AP.AddAP(-10);
        EngineHost.Step();
        Kit.Click(slot.GetComponent<UIButton>());
        EngineHost.Step();
        Assert.Null(Hand()[0]);
    }

    [Fact]
    public void AFreeCardIsDrawnEveryTenSecondsUntilTheDeckIsDisabled()
    {
        Battle();
        AP.apGainFrequencyModifier = 0;
        // AddAP(2 - current) sets the points to exactly 2; for example, 7 points gives AddAP(-5).
        AP.AddAP(2 - AP.currentAPValue);
        int Empty() => Hand().Count(c => c == null);
        // The timer has run since the pre-match; while the hand is full the draw waits for a free slot.
        Deck.DiscardCard(true, Hand()[0].model.CardID);
        EngineHost.Step();
        int empty = Empty();
        // Because the timer was already running, the first draw can come before 10 s; the limit of
        // 10.5 s leaves a margin.
        Assert.True(EngineHost.RunUntil(() => Empty() < empty, 10.5f));
        // Discarding right after that draw gives a full period: nothing at 9 s and a card by 10.1
        // s. AP stays at 2, since free draws cost nothing.
        Deck.DiscardCard(true, Hand().First(c => c != null).model.CardID);
        EngineHost.Step();
        empty = Empty();
        EngineHost.RunSeconds(9);
        Assert.Equal(empty, Empty());
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(empty - 1, Empty());
        Assert.Equal("2", APShown);
        // While disabled, the deck must draw nothing for 21 s, over two periods; enabling it again
        // must bring a draw within 10.5 s.
        Deck.enabled = false;
        Deck.DiscardCard(true, Hand().First(c => c != null).model.CardID);
        EngineHost.Step();
        empty = Empty();
        EngineHost.RunSeconds(21);
        Assert.Equal(empty, Empty());
        Deck.enabled = true;
        Assert.True(EngineHost.RunUntil(() => Empty() < empty, 10.5f));
    }

    [Fact]
    public void ADamageCardHitsTheOpponentAndAHealCardHealsTheOwnTeam()
    {
        Battle();
        AP.AddAP(10);
        // Each card is dropped on any hero of its row and acts on the one it is dropped on.
        int hp = Hero(Theirs[1]).hp;
        Play(Deal(1), Theirs[1]);
        // Card 1 does 10 only to the hero it was dropped on; its neighbour in Theirs[0] keeps 160.
        Assert.Equal(hp - 10, Hero(Theirs[1]).hp);
        Assert.Equal(160, Hero(Theirs[0]).hp);
        hp = Hero(Mine[1]).hp;
        Mine[1].heroController.DamageHp(50, false, false);
        CardViewController card = Deal(11);
        Drag(card);
        // The heal card's targets must be the player's whole front row, slots 0 to 2.
        Assert.Equal(Mine.Take(3), card.model.possibleTargets);
        Drop(card, Mine[1]);
        // 50 damage and then the card leave hp - 20, so the card healed 30, and that number also
        // floats.
        Assert.Equal(hp - 20, Hero(Mine[1]).hp);
        Assert.Equal(160, Hero(Mine[0]).hp);
        Assert.True(Floats("30", EffectType.HEAL));
    }

    [Fact]
    public void ACardMakesAHeroAttackAtOnce()
    {
        Battle();
        AP.AddAP(10);
        // No hero attacks on its own in Battle(), so the armour point lost (20 to 19) comes from
        // the attack the card started; 1.5 s lets that attack land.
        Play(Deal(12), Mine[0], 1.5f);
        Assert.Equal(19, Hero(Theirs[0]).armor);
    }

    [Fact]
    public void ACardBurnsTheEnemyAndACleanseCardTakesPoisonOffTheOwnHero()
    {
        Battle();
        AP.AddAP(10);
        // Card 3, played on the enemy front, hits it for 20 and sets it burning.
        Play(Deal(3), Theirs[0], 0.1f);
        Burn burn = Hero(Theirs[0]).conditions.OfType<Burn>().Single();
        // The Burn object must hang under the burning hero's appearance.
        Assert.Same(Hero(Theirs[0]).heroApperance.transform, burn.transform.parent);
        // 0.1 s after the play, the 160 HP hero has lost 20 from the hit and 5 from the first burn
        // tick, which comes at once.
        Assert.Equal(160 - 20 - 5, Hero(Theirs[0]).hp);
        Mine[0].heroController.InsertCondition("Poison");
        EngineHost.Step();
        Assert.Single(Hero(Mine[0]).conditions.OfType<Poison>());
        // Card 13 must remove the poison from the own hero and destroy its object, while leaving
        // the enemy's burn in place.
        Play(Deal(13), Mine[0], 0.2f);
        Assert.Empty(Hero(Mine[0]).conditions);
        Assert.Empty(Object.FindObjectsOfType<Poison>());
        Assert.Single(Hero(Theirs[0]).conditions);
    }

    [Fact]
    public void AnEquipmentCardEquipsAHeroItsStatsFollowTheItemAndANewItemReplacesIt()
    {
        Battle(true);
        AP.AddAP(10);
        // Card 14 puts the Axe (+6 attack, +10 critical chance) on the hero in front.
        Play(Deal(14), Mine[0]);
        HeroModel hero = Hero(Mine[0]);
        Assert.Equal("Axe", hero.equipments.Single().name.Replace("(Clone)", ""));
        Assert.True(Mine[0].equipment.gameObject.activeSelf);
        Assert.Same(hero.equipments[0].sprite, Mine[0].equipmentVisual.sprite);
        Assert.Equal(14 + 6, hero.attackValue);
        // Battle sets critical chance to 0, so all 10 of it here comes from the Axe.
        Assert.Equal(10f, hero.criticalChance);
        // A new item replaces the old one and reverts its stats: attack goes back to 14, critical
        // to 0, and the Shield's 10 block chance applies.
        Mine[0].heroController.InsertEquipment("Shield");
        EngineHost.Step();
        Assert.Equal("Shield", hero.equipments.Single().name.Replace("(Clone)", ""));
        Assert.Equal(14, hero.attackValue);
        Assert.Equal(0f, hero.criticalChance);
        Assert.Equal(10f, hero.blockChance);
        // A hero marked cannotBeEquiped takes no item.
        Hero(Mine[1]).cannotBeEquiped = true;
        Mine[1].heroController.InsertEquipment("Shield");
        Assert.Empty(Hero(Mine[1]).equipments);
    }

    [Fact]
    public void ACardMovesABackRowHeroToTheFront()
    {
        Battle();
        AP.AddAP(10);
        HeroModel front = Hero(Mine[0]), back = Hero(Mine[3]);
        // Card 15 on a back hero must swap it with the front hero of its column.
        Play(Deal(15), Mine[3], 1);
        Assert.Same(back, Hero(Mine[0]));
        Assert.Same(front, Hero(Mine[3]));
    }

    [Fact]
    public void ACardGivesAPAndMakesTheHandCheaper()
    {
        Battle();
        AP.apGainFrequencyModifier = 0;
        AP.AddAP(2 - AP.currentAPValue);
        CardViewController card = Deal(16);
        // Records the costs of the other hand cards before the play, to compare with afterwards.
        int[] costs = Hand().Skip(1).Select(c => c.model.apCost).ToArray();
        Play(card, Mine[0], 0.1f);
        // 2 AP, +3 from the card, -1 for playing it.
        Assert.Equal("4", APShown);
        // Each other card must then cost one less, never below 0; for example, 3 becomes 2 and 0
        // stays 0.
        Assert.Equal(costs.Select(c => System.Math.Max(c - 1, 0)), Hand().Skip(1).Select(c => c.model.apCost));
        // Cards whose default cost is over 1 must show their reduced cost in blue.
        Assert.All(Hand().Skip(1).Where(c => c.model.defaultApCost > 1), c => Assert.Equal(Color.blue, c.GetComponentInChildren<CardVisual>().manaLabel.color));
    }

    [Fact]
    public void TheOpponentsPlayedCardIsShownThenFliesIntoTheHistory()
    {
        Battle();
        // The opponent's card 2 is shown in the cards container and hidden after 1 s. It then
        // appears as the first history entry, named 0000.
        Deck.RpcShowCardToOponent(2);
        EngineHost.Step();
        CardVisual shown = Kit.Get<GameObject>(Deck, "cardsContainer").GetComponentInChildren<CardVisual>();
        Assert.Equal("card2", shown.CardSprite.spriteName);
        EngineHost.RunSeconds(1);
        Assert.False(shown.gameObject.activeSelf);
        Transform history = Kit.Get<UIGrid>(Deck, "historyGrid").transform;
        Assert.Equal("0000", history.GetChild(0).name);
        Assert.Equal("card2", history.GetChild(0).GetComponent<UISprite>().spriteName);
        // Past ten entries, the five oldest go.
        for (int i = 1; i <= 10; i++)
        {
            // i % 9 + 1 keeps the IDs within 1 to 9; for example, i = 9 gives 1 and i = 10 gives
            // 2.
            Deck.RpcShowCardToOponent(i % 9 + 1);
            EngineHost.RunSeconds(1);
        }
        // Eleven entries are made, 0000 to 0010. Passing ten drops 0000 to 0004, which leaves six
        // entries starting at 0005.
        Assert.Equal(6, history.childCount);
        Assert.Equal("0005", history.GetChild(0).name);
    }

    [Fact]
    public void TheAPBarFillsFasterInOvertimeUpToTen()
    {
        Battle();
        // About 1 AP is gained in 2 s at the normal rate and 2 AP in 2 s once the match state is
        // Fast, and the points never go past 10.
        float before = AP.actionPoints;
        EngineHost.RunSeconds(2);
        Assert.InRange(AP.actionPoints - before, 0.9f, 1.1f);
        Assert.Equal(AP.currentAPValue.ToString(), APShown);
        Kit.Find<MatchFSM>().state = FSMState.Fast;
        before = AP.actionPoints;
        EngineHost.RunSeconds(2);
        Assert.InRange(AP.actionPoints - before, 1.9f, 2.1f);
        EngineHost.RunSeconds(10);
        Assert.Equal(10f, AP.actionPoints);
        Assert.Equal("10", APShown);
    }

    [Fact]
    public void CardDataComesFromTheBackendAndItsCostIsTheOneCharged()
    {
        Battle(false, () =>
        {
            // In the setup, cached card 2 gets a cost of 5 and an empty sprite. Refresh must
            // restore the backend values within 0.5 s: cost 2, sprite card2, rarity Common. These
            // asserts run before the fight.
            CardModel cached = CachedResources.GetCachedCards()[2];
            Kit.Set(cached, "m_apCost", 5);
            Kit.Set(cached, "spriteName", "");
            cached.Refresh();
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(2, cached.apCost);
            Assert.Equal("card2", cached.SpriteName);
            Assert.Equal(Rarity.Common, cached.rarity);
        });
        AP.apGainFrequencyModifier = 0;
        AP.AddAP(2 - AP.currentAPValue);
        CardViewController card = Deal(2);
        Assert.Equal(2, card.model.apCost);
        Assert.Equal(2, card.model.defaultApCost);
        Assert.Equal("2", card.GetComponentInChildren<CardVisual>().manaLabel.text);
        // Card 2 aims at the enemy back row.
        Play(card, Theirs[3]);
        Assert.True(card == null);
        // Exactly the card's cost of 2 is charged, taking 2 AP to 0.
        Assert.Equal("0", APShown);
    }

    [Fact]
    public void ACardFaceShowsItsCostArtFrameAndWeaponAndItsInfoButtonOpensTheDescription()
    {
        Battle();
        // Card 1 must be common and melee with no particle, while card 9 is legendary, with a
        // staff and a particle object.
        CardVisual face = Deal(1).GetComponentInChildren<CardVisual>();
        Assert.Equal("1", face.manaLabel.text);
        Assert.Equal("card1", face.CardSprite.spriteName);
        Assert.Equal("frame_common", Kit.Get<UISprite>(face, "frameSprite").spriteName);
        Assert.Equal("melee_common", Kit.Get<UISprite>(face, "weaponSprite").spriteName);
        Assert.Null(Kit.Get<GameObject>(face, "mParticle"));
        face = Deal(9).GetComponentInChildren<CardVisual>();
        Assert.Equal("frame_legendary", Kit.Get<UISprite>(face, "frameSprite").spriteName);
        Assert.Equal("staff_legendary", Kit.Get<UISprite>(face, "weaponSprite").spriteName);
        Assert.NotNull(Kit.Get<GameObject>(face, "mParticle"));
        EngineHost.Step();
        Kit.Click(Kit.Get<UIButton>(face, "btnInfo"));
        EngineHost.Step();
        Assert.NotNull(Kit.Find<ShowCardDescription>());
    }

    [Fact]
    public void BurnTicksFireDamageEachSecondAndEndsOnASwap()
    {
        Battle();
        // Burn takes 5 at once and then 5 each second: 155 at 0.1 s and 145 by 4.1 s after three
        // ticks in all. By then its object is gone.
        Mine[0].heroController.InsertCondition("Burn");
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(155, Hero(Mine[0]).hp);
        Assert.True(Floats("5", EffectType.FIRE));
        EngineHost.RunSeconds(4);
        Assert.Equal(145, Hero(Mine[0]).hp);
        Assert.Empty(Object.FindObjectsOfType<Burn>());
        Mine[0].heroController.InsertCondition("Burn");
        EngineHost.Step();
        // A second burn takes 5 (145 to 140). The swap to slot 3 ends it, so the hero, now in slot
        // 3, stays at 140.
        SwapManager.instance.SwapHeroByID(Hero(Mine[0]), 3);
        EngineHost.RunSeconds(3);
        Assert.Equal(140, Hero(Mine[3]).hp);
        Assert.Empty(Object.FindObjectsOfType<Burn>());
    }

    [Fact]
    public void PoisonTicksOnAKnockedOutHeroUntilItDies()
    {
        Battle();
        // The whole 160 knocks the hero out. Poison then ticks its body HP, 8 to 3 at once, and
        // the next tick a second later takes the rest and kills it.
        Mine[0].heroController.DamageHp(160, false, false);
        EngineHost.Step();
        Assert.True(Hero(Mine[0]).isKnockedOut);
        Hero(Mine[0]).bodyHP = 8;
        Mine[0].heroController.InsertCondition("Poison");
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(3, Hero(Mine[0]).bodyHP);
        Assert.True(Floats("5", EffectType.POISON));
        Assert.False(Hero(Mine[0]).isDead);
        EngineHost.RunSeconds(1);
        Assert.True(Hero(Mine[0]).isDead);
    }

    static void DragHero(Slot from, Slot to)
    {
        // Presses one slot, hovers over the other and releases there, as a player does when
        // dragging one hero onto another to swap them.
        from.Press();
        to.MouseOver();
        to.Release();
    }

    [Fact]
    public void FreezeStopsTheAttackTimerAndSwapsUntilTheHeroIsHit()
    {
        Battle(true);
        AP.AddAP(10);
        int swings = 0;
        Hero(Mine[0]).onAttackStart += () => swings++;
        HeroModel frozen = Hero(Mine[0]);
        // While frozen, the hero's attack bar holds its value, but Mine[2]'s bar keeps moving.
        float bar = Mine[0].attackUI[0].fillAmount;
        Mine[0].heroController.InsertCondition("Freeze");
        EngineHost.RunSeconds(2.5f);
        Assert.True(frozen.isFrozen);
        Assert.Equal(bar, Mine[0].attackUI[0].fillAmount);
        Assert.NotEqual(bar, Mine[2].attackUI[0].fillAmount);
        // A swap of the frozen hero is refused, so it stays in slot 0.
        DragHero(Mine[0], Mine[3]);
        EngineHost.RunSeconds(0.5f);
        Assert.Same(frozen, Hero(Mine[0]));
        // Any hit, even 1 damage, thaws the hero. The Freeze object must be gone within 3.5 s, and
        // the hero must swing again.
        Mine[0].heroController.DamageHp(1, false, false);
        EngineHost.Step();
        Assert.False(frozen.isFrozen);
        EngineHost.RunSeconds(3.5f);
        Assert.Empty(Object.FindObjectsOfType<Freeze>());
        Assert.True(swings > 0);
    }

    [Fact]
    public void StunStopsAttacksAndHoldsASwapAndANewStunReplacesTheOldOne()
    {
        Battle(true);
        AP.AddAP(10);
        int swings = 0;
        HeroModel stunned = Hero(Mine[0]), back = Hero(Mine[3]);
        stunned.onAttackStart += () => swings++;
        Mine[0].heroController.InsertCondition("Stun");
        EngineHost.RunSeconds(2.5f);
        Assert.True(stunned.isStunned);
        // A stun resets the attack bar to nearly empty.
        Assert.True(Mine[0].attackUI[0].fillAmount <= 0.05f);
        // The drag is held rather than refused, and a second stun on the hero must still leave
        // only one Stun object.
        DragHero(Mine[0], Mine[3]);
        Mine[0].heroController.InsertCondition("Stun");
        EngineHost.RunSeconds(0.2f);
        Assert.Single(Object.FindObjectsOfType<Stun>());
        Assert.Same(stunned, Hero(Mine[0]));
        Assert.Equal(0, swings);
        // The swap waits for the stun to end.
        Assert.True(EngineHost.RunUntil(() => Hero(Mine[0]) == back && Hero(Mine[3]) == stunned, 5));
        Assert.False(stunned.isStunned);
    }

    [Fact]
    public void ASwapMadeFreeTakesNoAPAndAHeroWhoseWaitingSwapFailedCanSwapLater()
    {
        Battle();
        AP.apGainFrequencyModifier = 0;
        AP.AddAP(5 - AP.currentAPValue);
        HeroModel first = Hero(Mine[0]), behind = Hero(Mine[3]), partner = Hero(Mine[1]);
        // The false third argument makes the swap free, so AP stays at 5.
        Mine[0].heroController.SwapHero(first, behind, false);
        EngineHost.RunSeconds(0.5f);
        Assert.Same(behind, Hero(Mine[0]));
        Assert.Equal("5", APShown);
        // The stunned hero's swap waits, and its partner dies meanwhile.
        Mine[0].heroController.InsertCondition("Stun");
        EngineHost.Step();
        // The held swap with the partner fails because the partner dies. Once the stun and the
        // death animation are over, behind must still be in slot 0.
        DragHero(Mine[0], Mine[1]);
        partner.bodyHP = 0;
        Mine[1].heroController.DamageHp(999, false, false);
        Assert.True(EngineHost.RunUntil(() => !behind.isStunned && !partner.deathAnimationPlaying, 10));
        EngineHost.RunSeconds(1);
        Assert.Same(behind, Hero(Mine[0]));
        // A failed held swap does not block later ones: the next drag to slot 3 must complete
        // within 2 s.
        DragHero(Mine[0], Mine[3]);
        Assert.True(EngineHost.RunUntil(() => Hero(Mine[0]) == first && Hero(Mine[3]) == behind, 2));
    }

    [Fact]
    public void AFrontHeroMovedToTheBackMidSwingStepsBackIntoItsPlace()
    {
        Battle();
        AP.AddAP(10);
        HeroModel front = Hero(Mine[0]);
        CardViewController card = Deal(15);
        // 0.6 s into its attack the front hero has jumped forward. Moved to slot 3 at that moment,
        // it must end there with its appearance back at local zero, not left where the jump put
        // it.
        Mine[0].heroController.AttackNow();
        EngineHost.RunSeconds(0.6f);
        // Card 15 on the hero behind brings it forward while the front hero has jumped forward.
        Play(card, Mine[3], 2);
        Assert.Same(front, Hero(Mine[3]));
        Assert.Equal(Vector3.zero, front.heroApperance.transform.localPosition);
    }

    [Fact]
    public void AnItemsEffectFiresOnItsTriggerAndItWearsOutAndBreaksRevertingTheStats()
    {
        Battle();
        // The Shield adds a point of armour on each hit taken and breaks on the fifth.
        HeroController hero = Mine[1].heroController;
        // Armour starts at 0, so each of the first four hits adds 1, and the count can be read
        // directly.
        hero.InsertEquipment("Shield");
        hero.heroModel.armor = 0;
        for (int hit = 1; hit <= 4; hit++)
        {
            hero.DamageHp(1, false, false);
            EngineHost.Step();
            Assert.Equal(hit, hero.heroModel.armor);
        }
        Assert.Equal(10f, hero.heroModel.blockChance);
        // The fifth hit breaks the Shield: the item is gone, its 10 block chance and added armour
        // revert, and the item icon is hidden.
        hero.DamageHp(1, false, false);
        EngineHost.Step();
        Assert.Empty(hero.heroModel.equipments);
        Assert.Equal(0f, hero.heroModel.blockChance);
        Assert.Equal(0, hero.heroModel.armor);
        Assert.False(Mine[1].equipment.gameObject.activeSelf);
        // A Shield replaced by another item adds no more armour.
        Mine[0].heroController.InsertEquipment("Shield");
        Mine[0].heroController.InsertEquipment("Axe");
        Mine[0].heroController.DamageHp(1, false, false);
        EngineHost.Step();
        Assert.Equal(20, Hero(Mine[0]).armor);
        // The Axe wears out after three attacks.
        Mine[0].heroController.InsertEquipment("Axe");
        // Attack 20 is 14 + 6 from the Axe; after three swings the Axe breaks and attack returns
        // to 14.
        Assert.Equal(20, Hero(Mine[0]).attackValue);
        Swing(Mine[0]);
        Assert.Single(Hero(Mine[0]).equipments);
        Swing(Mine[0]);
        Swing(Mine[0]);
        Assert.Empty(Hero(Mine[0]).equipments);
        Assert.Equal(14, Hero(Mine[0]).attackValue);
    }
}
