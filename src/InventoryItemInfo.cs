/*
 * Holds a read-only-from-outside snapshot of one item for display: type, id, level, icon,
 * localized name, prices, grade, sub type, spec list and owned/equipped flags. Create builds one
 * from a BaseItemRecord, reading the level from Data and then filling the specs by reflection.
 * GetItemSpecInfos scans the record's properties for ItemSpecAttribute and keeps those whose grade
 * the item reaches. It maps each property name to a SpecType and gets base, enhanced and
 * previous-level values from Calc.Item.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItemInfo
{
	public InventoryItemInfo(ItemType itemType, int id, int level, string name, int price, int diaPrice, GradeType grade, int subType, bool own, bool equip)
	{
		this.itemType	= itemType;
		this.id			= id;
		this.level		= level;

		this.icon = Util.GetItemSprite(itemType, id);

		this.name		= name;
		this.price		= price;
		this.diaPrice	= diaPrice;
		this.grade		= grade;
		this.subType = subType;

		// Starts empty so that ToString works before SetSpecList is called.
		this.specList = new List<ItemSpecInfo>();

		this.own = own;
		this.equip = equip;
	}

	public ItemType itemType { get; private set; }
	public int id { get; private set; }
	public int level { get; private set; }
	public Sprite icon { get; private set; }
	public string name { get; private set; }
	public int price { get; private set; }
	public int diaPrice { get; private set; }
	public GradeType grade { get; private set; }
	public int subType { get; private set; }
	public List<ItemSpecInfo> specList { get; private set; }
	public bool own { get; private set; }
	public bool equip { get; private set; }

	public void SetSpecList(List<ItemSpecInfo> specList)
	{
		this.specList = specList;
	}

	//	---------------------------------

	public override string ToString()
	{
		string specListString = string.Empty;
		// Each spec is printed as "name : value, ", so the list keeps a trailing separator.
		foreach (ItemSpecInfo specInfo in specList)
			specListString += string.Format("{0} : {1}, ", specInfo.name, specInfo.baseValueString);

		return string.Format("({0}-{1}) {2} {3} : price={4}, diaPrice={5}, grade={6}, subType={7} / {8}",
			itemType, id, level, name, 
			price, diaPrice, grade, subType,
			specListString);
	}

	//	=============================================================

	public static InventoryItemInfo Create(BaseItemRecord item, bool own, bool equip)
	{
		ItemType type = BaseItemRecord.GetItemType(item);
		int level = Data.GetItemLevel(type, item.id);

		InventoryItemInfo info = new InventoryItemInfo(type,
			item.id,
			level,
			Lang.Get(item.stringId),
			item.price,
			item.diaPrice,
			item.grade,
			item.subType,
			own,
			equip);

		SetItemSpecInfo(info, item);
		return info;
	}

	static void SetItemSpecInfo(InventoryItemInfo info, BaseItemRecord item)
	{
		// This level drives the enhanced and previous-level values in the spec list.
		int enhanceLevel = Data.GetItemLevel(item.id);
		info.SetSpecList(GetItemSpecInfos(item, enhanceLevel));
	}

	public static List<ItemSpecInfo> GetItemSpecInfos(BaseItemRecord item, int level)
	{
		List<ItemSpecInfo> specs = new List<ItemSpecInfo>();
		
		System.Reflection.PropertyInfo[] props = item.GetType().GetProperties();

		foreach (System.Reflection.PropertyInfo prop in props)
        {
            object[] attributes = prop.GetCustomAttributes(true);
			// The match requires the exact type, so an attribute that derives from
			// ItemSpecAttribute is not found.
			ItemSpecAttribute attribute = (ItemSpecAttribute)System.Array.Find(attributes, (object arg) => { return arg.GetType() == typeof(ItemSpecAttribute); });

			if (attribute != null)
			{
				try
				{
					GradeType grade = attribute.grade;

					// Compares enum order: a spec appears only when the item's grade is at or
					// above the grade the attribute names.
					if (item.grade >= grade)
					{
						// If the property name is not a SpecType member, this throws
						// ArgumentException, which is logged below; only that property is skipped
						// and the scan continues.
						SpecType key   = (SpecType)System.Enum.Parse(typeof(SpecType), prop.Name);
						object value   = prop.GetValue(item, null);

						object enhancedValue = Calc.Item.GetEnhancedValue(value, key, item.grade, level);
						object prevLvEnhancedValue = Calc.Item.GetBesidePrevLvEnhancedValue(value, key, item.grade, level);
						specs.Add(new ItemSpecInfo(key, grade, value, enhancedValue, prevLvEnhancedValue));
					}
				}
				catch (System.ArgumentException e)
				{
					debug.LogError(e);
				}
			}
		}

		return specs;
	}
}
