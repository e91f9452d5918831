/*
 * Holds the data for one hero skin: its id, spec bonus, prices and sprite placement values. Static
 * helpers load the skin's icon and animators by paths built from the id. The icon is loaded once
 * in the constructor. The name and price strings are worked out each time they are read.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SkinInfo
{
    public int id { get; private set; }
    public Sprite icon { get; private set; }
    /// <summary>
    /// Looked up through Lang on every read, so it follows the current language.
    /// </summary>
    public string name { get { return GetSkinName(id); } }

    public SkinSpec specType { get; private set; }
    public int specVal1 { get; private set; }
    public float specVal2 { get; private set; }

    public WealthType wealthType { get; private set; }
    public int wealthPrice { get; private set; }
    public int moneyPrice { get; private set; }

    public Vector2 scale { get; private set; }
    public Vector2 pos { get; private set; }
    public Vector2 ui_scale { get; private set; }
    public Vector2 ui_pos { get; private set; }

    public string WealthPriceString { get { return Util.GetWealthString(wealthPrice); } }
    public string MoneyPriceString { get { return Util.GetMoneyString(moneyPrice); } }


    public SkinInfo(int id, WealthType wealthType, int wealthPrice, int moneyPrice,
        SkinSpec specType, int specVal1, float specVal2,
        Vector2 scale, Vector2 pos, Vector2 ui_scale, Vector2 ui_pos)
    {
        this.id = id;
        // Loaded once here, so a sprite that is added later is not picked up by an existing
        // instance.
        this.icon = GetSkinIcon(id);

        this.specType = specType;
        this.specVal1 = specVal1;
        this.specVal2 = specVal2;

        this.wealthType = wealthType;
        this.wealthPrice = wealthPrice;
        this.moneyPrice = moneyPrice;

        this.scale = scale;
        this.pos = pos;
        this.ui_scale = ui_scale;
        this.ui_pos = ui_pos;
    }


    public static Sprite GetSkinIcon(int id)
    {
        // D2 pads the id to at least two digits: id 7 gives "skin07", and id 123 gives "skin123".
        string path = string.Format("skin{0:D2}", id);
        Sprite icon = Rsc.GetSprite(path);
        return icon;
    }

    private static string GetSkinName(int id)
    {
        string key = string.Format("skin_name_{0}", id);
        return Lang.Get(key);
    }

    public static RuntimeAnimatorController GetHeroSkinUIAnimator(int skinId)
    {
        string path = string.Format("HeroSkinAnimator/skin{0:D2}_ui_anim", skinId);
        // The result is null if nothing is found at the path or if the asset is not a
        // RuntimeAnimatorController.
        RuntimeAnimatorController animCon = Resources.Load(path) as RuntimeAnimatorController;
        return animCon;
    }

    public static RuntimeAnimatorController GetHeroSkinAnimator(int skinId)
    {
        string path = string.Format("HeroSkinAnimator/skin{0:D2}_anim", skinId);
        RuntimeAnimatorController animCon = Resources.Load(path) as RuntimeAnimatorController;
        return animCon;
    }
}
