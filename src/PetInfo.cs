using UnityEngine;

/// <summary>
/// A pet sold in the pub: its id and its icon (sprite "pet01" .. "pet13", after the id). Name and
/// description are static text lookups; the description shows the pet's value (a share of the
/// hero's damage, from Calc) at the given level and the next.
/// </summary>
public class PetInfo
{
    public PetInfo(PetId id)
    {
        this.id = id;
        this.icon = Rsc.GetSprite(string.Format("pet{0:D2}", (int)id));
    }

    public PetId id { get; private set; }
    public Sprite icon { get; private set; }

    public static string GetName(PetId id)
    {
        // Target1 -> "pet_name_target1".
        return Lang.Get("pet_name_" + id.ToString().ToLower());
    }

    public static string GetDescription(PetId id, int level)
    {
        string descriptionStringId = IsSplash(id) ? "pet_splash_description" : "pet_target_description";

        // Same layout as ArtifactInfo: the description, a blank line, then the value at this level
        // ("-" before the pet is bought) and at the next ("-" at the max level).
        float currentValue = Calc.GetPetValue(id, level);
        float nextValue = Calc.GetPetValue(id, level + 1);
        string currentText = level <= 0 ? "-" : currentValue.ToString("0.# %");
        string nextText = level >= Calc.GetPetMaxLevel(id) ? "-" : nextValue.ToString("0.# %");
        return string.Format
        (
            "{0}\n\n{1} : {2}\n{3} : {4}",
            Lang.Get(descriptionStringId),
            Lang.Get("common_current_level"), currentText,
            Lang.Get("common_next_level"), nextText
        );
    }

    private static bool IsSplash(PetId id)
    {
        return id == PetId.Splash1 || id == PetId.Splash2 || id == PetId.Splash3;
    }
}
