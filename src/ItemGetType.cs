/// <summary>
/// Ways an item is obtained, numbered from 1, with Test at 1000.
/// </summary>
public enum ItemGetType
{
    BaseItem = 1,
    Gold = 2,
    Diamond = 3,
    Test = 1000
}
