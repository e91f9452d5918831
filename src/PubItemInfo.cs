/*
 * A snapshot of one pub entry (a scroll, pet or artifact), read-only outside the class. Three
 * factory methods build it, reading the current count or level from Data and the cost from Const
 * or Calc. Its derived properties turn the snapshot into the level badge, level text and cost text
 * that PubItemView shows. After any purchase a new snapshot must be built.
 */
using UnityEngine;

public class PubItemInfo
{
	#region Variables

	public PubItemType pubItemType { get; private set; }
	public int id { get; private set; }
	public Sprite icon { get; private set; }
	public string name { get; private set; }
	public int level { get; private set; }
	public int cost { get; private set; }
	public WealthType costWealthType { get; private set; }
	public bool showEquipObj { get; private set; }
	public bool equipOn { get; private set; }

	/// <summary>
	/// Scrolls always show the level badge; pets and artifacts show it only above level zero; other
	/// types never show it.
	/// </summary>
	public bool LevelBgVisible
	{
		get
		{
			if (pubItemType.Equals(PubItemType.scroll))
				return true;

			if (pubItemType.Equals(PubItemType.pet) || pubItemType.Equals(PubItemType.artifact))
				return level > 0;

			return false;
		}
	}

	public string LevelString
	{
		get
		{
			if (pubItemType.Equals(PubItemType.scroll))
				return level.ToString();
			
			// A level 3 pet gives "LV3"; level 0 gives an empty string, which matches the hidden
			// badge.
			if (pubItemType.Equals(PubItemType.pet) || pubItemType.Equals(PubItemType.artifact))
				return level > 0 ? ("LV" + level) : string.Empty;

			return string.Empty;
		}
	}

	public string CostString
	{
		get
		{
			if (pubItemType.Equals(PubItemType.scroll))
			{
				return Util.GetWealthString(cost);
			}
			else if (pubItemType.Equals(PubItemType.pet) || pubItemType.Equals(PubItemType.artifact))
			{
				// At or above the type's max level the cost text becomes "∞": with a max of 10,
				// level 10 shows "∞" and level 9 shows the cost.
				int max = 0;
				if (pubItemType.Equals(PubItemType.pet))
					max = Calc.GetPetMaxLevel((PetId)id);
				else if (pubItemType.Equals(PubItemType.artifact))
					max = Calc.GetArtifactMaxLevel((ArtifactId)id);

				if (level < max)
					return Util.GetWealthString(cost);
				else
					return "∞";
			}

			return string.Empty;
		}
	}

	#endregion

	#region Constructor

	private PubItemInfo(PubItemType pubItemType, int id, Sprite icon, string name, int level, int cost, WealthType costWealthType, bool showEquipObj, bool equipOn)
	{
		this.pubItemType = pubItemType;
		this.id = id;
		this.icon = icon;
		this.name = name;
		this.level = level;
		this.cost = cost;
		this.costWealthType = costWealthType;
		this.showEquipObj = showEquipObj;
		this.equipOn = equipOn;
	}

	#endregion

	#region Runtime Methods

	public static PubItemInfo CreateFromScroll(ScrollInfo scroll)
	{
		int level = Data.GetScrollCount(scroll.id);
		var costWealthType = Const.GetPubItemCostWealthType(PubItemType.scroll, int.MinValue);
		// For scrolls, level holds the owned count and cost is the fixed scroll price; both equip
		// flags are false.
		var info = new PubItemInfo(PubItemType.scroll, (int)scroll.id, scroll.icon, ScrollInfo.GetName(scroll.id), level, scroll.price, costWealthType, false, false);
		return info;
	}

	public static PubItemInfo CreateFromPet(PetInfo pet)
	{
		int level = Data.GetPetLevel(pet.id);
		int cost = Calc.GetPetLevelUpCost(pet.id, level);
		var costWealthType = Const.GetPubItemCostWealthType(PubItemType.pet, level);
		// The equip marks show only for owned pets (level above zero), and equipOn is true when
		// this pet's id equals Data.EquippedPetId.
		var info = new PubItemInfo(PubItemType.pet, (int)pet.id, pet.icon, PetInfo.GetName(pet.id), level, cost, costWealthType, (level > 0), Data.EquippedPetId.Equals((int)pet.id));
		return info;
	}

	public static PubItemInfo CreateFromArtifact(ArtifactInfo artifact)
	{
		int level = Data.GetArtifactLevel(artifact.id);
		int cost = Calc.GetArtifactLevelUpCost(artifact.id, level);
		var costWealthType = Const.GetPubItemCostWealthType(PubItemType.artifact, level);
		var info = new PubItemInfo(PubItemType.artifact, (int)artifact.id, artifact.icon, ArtifactInfo.GetName(artifact.id), level, cost, costWealthType, false, false);
		return info;
	}

	#endregion
}
