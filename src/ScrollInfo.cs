using UnityEngine;

/// <summary>
/// A scroll sold in the pub for diamonds: its id, its price and its icon (sprite "scroll_heal",
/// "scroll_meteor"). Name and description are static text lookups.
/// </summary>
public class ScrollInfo
{
    public ScrollInfo(ScrollId id, int price)
    {
        this.id = id;
        this.price = price;
        this.icon = Rsc.GetSprite("scroll_" + KeyName(id));
    }

    public ScrollId id { get; private set; }
    public int price { get; private set; }
    public Sprite icon { get; private set; }

    public static string GetName(ScrollId id)
    {
        return Lang.Get("scroll_name_" + KeyName(id));
    }

    public static string GetDescription(ScrollId id)
    {
        return Lang.Get("scroll_description_" + KeyName(id));
    }

    // Heal -> "heal", Meteor -> "meteor".
    private static string KeyName(ScrollId id)
    {
        return id.ToString().ToLower();
    }
}
