/// <summary>
/// Equipment kinds 1000 to 1005, equal to InfoType's Equip keys.
/// </summary>
public enum ItemType
{
	weapon = 1000,
	armor,
	helmet,
	shield,
	necklace,
	ring,
}
