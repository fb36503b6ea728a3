/*
 * Holds one card's data and AP cost. Name and description come from localization keys built from
 * cardID. The AP cost is clamped and reported through OnApCostChanged. Awake saves the serialized
 * cost as defaultApCost and creates the empty target list that the view controller fills. Log
 * prints the fields as a JSON-style record, and Refresh overwrites them from a GameSparks event
 * response.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using EasyMobile;
using System.Linq;

public class CardModel: MonoBehaviour
{
    public enum CardAttackType
    {
        MELEE, RANGED, SPECIAL, NONE
    }
    #region action delegates
    /// <summary>
    /// CardViewController raises OnClicked at drag start, and raises OnCardUsed with the card ID
    /// and slot index when the card is played.
    /// </summary>
    public System.Action<CardModel, CardViewController> OnClicked;
    public System.Action<int,int> OnCardUsed;
    public System.Action OnApCostChanged;
    #endregion

    #region variables for card
    [HideInInspector]
    public bool isHuman = true;

    [HideInInspector]
    public int defaultApCost;

    [HideInInspector]
    public List<Slot> possibleTargets;

    [SerializeField]
    int cardID;

    /// <summary>
    /// The key is "card" plus the ID plus "_name"; cardID 12 gives "card12_name".
    /// </summary>
    public string cardName
    {
        get
        {
            return Localization.Get("card" + cardID + "_name");
        }
    }

    public string cardDescription
    {
        get
        {
            return Localization.Get("card" + cardID + "_desc");
        }
    }

    public int CardID
    {
        get
        {
            return cardID;
        }
    }

    [SerializeField]
    string spriteName;

    public string SpriteName
    {
        get
        {
            return spriteName;
        }
    }

    [SerializeField]
    CardVisual cardVisual;

    public CardVisual CardVisual
    {
        get
        {
            return cardVisual;
        }
    }

    public CardType cardType;
    public TeamType teamTarget;
    public TargetType targetType;
    public bool negativeHighlight;
    public bool PersistentEffect;
    [SerializeField]
    int m_apCost;
    /// <summary>
    /// Set from outside; DoAction passes it with the card ID through OnCardUsed.
    /// </summary>
    int m_slotIndex;

    public int SlotIndex
    {
        get
        {
            return m_slotIndex;
        }
        set
        {
            m_slotIndex = value;
        }
    }



    /// <summary>
    /// Any value is clamped to 0..10 before OnApCostChanged fires, and the event fires even when
    /// the value is unchanged. Setting 14 stores 10, and setting -2 stores 0.
    /// </summary>
    public int apCost
    {
        get
        {
            return m_apCost;
        }
        set
        {
            m_apCost = value;
            Debug.Log("Changing AP Cost to: " + value + " " + m_apCost);

            if (m_apCost < 0)
            {
                m_apCost = 0;
            }

            if (m_apCost > 10)
            {
                m_apCost = 10;
            }

            if (OnApCostChanged != null)
            {
                OnApCostChanged();
            }
        }
    }

    public CardAttackType attackType;
    public Rarity rarity;
    public bool isBlocked;

    public GameObject[] visualEffects;
    #endregion

    /// <summary>
    /// defaultApCost keeps the serialized cost, so the cost label can show whether the current cost
    /// is above or below it.
    /// </summary>
    private void Awake()
    {
        defaultApCost = m_apCost;
        possibleTargets = new List<Slot>();
    }

    // Card Attributes
    [ContextMenu("Log")]
    public void Log()
    {
        // Aggregate without a seed throws on an empty sequence, so the empty case is handled
        // first. Two effects named A and B give "A,B".
        string effects = string.Format("{0}", visualEffects.Length > 0 ? visualEffects.Select(x => x.name).Aggregate((x, y) => x + "," + y) : string.Empty);
        // Booleans go through ToLower to print as true or false, and print wraps the whole result
        // in braces.
        string model = string.Format(
            "\"cardID\":{0}," +
            "\"spriteName\":\"{1}\"," +
            "\"cardType\":\"{2}\"," +
            "\"teamTarget\":\"{3}\"," +
            "\"targetType\":\"{4}\"," +
            "\"negativeHighlight\":\"{5}\"," +
            "\"persistentEffect\":{6}," +
            "\"defaultApCost\":{7}," +
            "\"attackType\":\"{8}\"," +
            "\"rarity\":\"{9}\"," +
            "\"isBlocked\":{10}," +
            "\"visualEffects\":[{11}]",
            cardID,
            spriteName,
            cardType,
            teamTarget,
            targetType,
            negativeHighlight.ToString().ToLower(),
            PersistentEffect.ToString().ToLower(),
            m_apCost,
            attackType,
            rarity,
            isBlocked.ToString().ToLower(),
            effects
            );

        print("{" + model + "}");
    }

    public void Refresh()
    {
        // Sends the REQUEST_CARD_STATS event with cardID. The callback runs when the response
        // arrives, so the fields change after this call has returned.
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("REQUEST_CARD_STATS")
        .SetEventAttribute("cardID", cardID)
        .Send((x) =>
        {
            if (!x.HasErrors)
            {
                spriteName = x.ScriptData.GetGSData("cardModel").BaseData["spriteName"].ToString();
                // Enum.Parse needs the stored text to match an enum member name exactly. Otherwise
                // it throws inside this callback and the fields after it keep their old values.
                cardType = (CardType)System.Enum.Parse(typeof(CardType), x.ScriptData.GetGSData("cardModel").BaseData["cardType"].ToString());
                teamTarget = (TeamType)System.Enum.Parse(typeof(TeamType), x.ScriptData.GetGSData("cardModel").BaseData["teamTarget"].ToString());
                targetType = (TargetType)System.Enum.Parse(typeof(TargetType), x.ScriptData.GetGSData("cardModel").BaseData["targetType"].ToString());
                negativeHighlight = System.Convert.ToBoolean(x.ScriptData.GetGSData("cardModel").BaseData["negativeHighlight"]);
                PersistentEffect = System.Convert.ToBoolean(x.ScriptData.GetGSData("cardModel").BaseData["persistentEffect"]);
                // Written straight to the field, so the 0..10 clamp and OnApCostChanged are
                // skipped, and defaultApCost keeps its Awake value.
                m_apCost = System.Convert.ToInt32(x.ScriptData.GetGSData("cardModel").BaseData["defaultApCost"]);
                attackType = (CardModel.CardAttackType)System.Enum.Parse(typeof(CardModel.CardAttackType), x.ScriptData.GetGSData("cardModel").BaseData["attackType"].ToString());
                rarity = (Rarity)System.Enum.Parse(typeof(Rarity), x.ScriptData.GetGSData("cardModel").BaseData["rarity"].ToString());
                isBlocked = System.Convert.ToBoolean(x.ScriptData.GetGSData("cardModel").BaseData["isBlocked"]);
                // Each effect name loads as a prefab from Resources/Effects; a missing one is left
                // out of the array.
                visualEffects = x.ScriptData.GetGSData("cardModel").GetStringList("visualEffects")
                    .Select(r => Resources.Load<GameObject>("Effects/" + r)).Where(r => r != null).ToArray();
            }
            else
            {
                Debug.LogErrorFormat("Card ID {0} not found in metadata collection", CardID);
            }
        });
    }
}
