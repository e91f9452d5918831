/*
 * Helpers shared by the scenes and popups: scene loading and quitting, the look of wealth amounts
 * and prices, the text keys and sprites of items, boxes and grades, rounding, screen-to-world
 * conversion, blinking, returning pooled objects, cooltimes, the dungeon list, the owned skins'
 * bonus and the review-request state (kept in PlayerPrefs).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Util
{
    /// <summary>
    /// The member names are the scene names.
    /// </summary>
    public enum SceneType
    {
        Main,
        Game,
    }

    #region App

    public static void LoadScene(SceneType sceneType)
    {
        SceneManager.LoadScene(sceneType.ToString());
    }

    public static void QuitApplication()
    {
        Application.Quit();
    }

    #endregion

    #region Wealth

    /// <summary>
    /// Thousands separated by commas: 1234567 gives "1,234,567". Zero gives an empty text (the
    /// game's labels show nothing for a zero amount, see GameOverPopup.ShowLabelAnimation).
    /// </summary>
    public static string GetWealthString(int value)
    {
        return value.ToString("#,###", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Real-money prices are kept in cents: 499 gives "$4.99".
    /// </summary>
    public static string GetMoneyString(int price)
    {
        return string.Format(CultureInfo.InvariantCulture, "${0:0.00}", price / 100m);
    }

    public static string GetLackOfWealthString(WealthType wealthType)
    {
        switch (wealthType)
        {
            case WealthType.gold:
                return Lang.Get("common_floating_lack_of_gold");
            case WealthType.dia:
                return Lang.Get("common_floating_lack_of_diamond");
            case WealthType.soulstone:
                return Lang.Get("common_floating_lack_of_soulstone");
            default:
                return string.Empty;
        }
    }

    public static Color GetWealthFontColor(WealthType wealthType)
    {
        switch (wealthType)
        {
            case WealthType.gold:
                return Const.CustomColor.goldFontColor;
            case WealthType.dia:
                return Const.CustomColor.diaFontColor;
            case WealthType.soulstone:
                return Const.CustomColor.soulstoneFontColor;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Sprites "icon_gold", "icon_dia" and "icon_soulstone".
    /// </summary>
    public static Sprite GetWealthIcon(WealthType wealthType)
    {
        return Rsc.GetSprite("icon_" + wealthType.ToString());
    }

    public static bool HasEnoughWealth(WealthType wealthType, int amount)
    {
        switch (wealthType)
        {
            case WealthType.gold:
                return (int)Data.Gold >= amount;
            case WealthType.dia:
                return (int)Data.Diamond >= amount;
            case WealthType.soulstone:
                return (int)Data.Soulstone >= amount;
            default:
                return false;
        }
    }

    /// <summary>
    /// Counts the label from fromValue to toValue over floatingDuration seconds. A textGrowUpEffect
    /// above 0 also grows the label by that share of its size and back meanwhile. With
    /// isIndependentUpdate the count ignores Time.timeScale. nextWhat runs when the count ends.
    /// </summary>
    public static void ShowWealthChangeAnimation(Text label, int fromValue, int toValue, float floatingDuration = 1f, float textGrowUpEffect = 0f, bool isIndependentUpdate = false, Action nextWhat = null)
    {
        int shownValue = fromValue;
        label.text = GetWealthString(fromValue);

        DOTween.To(() => shownValue, x => { shownValue = x; label.text = GetWealthString(x); }, toValue, floatingDuration)
            .SetUpdate(isIndependentUpdate)
            .OnComplete(() =>
            {
                if (nextWhat != null)
                {
                    nextWhat();
                }
            });

        if (textGrowUpEffect > 0f)
        {
            Vector3 scale = label.transform.localScale;
            Sequence seq = DOTween.Sequence();
            seq.Append(label.transform.DOScale(scale * (1f + textGrowUpEffect), floatingDuration * 0.5f));
            seq.Append(label.transform.DOScale(scale, floatingDuration * 0.5f));
            seq.SetUpdate(isIndependentUpdate);
        }
    }

    #endregion

    #region Numbers

    /// <summary>
    /// Rounds to the nearest int, so 29.999998 (float error of 30) gives 30.
    /// </summary>
    public static int Float2Int(float value)
    {
        return Mathf.RoundToInt(value);
    }

    public static int Double2Int(double value)
    {
        return (int)Math.Round(value);
    }

    #endregion

    #region Screen

    /// <summary>
    /// The game is laid out for a 1280 x 720 screen at 100 pixels per world unit.
    /// </summary>
    private const float DesignWidth = 1280f;
    private const float PixelsPerUnit = 100f;

    /// <summary>
    /// Design pixels to world units along x, for the main camera: the design width always fills
    /// the screen width.
    /// </summary>
    public static float px2wd_x(int px)
    {
        float worldWidth = 2f * Camera.main.orthographicSize * Screen.width / Screen.height;
        return px * worldWidth / DesignWidth;
    }

    /// <summary>
    /// Half the visible height that keeps the whole design width on screen: 3.6 on a 16:9 screen.
    /// </summary>
    public static float CalcOrthographicSize(Camera camera)
    {
        float halfWorldWidth = DesignWidth / PixelsPerUnit * 0.5f;
        return halfWorldWidth * Screen.height / Screen.width;
    }

    #endregion

    #region Blink

    public static void InitBlink(SpriteRenderer renderer)
    {
        Color color = renderer.color;
        color.a = 1f;
        renderer.color = color;
    }

    /// <summary>
    /// Fades the renderer to the blink alpha and back count times, each half taking interval.
    /// </summary>
    public static void Blink(SpriteRenderer renderer, float interval, int count)
    {
        Sequence seq = DOTween.Sequence();
        for (int i = 0; i < count; i++)
        {
            seq.Append(renderer.DOFade(Const.Animation.blinkColor.a, interval));
            seq.Append(renderer.DOFade(1f, interval));
        }
    }

    #endregion

    #region Pool

    /// <summary>
    /// A pooled object goes back to its pool by being deactivated; PoolMgr hands out inactive ones.
    /// </summary>
    public static void DestroyPooledObject(GameObject obj)
    {
        obj.SetActive(false);
    }

    public static void ClearPooledChildren(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            DestroyPooledObject(parent.GetChild(i).gameObject);
        }
    }

    #endregion

    #region Items

    /// <summary>
    /// Sprite named like the item's text key: weapon 105 gives "weapon05", armor 212 "armor12".
    /// </summary>
    public static Sprite GetItemSprite(ItemType itemType, int itemId)
    {
        return Rsc.GetSprite(string.Format("{0}{1:D2}", itemType, itemId % 100));
    }

    /// <summary>
    /// The grade plate also used by InventoryItemView: "equip_item_common", "_rare", "_epic".
    /// </summary>
    public static Sprite GetItemBgSprite(GradeType grade)
    {
        return Rsc.GetSprite("equip_item_" + grade.ToString().ToLower());
    }

    /// <summary>
    /// "grade_common", "grade_rare", "grade_epic".
    /// </summary>
    public static string GetGradeStringId(GradeType grade)
    {
        return "grade_" + grade.ToString().ToLower();
    }

    /// <summary>
    /// "wood_box", "silver_box", "gold_box".
    /// </summary>
    public static string GetBoxStringId(BoxType boxType)
    {
        return boxType.ToString() + "_box";
    }

    /// <summary>
    /// "equip_weapon", "equip_armor", ... "equip_ring".
    /// </summary>
    public static string GetItemStringId(ItemType itemType)
    {
        return "equip_" + itemType.ToString();
    }

    #endregion

    #region Cooltime, dungeons, skins

    /// <summary>
    /// Seconds left of a cooltime that started at lastTime (UTC), 0 once it has passed.
    /// </summary>
    public static long GetRemainCooltime(DateTime lastTime, long cooltimeSeconds)
    {
        long passed = (long)(DateTime.UtcNow - lastTime).TotalSeconds;
        return Math.Max(cooltimeSeconds - passed, 0L);
    }

    /// <summary>
    /// One entry per dungeon, in Data's order (by boss id). A dungeon opens once its stage is
    /// cleared; the cooltime is what is left since its last clear (0 if never cleared).
    /// </summary>
    public static List<DungeonInfo> GetDungeonInfos()
    {
        var infos = new List<DungeonInfo>();
        foreach (DungeonRecord record in Data.GetDungeonRecords())
        {
            DungeonInfo clear = Data.GetClearDungeonInfo(record.id);
            int cooltime = clear != null ? clear.cooltime : 0;
            bool unlocked = (int)Data.TargetStage > record.stageNum;
            string bossName = Lang.Get(Data.GetBoss(record.bossId).stringId);
            infos.Add(new DungeonInfo(record.id, cooltime, unlocked, bossName, record.rewardGold, record.rewardDiamond));
        }
        return infos;
    }

    /// <summary>
    /// Sums the bonus of every owned skin of that spec: a flat amount and a rate.
    /// </summary>
    public static void GetSkinSpecValues(SkinSpec spec, out int amount, out float rate)
    {
        amount = 0;
        rate = 0f;
        foreach (SkinInfo skin in Const.skinInfos)
        {
            if (skin.specType == spec && Data.IsOwnSkin(skin.id))
            {
                amount += skin.specVal1;
                rate += skin.specVal2;
            }
        }
    }

    #endregion

    #region Review request

    private const string ReviewConditionKey = "review_condition";
    private const string ReviewCompletedKey = "review_completed";

    /// <summary>
    /// True when a review was earned (a key quest was completed) and the player has not reviewed
    /// yet.
    /// </summary>
    public static bool AbleToReviewRequest()
    {
        return PlayerPrefs.GetInt(ReviewConditionKey, 0) == 1 && PlayerPrefs.GetInt(ReviewCompletedKey, 0) == 0;
    }

    public static void SetReviewRequestConditionSatisfied(bool satisfied)
    {
        PlayerPrefs.SetInt(ReviewConditionKey, satisfied ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void SetReviewCompleted()
    {
        PlayerPrefs.SetInt(ReviewCompletedKey, 1);
        PlayerPrefs.Save();
    }

    #endregion
}
