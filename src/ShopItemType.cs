/// <summary>
/// Shop products: diamond packs 1 to 6, gold packs 1001 to 1003.
/// </summary>
public enum ShopItemType
{
	dia01 = 1,
	dia02 = 2,
	dia03 = 3,
	dia04 = 4,
	dia05 = 5,
	dia06 = 6,

	gold01 = 1001,
	gold02 = 1002,
	gold03 = 1003,
}
