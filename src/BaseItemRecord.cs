/*
 * Shared columns for every equipment row stored through SimpleSQL: key, string id, gold and
 * diamond prices, grade and sub type. GetItemType maps a record's runtime subclass to its
 * ItemType.
 */
using SimpleSQL;

public abstract class BaseItemRecord
{
    [PrimaryKey]
    public int id { get; set; }
    public string stringId { get; set; }
    public int price { get; set; }
    public int diaPrice { get; set; }
    public GradeType grade { get; set; }
    public int subType { get; set; }

    /// <summary>
    /// Checks subclasses in order. A null record or any other subclass falls through to
    /// ItemType.weapon.
    /// </summary>
    public static ItemType GetItemType(BaseItemRecord itemTable)
    {
        if (itemTable is WeaponRecord)
        {
            return ItemType.weapon;
        }
        else if (itemTable is ArmorRecord)
        {
            return ItemType.armor;
        }
        else if (itemTable is ShieldRecord)
        {
            return ItemType.shield;
        }
        else if (itemTable is HelmetRecord)
        {
            return ItemType.helmet;
        }
        else if (itemTable is NecklaceRecord)
        {
            return ItemType.necklace;
        }
        else if (itemTable is RingRecord)
        {
            return ItemType.ring;
        }

        return ItemType.weapon;
    }
}
