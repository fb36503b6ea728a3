/*
 * Keeps the chosen faction and two hero lists in HeroData.bytes. The list getters turn an unsaved
 * tag into a fresh empty list, which is not saved until it is assigned back.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable holder for a hero ID, stored in lists by HeroListPersistentData.
/// </summary>
[Serializable]
public class Hero
{
	public int heroID;

	public int HeroID
	{
		get
		{
			return heroID;
		}
		set
		{
			heroID = value;
		}
	}
}

public class HeroData
{
	private const string fileName = "HeroData.bytes";

	private IntPersistentData chosenFaction = new IntPersistentData(fileName, "ChosenFaction");

	private HeroListPersistentData currentHeroesTeam = new HeroListPersistentData(fileName, "HeroesTeam");

	private HeroListPersistentData heroesList = new HeroListPersistentData(fileName, "HeroesList");

	public int ChosenFaction
	{
		get
		{
			return chosenFaction.PersistentData;
		}
		set
		{
			chosenFaction.PersistentData = value;
		}
	}

	public List<Hero> CurrentHeroesTeam
	{
		get
		{
			// This check and the return each call the wrapper, so a saved list is loaded twice per
			// get.
			if (currentHeroesTeam.PersistentData == null)
			{
				return new List<Hero>();
			}
			return currentHeroesTeam.PersistentData;
		}
		set
		{
			currentHeroesTeam.PersistentData = value;
		}
	}

	public List<Hero> HeroesList
	{
		get
		{
			if (heroesList.PersistentData == null)
			{
				return new List<Hero>();
			}
			return heroesList.PersistentData;
		}
		set
		{
			heroesList.PersistentData = value;
		}
	}
}
