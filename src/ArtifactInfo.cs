/*
 * Maps each artifact id to an icon sprite, a localized name and a description showing the effect
 * at the current and next level. An instance stores its id and loads the icon once, in the
 * constructor. Name and description are static lookups.
 */
using UnityEngine;
/// <summary>
/// 유물 정보
/// </summary>
public class ArtifactInfo
{
    public ArtifactInfo(ArtifactId id)
    {
        this.id = id;
        this.icon = GetIconSprite(id);
    }


    public          ArtifactId      id          { get; private set; }
    public          Sprite          icon        { get; private set; }


    /// <summary>
    /// For ids outside the three handled cases the resource name stays empty, so no sprite load is
    /// attempted and null is returned.
    /// </summary>
    private static Sprite GetIconSprite(ArtifactId id)
    {
        string resourcesName = string.Empty;
        switch (id)
        {
            case ArtifactId.BossHpDown:
                resourcesName = "artifact01";
                break;
            case ArtifactId.BossDamageDown:
                resourcesName = "artifact02";
                break;
            case ArtifactId.AutoAttackSpeedUp:
                resourcesName = "artifact03";
                break;
        }
        if (!string.IsNullOrEmpty(resourcesName))
        {
            return Rsc.GetSprite(resourcesName);
        }
        return null;
    }


    public static string GetName(ArtifactId id)
    {
        string langStrId = string.Empty;
        switch (id)
        {
            case ArtifactId.BossHpDown:
                langStrId = "artifact_name_boss_hp_down";
                break;
            case ArtifactId.BossDamageDown:
                langStrId = "artifact_name_boss_damage_down";
                break;
            case ArtifactId.AutoAttackSpeedUp:
                langStrId = "artifact_name_hero_attack_speed_up";
                break;
        }
        // Ids outside the switch pass an empty key to Lang.Get.
        return Lang.Get(langStrId);
    }

    public static string GetDescription(ArtifactId id, int level)
    {
        switch (id)
        {
            case ArtifactId.BossHpDown:
                return CreateDescription("artifact_description_boss_hp_down", id, level);

            case ArtifactId.BossDamageDown:
                return CreateDescription("artifact_description_boss_damage_down", id, level);

            case ArtifactId.AutoAttackSpeedUp:
                return CreateDescription("artifact_description_hero_attack_speed_up", id, level);


            default:
                return string.Empty;
        }
    }
    private static string CreateDescription(string descriptionStringId, ArtifactId id, int level)
    {
        // Both values come from Calc. At level 0 or below the current value shows "-", and at the
        // max level the next value shows "-". Values are formatted as percentages with at most one
        // decimal, so 0.125 becomes "12.5 %".
        float currnetValue = Calc.GetArtifactValue(id, level);
        float nextValue = Calc.GetArtifactValue(id, level + 1);
        string currnetText = level <= 0 ? "-" : currnetValue.ToString("0.# %");
        string nextText = level >= Calc.GetArtifactMaxLevel(id) ? "-" : nextValue.ToString("0.# %");
        // The layout is the description, a blank line, then one line for the current value and one
        // for the next, each as "label : value".
        return string.Format
        (
            "{0}\n\n{1} : {2}\n{3} : {4}",
            Lang.Get(descriptionStringId),
            Lang.Get("common_current_level"), currnetText,
            Lang.Get("common_next_level"), nextText
        );
    }
}
