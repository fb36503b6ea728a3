/*
 * Holds a hero prefab's base stats, which HeroModel copies when it loads the prefab. Refresh
 * overwrites the serialized values with ones fetched from a GameSparks event, and the name,
 * description and skill text come from localization keys built from heroID.
 */
using System;
using GameSparks.Api.Requests;
using UnityEngine;

public class HeroStats : MonoBehaviour
{
    public int HP;

    public int armor;

    public int maxArmor;

    public int bodyHP;

    public HeroAttackType attackType;

    public int attackValue;

    public float attackDelay;

    public float criticalChance;

    /// <summary>
    /// These defaults apply until the inspector or Refresh sets other values.
    /// </summary>
    public float criticalMultiplier = 1.1f;

    public float blockChance;
    public float blockReduction = 0.8f;
    private HeroAttack m_heroAttack;
    public Resistence[] resistences;
    public int price;
    public int heroID;
    public Faction faction;
    public Rarity rarity;

    public bool untargetableByEquipments;
    public bool isBlocked;

    /// <summary>
    /// Sends the REQUEST_HERO_STATS event with heroID and fills the fields in the response
    /// callback, so they change only when the reply arrives and anything read before then still
    /// sees the old values. Every field comes from the heroStats object in the response's script
    /// data; enum fields are parsed from their names, so a name the enum lacks makes Enum.Parse
    /// throw.
    /// </summary>
    public void Refresh()
    {
        new LogEventRequest().SetEventKey("REQUEST_HERO_STATS").SetEventAttribute("heroID", heroID).Send((x) =>
        {
            if (!x.HasErrors)
            {
                HP = Convert.ToInt32(x.ScriptData.GetGSData("heroStats").BaseData["HP"]);

                armor = Convert.ToInt32(x.ScriptData.GetGSData("heroStats").BaseData["armor"]);

                maxArmor = Convert.ToInt32(x.ScriptData.GetGSData("heroStats").BaseData["maxArmor"]);

                bodyHP = Convert.ToInt32(x.ScriptData.GetGSData("heroStats").BaseData["bodyHP"]);

                attackType = (HeroAttackType)Enum.Parse(typeof(HeroAttackType), x.ScriptData.GetGSData("heroStats").BaseData["attackType"].ToString());

                attackDelay = Convert.ToSingle(x.ScriptData.GetGSData("heroStats").BaseData["attackDelay"]);

                attackValue = Convert.ToInt32(x.ScriptData.GetGSData("heroStats").BaseData["attackValue"]);

                criticalChance = Convert.ToSingle(x.ScriptData.GetGSData("heroStats").BaseData["criticalChance"]);

                criticalMultiplier = Convert.ToSingle(x.ScriptData.GetGSData("heroStats").BaseData["criticalMultiplier"]);

                blockChance = Convert.ToSingle(x.ScriptData.GetGSData("heroStats").BaseData["blockChance"]);

                blockReduction = Convert.ToSingle(x.ScriptData.GetGSData("heroStats").BaseData["blockReduction"]);

                price = Convert.ToInt32(x.ScriptData.GetGSData("heroStats").BaseData["price"]);

                faction = (Faction)Enum.Parse(typeof(Faction), x.ScriptData.GetGSData("heroStats").BaseData["faction"].ToString());

                rarity = (Rarity)Enum.Parse(typeof(Rarity), x.ScriptData.GetGSData("heroStats").BaseData["rarity"].ToString());

                untargetableByEquipments = Convert.ToBoolean(x.ScriptData.GetGSData("heroStats").BaseData["untargetableByEquipments"]);

                isBlocked = Convert.ToBoolean(x.ScriptData.GetGSData("heroStats").BaseData["isBlocked"]);


            }
            else
            {
                // On an error response every field keeps its previous value.
                Debug.LogErrorFormat("Hero ID {0} not found in metadata collection", heroID);
            }
        });
    }

    public string heroName
    {
        get
        { 
            // Looks up char{heroID}_name; description and skill use the same pattern with the
            // _desc and _desc2 suffixes.
            return  Localization.Get("char" + heroID + "_name"); 
        }
    }

    public string description
    {
        get
        {
            return Localization.Get("char" + heroID + "_desc");
        }
    }

    public string skill
    {
        get
        {
            return Localization.Get("char" + heroID + "_desc2");
        }
    }

    public HeroAttack HeroAttack
    {
        get
        {
            // The component is fetched on first use and cached once found.
            if (m_heroAttack == null)
            {
                m_heroAttack = gameObject.GetComponent<HeroAttack>();
            }
            return m_heroAttack;
        }
    }
}
