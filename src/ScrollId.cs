/// <summary>
/// Scroll ids 300 and 310, equal to InfoType's Scroll_ keys.
/// </summary>
public enum ScrollId{
	Heal = 300,
	Meteor = 310,
}
