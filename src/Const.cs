/*
 * Holds the game's fixed tuning data in one static class: plain constants grouped into nested
 * classes, plus lookup lists and dictionaries that the static constructor fills the first time
 * Const is used. That constructor adds buff values, default item ids, and scroll, pet, artifact
 * and skin entries. It then builds one TowerFloorInfo per floor from 1 to
 * TowerFloorInfo.lastFloor, reading the towerRewardType and towerMap arrays, which C# initialises
 * before the constructor body runs. The Find and Get methods read these lists afterwards, box
 * grade lists are built on first request and cached, and the converter methods cast between enums
 * that share numbering.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Const
{
    /* default value */
    public static class DefaultDBValue
    {
        public const int Gold = 200;
        public const int Diamond = 10;
        public const int Soulstone = 0;
        public const int TargetStage = 1;
        public const int SelectedStage = 1;
        
        public const int StatLevel = 0;
        
        public const int ScrollCount = 1;

        public const int PetLevel = 0;
        public const int ArtifactLevel = 0;
        public const int EquippedPetId = int.MinValue;

        public const string ClearFloors = "";
        
        public const int InUseSkinId = 0;

        public const float BgmVolume = 0.5f;
        public const float SoundVolume = 0.5f;

        public const bool AutoAttackOn = false;

        public const bool GameSpeedUpOn = false;
        public const int GameSpeedUpRemainTime = 0;
    }

    /* Buff */
    public static readonly Dictionary<BuffType, float> buffValues = new Dictionary<BuffType, float>();

    /* Setting */
    public static class Setting
    {
        /// <summary>
        /// Unlike a const, an expression-bodied property is evaluated on each read rather than
        /// copied into callers at compile time; it yields 2, against NormalGameSpeed of 1.
        /// </summary>
        public static int SpeedUpGameSpeed => 2;

        public const bool useDBSecurity = true;
        public const bool useTestDBSecurity = false;

        public const string encryptionPassword = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        public const string encryptionSalt = "ENCRYPTION_SALT_PLACEHOLDER";

        public const int ObscuredIntCryptoKey = 536439224;

        public const int rewardAdMultiplication = 2;

        /// <summary>
        /// One billion is under half of int.MaxValue (2,147,483,647), so adding two amounts that
        /// are each at or below this cap still fits in an int.
        /// </summary>
        public const int maxGold = 1000000000;

        public const int GameSpeedUpTime = 1200;
        public const int GameSpeedUpDiaCost = 2;

        public const int NormalGameSpeed = 1;

        public static float GetCryptoKeyRandomizePeriod()
        {
            // The float overload of Random.Range includes both ends, so each call returns a fresh
            // value anywhere from 1 to 10.
            return UnityEngine.Random.Range(1f, 10f);
        }
    }

    /* Sort Layer */
    public static class sortingLayer
    {
        public const string bg = "bg";
        public const string enemy = "enemy";
        public const string hero = "hero";
        public const string effect = "effect";
    }

    /* Enemy */
    public static class Enemy
    {
        public const int maxCount = 20;

        public const float BossMissileSpeed = 2;
    }

    public enum BossState
    {
        Idle,
        Move,
        Attack,
        Run,
        Summon,
        Shoot,
        Shield,
        Recover,
        FlashRecover,
        Flash,
        /// <summary>
        /// Length stays last, so (int)BossState.Length equals the number of real states (10); a new
        /// state added before it keeps that count correct.
        /// </summary>
        Length
    }

    /* Attack */
    public static class Attack
    {
        public static float AutoAttackPeriod => 0.33f;

        public const float PushDelay = 0.1f;
        public const float PushDuration = 0.2f;
        public const float PushDistance = 2.5f;
        public const float PushCooltime = 2f;

        public const float SkillPushDuration = 0.1f;
        public const float SkillPushDistance = 0.1f;
        public const float SkillCooltime = 2f;

        public const float AttackCooltime_Short = 0.3f;
        public const float AttackCooltime_Mid = 0.4f;
        public const float AttackCooltime_Long = 0.5f;

        public const float HpDecrementRatioForSkill = 0.05f;

        public const float MissileSpeed = 10;
        public const int MissilePassCount = int.MaxValue;
        public const float MissileDistance = float.MaxValue;
    }

    /* Item */
    public const int OptionCardCount = 3;
    
    /* Hero */
    public static class Hero
    {
        public const float X = 160;
        public const float MoveDuration = 2f;
        public const float MoveDistance = 7.5f;

        public const int MinSufferDamage = 1;
        
        public const float BloodSuckingRatio = 1;
    }

    public const float ShieldRecoveryPeriod = 1;

    public const float ShieldRestoreDuration = 5;

    public static readonly Color shieldRestoreGaugeColor = new Color(1, 1, 1, 0.3f);

    public const float AutoSkipDuration = 2f;

    /* Item */
    public const int EmptyItemId = -1;
    public const int DefaultItemId = 1;

    public static readonly Dictionary<ItemType, int> defaultItemIds = new Dictionary<ItemType, int>();

    /* Scroll */
    public static class Scroll
    {
        public const int MeteorAttackCount = 4;
        /// <summary>
        /// 2.5f is a float, so this is float division and evaluates to 0.4.
        /// </summary>
        public const float MeteorAttackPeriod = 1 / 2.5f;

        public const float MeteorDamageRatioForEnemyPerAttack = 0.5f;
        public const float MeteorDamageRatioForBossPerAttack = 0.025f;
    }
    
    public static readonly List<ScrollInfo> scrollInfos = new List<ScrollInfo>();

    /* Pet */
    public static readonly List<PetInfo> petInfos = new List<PetInfo>();

    /* Artifact */
    public static readonly List<ArtifactInfo> artifactInfos = new List<ArtifactInfo>();

    /* Stage */
    public static class Stage
    {
        public const int SuccessiveStageCountPerBg = 10;
        public const int TotalBgCount = 5;
        public const int SuccessiveStageCountPerEnemyBaseId = 6;
        public const int RealBossAppearStagePeriod = 10;
        public const int MediumBossCountPerStage = 2;
        public const float GapBeetweenMediumBosses = 2;
        /// <summary>
        /// Vector2.one * 1.5f gives (1.5, 1.5); a Vector2 cannot be a const, so it is a static
        /// readonly field.
        /// </summary>
        public static readonly Vector2 MediumBossScale = Vector2.one * 1.5f;
        public const float MediumBossDamageRatio = 2;
        public const float MediumBossHpRatio = 8;
        public const float MediumBossGoldRatio = 10;
        public const float BombMonsterDamageRatio = 0.2f;
        public const float golbinTreasureAppearProbabilityPerWave = 0.5f;
        public const float EnemySpawnSpeed = 1;

        public const float StageModeGameStartDelay = 1.5f;

        public const int RewardDiamond = 1;
    }

    /* soul tower */
    public static class SoulTower
    {
        /// <summary>
        /// The reward branches in the static constructor stop at floor 200; a floor beyond that
        /// would fall through every branch and keep gold, a value of 0 and a requirement of 0.
        /// </summary>
        public const int TopFloor = 200;
        public const int SuccessiveFloorCount = 10;
        public const int MaxPushBuffCount = 5;
        public const int OpenStage = 10;
    }

    /* skin */
    public static readonly List<SkinInfo> skinInfos = new List<SkinInfo>();

    /* floating text */
    public static class FloatingText
    {
        public const float NotiDuration = 1;
        public const float NotiMoveY = 200;

        public const float DamageDuration = 0.5f;
        public const float DamageMoveY = 60;

        public const float GoldDuration = 0.5f;
        public const float GoldMoveY = 20;

        /// <summary>
        /// Each channel is divided by 255f, a float, so it lands in Unity's 0 to 1 colour range;
        /// dividing by the int 255 would truncate every channel to 0.
        /// </summary>
        public static readonly Color goldColor = new Color(214 / 255f, 164 / 255f, 101 / 255f);
    }

    /* animation */
    public static class Animation
    {
        public const string Hit = "Damaged";

        public const float CbtDuration = 1; // cbt - cast before time

        public const float PopupOpenDelay = 1;
        public const float DefaeatPopupOpenDelay = 2;

        public const float CardRotationDuration = 0.5f;
        public const float CardPopupCloseBeforeDelay = 1.5f;
        public const float CardPopupCloseAfterDelay = 0.2f;

        public const float BuffApplyDuration = 0.5f;

        public const float CameraMoveDuration = 2;

        public const float BlinkHalfDuration = 0.05f;
        public const int BlinkCount = 5;
        public static readonly Color blinkColor = new Color(1, 1, 1, 0.3f);

        public const float InventoryScrollDuration = 0.5f;

        public const float OpenedItemMarkingDuration = 1;

        public const float DiamondAdFlyEffectDelay = 0.5f;
        public const float BuyGoldFlyEffectDelay = 0.1f;
        public const float FlyEffectDurationMin = 0.5f;
        public const float FlyEffectDurationMax = 1.5f;

        public const float BossWarningDuration = 2f;
    }

    /* tower floor */
    public static readonly List<TowerFloorInfo> towerFloorInfos = new List<TowerFloorInfo>();
    /// <summary>
    /// Enemy wave indices for floors that are not multiples of ten. The row is (floor / 10) % 3 and
    /// the column is floor % 10 - 1, so each row needs exactly 9 entries. Floor 23: row 2 % 3 = 2,
    /// column 2, giving 30.
    /// </summary>
    public static readonly int[][] towerMap = new int[][]
    {
        new int[] { 4, 17, 10, 27, 7, 20, 24, 10, 30},
        new int[] { 7, 10, 17, 20, 27, 30, 17, 20, 10},
        new int[] { 17, 7, 30, 27, 10, 20, 30, 17, 7},
    };
    /// <summary>
    /// Reward kind per floor, indexed by (floor - 1) % 10, so each row needs 10 entries. Row 0
    /// serves floors 1–20, row 1 floors 21–50, row 2 floors 51–100 and row 3 floors 101–200.
    /// </summary>
    public static readonly WealthType[][] towerRewardType = new WealthType[][]
    {
        new WealthType[] { WealthType.gold, WealthType.gold, WealthType.dia, WealthType.dia, WealthType.soulstone, WealthType.dia, WealthType.dia, WealthType.soulstone, WealthType.soulstone, WealthType.soulstone },
        new WealthType[] { WealthType.gold, WealthType.gold, WealthType.dia, WealthType.dia, WealthType.soulstone, WealthType.dia, WealthType.dia, WealthType.soulstone, WealthType.soulstone, WealthType.soulstone },
        new WealthType[] { WealthType.soulstone, WealthType.soulstone, WealthType.dia, WealthType.soulstone, WealthType.soulstone, WealthType.gold, WealthType.dia, WealthType.soulstone, WealthType.soulstone, WealthType.soulstone },
        new WealthType[] { WealthType.soulstone, WealthType.soulstone, WealthType.soulstone, WealthType.soulstone, WealthType.dia, WealthType.soulstone, WealthType.soulstone, WealthType.soulstone, WealthType.gold, WealthType.dia },
    };
    
    /* Shop */
    public static class Shop
    {
        public static readonly List<ShopItemInfo> items = new List<ShopItemInfo>();

        /// <summary>
        /// Runs on first access to Shop, separately from Const's own static constructor, so items
        /// is filled before GetShopItemInfo can search it.
        /// </summary>
        static Shop()
        {
            items.Add(new ShopItemInfo(ShopItemType.dia01, 99, 100));
            items.Add(new ShopItemInfo(ShopItemType.dia02, 499, 525));
            items.Add(new ShopItemInfo(ShopItemType.dia03, 899, 990));
            items.Add(new ShopItemInfo(ShopItemType.dia04, 1899, 2500));
            items.Add(new ShopItemInfo(ShopItemType.dia05, 2899, 4300));
            items.Add(new ShopItemInfo(ShopItemType.dia06, 5899, 10000));
            items.Add(new ShopItemInfo(ShopItemType.gold01, 10, 5000));
            items.Add(new ShopItemInfo(ShopItemType.gold02, 100, 60000));
            items.Add(new ShopItemInfo(ShopItemType.gold03, 1000, 725000));
        }

        public static ShopItemInfo GetShopItemInfo(ShopItemType itemType)
        {
            // List.Find returns the first match, or the default of ShopItemInfo when no entry has
            // that type; each type is added only once above.
            return items.Find(x => x.itemType.Equals(itemType));
        }
    }

    /* UI */
    public static class CustomColor
    {
        public static readonly Color transparent = new Color(1, 1, 1, 0);
        public static readonly Color silhouette = UnityEngine.Color.black;
        public static readonly Color CommonGrade = new Color(0.667f, 0.667f, 0.667f);
        public static readonly Color RareGrade = new Color(255f / 255f, 94f / 255f, 0 / 255f);
        public static readonly Color EpicGrade = new Color(255f / 255f, 206f / 255f, 79f / 255f);
        public static readonly Color enhanceItem = UnityEngine.Color.green;
        public static readonly Color heroSpecValue = new Color(251f / 255, 185f / 255f, 80f / 255f);

        public static readonly Color diaFontColor = new Color(127 / 255f, 195 / 255f, 252 / 255f);
        public static readonly Color goldFontColor = new Color(248 / 255f, 234 / 255f, 129 / 255f);
        public static readonly Color soulstoneFontColor = new Color(233 / 255f, 114 / 255f, 249 / 255f);
        public static readonly Color moneyFontColor = new Color(183 / 255f, 159 / 255f, 139 / 255f);

        public static readonly Color commonPopupBtnFontColor = new Color(255 / 255f, 221 / 255f, 150 / 255f);

        public static readonly Color gameSceneToggleOnFontColor = new Color(0.921f, 0.807f, 0.682f);
        public static readonly Color gameSceneToggleOffFontColor = new Color(0.584f, 0.584f, 0.584f);

        /// <summary>
        /// These aliases read moneyFontColor and enhanceItem, which are declared earlier. Static
        /// initialisers run in text order, so moving these lines above their sources would copy
        /// still-unset colours.
        /// </summary>
        public static readonly Color questInProgress = moneyFontColor;
        public static readonly Color questReceivedReward = enhanceItem;

        public static readonly Color RewardReceivedTowerFloorFont = UnityEngine.Color.gray;
        public static readonly Color RewardReceivedTowerFloorIcon = new Color(0.2f, 0.2f, 0.2f);
    }

    /// <summary>
    /// Runs once, before any Const static member is first used and after every Const field
    /// initialiser. List positions depend on the order of the Add calls, for example
    /// towerFloorInfos[floor - 1]. Dictionary.Add throws on a duplicate key, and an exception here
    /// surfaces as a TypeInitializationException on every later use of Const.
    /// </summary>
    static Const()
    {
        /* Buff */
        buffValues.Add(BuffType.Attack, 0.2f);
        buffValues.Add(BuffType.Defense, 0.2f);
        buffValues.Add(BuffType.Gold, 0.5f);
        buffValues.Add(BuffType.Heal, 1.0f);
        buffValues.Add(BuffType.Bloodsucking, 0.5f);
        buffValues.Add(BuffType.Push, 0.2f);

        /* default item */
        defaultItemIds.Add(ItemType.weapon, 101);
        defaultItemIds.Add(ItemType.armor, 201);
        defaultItemIds.Add(ItemType.helmet, 301);
        defaultItemIds.Add(ItemType.shield, 401);
        defaultItemIds.Add(ItemType.necklace, 501);
        defaultItemIds.Add(ItemType.ring, 601);

        /* Scroll */
        scrollInfos.Add(new ScrollInfo(ScrollId.Heal, 3));
        scrollInfos.Add(new ScrollInfo(ScrollId.Meteor, 1));

        /* Pet */
        petInfos.Add(new PetInfo(PetId.Target1));
        petInfos.Add(new PetInfo(PetId.Target2));
        petInfos.Add(new PetInfo(PetId.Target3));
        petInfos.Add(new PetInfo(PetId.Splash1));
        petInfos.Add(new PetInfo(PetId.Splash2));
        petInfos.Add(new PetInfo(PetId.Splash3));

        /* Artifact */
        artifactInfos.Add(new ArtifactInfo(ArtifactId.BossHpDown));
        artifactInfos.Add(new ArtifactInfo(ArtifactId.BossDamageDown));
        artifactInfos.Add(new ArtifactInfo(ArtifactId.AutoAttackSpeedUp));

        /* Skin */
        // origin
        skinInfos.Add(new SkinInfo(0, WealthType.dia, 0, 0, SkinSpec.None, 0, 0, Vector2.one * 6, Vector2.zero, Vector2.one * 5, new Vector2(0, 0)));
        // Skin entries sit in tier groups, not in id order. FindSkinInfo searches by id, and ids 0
        // to 22 each appear once; if an id were repeated, the first entry would win.
        skinInfos.Add(new SkinInfo(1, WealthType.dia, 10, 0, SkinSpec.None, 0, 0, Vector2.one * 6, Vector2.zero, Vector2.one * 5, new Vector2(0, 0)));
        skinInfos.Add(new SkinInfo(2, WealthType.dia, 10, 0, SkinSpec.None, 0, 0, Vector2.one * 6, Vector2.zero, Vector2.one * 5, new Vector2(-16, 0)));
        skinInfos.Add(new SkinInfo(3, WealthType.dia, 10, 0, SkinSpec.None, 0, 0, Vector2.one * 6, Vector2.zero, Vector2.one * 5, new Vector2(-16, 0)));

        // hp1
        skinInfos.Add(new SkinInfo(5, WealthType.dia, 300, 149, SkinSpec.Hp, 80, 0.01f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-6.8f, 7.2f), new Vector2(0, 11)));
        skinInfos.Add(new SkinInfo(7, WealthType.dia, 300, 149, SkinSpec.Hp, 80, 0.01f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-7f, 7f), new Vector2(-24, 0)));
        skinInfos.Add(new SkinInfo(9, WealthType.dia, 300, 149, SkinSpec.Hp, 80, 0.01f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-7.8f, 7.8f), new Vector2(-24, 0)));
        // attack1
        skinInfos.Add(new SkinInfo(4, WealthType.dia, 500, 249, SkinSpec.Damage, 10, 0.01f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-6.8f, 7.2f), new Vector2(0, 11)));
        skinInfos.Add(new SkinInfo(6, WealthType.dia, 500, 249, SkinSpec.Damage, 10, 0.01f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 0)));
        skinInfos.Add(new SkinInfo(8, WealthType.soulstone, 80, 249, SkinSpec.Damage, 10, 0.01f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-7f, 7f), new Vector2(-24, 0)));

        // hp2
        skinInfos.Add(new SkinInfo(11, WealthType.dia, 700, 349, SkinSpec.Hp, 160, 0.02f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 0)));
        skinInfos.Add(new SkinInfo(12, WealthType.dia, 700, 349, SkinSpec.Hp, 160, 0.02f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-7f, 7f), new Vector2(-24, 0)));
        skinInfos.Add(new SkinInfo(14, WealthType.soulstone, 110, 349, SkinSpec.Hp, 160, 0.02f, new Vector2(-5f, 5f), new Vector2(0.5f, -0.2f), new Vector2(-8f, 8f), new Vector2(20, 20)));
        skinInfos.Add(new SkinInfo(16, WealthType.dia, 700, 349, SkinSpec.Hp, 160, 0.02f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 0)));
        // attack2
        skinInfos.Add(new SkinInfo(17, WealthType.dia, 900, 449, SkinSpec.Damage, 20, 0.02f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 0)));
        skinInfos.Add(new SkinInfo(10, WealthType.dia, 900, 449, SkinSpec.Damage, 20, 0.02f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 20)));
        skinInfos.Add(new SkinInfo(13, WealthType.dia, 900, 449, SkinSpec.Damage, 20, 0.02f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 0)));
        skinInfos.Add(new SkinInfo(15, WealthType.dia, 900, 449, SkinSpec.Damage, 20, 0.02f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 0)));

        // hp3
        skinInfos.Add(new SkinInfo(18, WealthType.soulstone, 210, 649, SkinSpec.Hp, 240, 0.03f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 20)));
        skinInfos.Add(new SkinInfo(20, WealthType.dia, 0, 649, SkinSpec.Hp, 240, 0.03f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-9, 9), new Vector2(-30, 40)));
        // attack3
        skinInfos.Add(new SkinInfo(19, WealthType.soulstone, 250, 749, SkinSpec.Damage, 30, 0.03f, new Vector2(5.5f, 5.5f), new Vector2(0, -0.09f), new Vector2(7, 7), new Vector2(-16, 12)));
        skinInfos.Add(new SkinInfo(21, WealthType.soulstone, 500, 849, SkinSpec.Damage, 40, 0.04f, new Vector2(-3.3f, 3.3f), new Vector2(0, -0.3f), new Vector2(-8f, 8f), new Vector2(-24, 0)));
        skinInfos.Add(new SkinInfo(22, WealthType.dia, 0, 849, SkinSpec.Damage, 40, 0.04f, new Vector2(4, 4), new Vector2(0, -0.1f), new Vector2(18, 18), new Vector2(0, 200)));
        
        /* Tower floor */
        for (int i = 1; i <= TowerFloorInfo.lastFloor; ++i)
        {
            /* wealth */
            WealthType wealth = WealthType.gold;
            // The gold and 0 defaults survive only for a floor outside every band below.
            int wealthValue = 0;

            int require = 0;

            // Position within the current block of ten floors, from 0 to 9: floor 1 gives 0, floor
            // 10 gives 9, floor 11 gives 0 again.
            int index = (i - 1) % 10;
            if (i < 21)
            {
                // i / 2 is integer division, so CeilToInt receives an already truncated whole
                // number. Floor 7 needs 3 * 20 = 60, and floor 20 needs 200.
                require = Mathf.CeilToInt(i / 2) * 20;

                wealth = towerRewardType[0][index];
                
                // Floor 1 is gold and gets 1000. Floor 10 sits at index 9, which is soulstone, and
                // gets 10 / 5 = 2.
                if (wealth.Equals(WealthType.gold)) { wealthValue = i * 1000; }
                else if (wealth.Equals(WealthType.dia)) { wealthValue = i * 2; }
                else if (wealth.Equals(WealthType.soulstone)) { wealthValue = Mathf.FloorToInt(i / 5); }
            }
            else if (i < 51)
            {
                // The second term adds 20 for every 3 floors past 21. Floor 30 needs 15 * 20 + 3 *
                // 20 = 360.
                require = (Mathf.CeilToInt(i / 2) * 20) + (Mathf.FloorToInt((i - 21) / 3) * 20);

                wealth = towerRewardType[1][index];

                if (wealth.Equals(WealthType.gold)) { wealthValue = i * 5000; }
                else if (wealth.Equals(WealthType.dia)) { wealthValue = i * 3; }
                else if (wealth.Equals(WealthType.soulstone)) { wealthValue = Mathf.FloorToInt(i / 4); }
            }
            else if (i < 101)
            {
                // The third term adds 20 for every 3 floors past 50, and is 0 at floors 51 and 52.
                // Floor 60 needs 600 + 13 * 20 + 3 * 20 = 920.
                require = (Mathf.CeilToInt(i / 2) * 20) + (Mathf.FloorToInt((i - 21) / 3) * 20) + (Mathf.FloorToInt((i - 50) / 3) * 20);

                wealth = towerRewardType[2][index];

                if (wealth.Equals(WealthType.gold)) { wealthValue = i * 10000; }
                else if (wealth.Equals(WealthType.dia)) { wealthValue = i * 5; }
                else if (wealth.Equals(WealthType.soulstone)) { wealthValue = Mathf.FloorToInt(i / 3); }
            }
            else if (i < 151)
            {
                // add grows by 100 for each block of ten floors: 100 for floors 101–110, 200 for
                // 111–120, up to (49 / 10 + 1) * 100 = 500 for 141–150.
                int add = (Mathf.FloorToInt((i - 101) / 10) + 1) * 100;
                // Floor 110 works out to 55 * 20 + 29 * 20 + 20 * 20 + 100 = 1100 + 580 + 400 +
                // 100 = 2180.
                require = (Mathf.CeilToInt(i / 2) * 20) + (Mathf.FloorToInt((i - 21) / 3) * 20) + (Mathf.FloorToInt((i - 50) / 3) * 20) + add;

                wealth = towerRewardType[3][index];

                // From floor 101 onward, the reward amount is fixed for each kind instead of
                // scaling with the floor.
                if (wealth.Equals(WealthType.gold)) { wealthValue = 1000000; }
                else if (wealth.Equals(WealthType.dia)) { wealthValue = 500; }
                else if (wealth.Equals(WealthType.soulstone)) { wealthValue = 40; }
            }
            else if (i < 201)
            {
                // add starts at 700 for floors 151–160 and rises by 200 per ten floors. For floors
                // 191–200, (200 - 151) / 10 = 4 and (4 + 1) * 200 + 500 = 1500.
                int add = (Mathf.FloorToInt((i - 151) / 10) + 1) * 200 + 500;
                require = (Mathf.CeilToInt(i / 2) * 20) + (Mathf.FloorToInt((i - 21) / 3) * 20) + (Mathf.FloorToInt((i - 50) / 3) * 20) + add;

                // Reuses row 3, the same reward pattern as floors 101–150.
                wealth = towerRewardType[3][index];

                if (wealth.Equals(WealthType.gold)) { wealthValue = 1500000; }
                else if (wealth.Equals(WealthType.dia)) { wealthValue = 600; }
                else if (wealth.Equals(WealthType.soulstone)) { wealthValue = 50; }
            }

            /* wave type */
            bool isBossWave = (i % 10 == 0);

            // bossWaveIndex holds a boss wave index on every tenth floor and a towerMap enemy wave
            // index on all other floors; both are passed to TowerFloorInfo.
            WaveType waveType;
            int bossWaveIndex;
            if (isBossWave)
            {
                waveType = WaveType.Boss;

                // require / 10 is integer division, and % 20 plus the 0-to-20 swap keep the index
                // within 1 to 20, because require is never negative. Floor 10: require 100 gives
                // index 10. Floor 20: require 200 gives 20 % 20 = 0, which becomes 20.
                bossWaveIndex = (Mathf.FloorToInt(require / 10)) % 20;
                bossWaveIndex = bossWaveIndex == 0 ? 20 : bossWaveIndex;
            }
            else
            {
                waveType = WaveType.Monster;

                // Multiples of ten never reach this branch, so i % 10 is 1 to 9 and the column
                // stays inside the 9-entry rows. Floor 5 reads row 0, column 4, giving 7.
                int map_index_row = Mathf.FloorToInt(i / 10) % 3;
                int map_index_col = (i % 10) - 1;

                bossWaveIndex = towerMap[map_index_row][map_index_col];
            }

            /* Tower Floor Info */
            TowerFloorInfo towerFloorInfo = new TowerFloorInfo(i, wealth, wealthValue, waveType, bossWaveIndex, require);
            // Floors are appended in order starting at 1, which is what lets FindTowerFloorInfo
            // read index floor - 1.
            towerFloorInfos.Add(towerFloorInfo);
        }
    }

    /* value func */
    public static ScrollInfo FindScrollInfo(ScrollId id)
    {
        // These Find methods do a linear search and return the first entry with the given id, or
        // the element type's default when none matches.
        return scrollInfos.Find(x => x.id.Equals(id));
    }

    public static PetInfo FindPetinfo(PetId id)
    {
        return petInfos.Find(x => x.id.Equals(id));
    }

    public static ArtifactInfo FindArtifactInfo(ArtifactId id)
    {
        return artifactInfos.Find(x => x.id.Equals(id));
    }

    /// <summary>
    /// currentLevel matters only for pets: zero, a negative level or the omitted default of
    /// int.MinValue picks soulstone (unlock), and any level above 0 picks gold (level up), as
    /// Data.PetLevelUp charges. A type not listed in the switch falls through to gold.
    /// </summary>
    public static WealthType GetPubItemCostWealthType(PubItemType pubItemType, int currentLevel = int.MinValue)
    {
        switch (pubItemType)
        {
            case PubItemType.scroll: return WealthType.dia;
            case PubItemType.pet: return currentLevel <= 0 ? WealthType.soulstone : WealthType.gold;
            case PubItemType.artifact: return WealthType.soulstone;
        }

        return WealthType.gold;
    }

    public static SkinInfo FindSkinInfo(int skinId)
    {
        return skinInfos.Find(x => x.id.Equals(skinId));
    }

    public static TowerFloorInfo FindTowerFloorInfo(int floor)
    {
        // Floors are 1-based while the list is 0-based. Out-of-range floors, including 0 and
        // negatives, return null instead of throwing.
        int index = floor - 1;

        if (0 <= index && index < towerFloorInfos.Count)
        {
            return towerFloorInfos[index];
        }

        return null;
    }

    public static List<TowerFloorInfo> FindTowerFloorInfos(int beginFloor, int endFloor)
    {
        // Both ends are inclusive: floors 11 to 20 give start 10 and count 10. List.GetRange
        // throws when start or count is negative, or when the range runs past the end of the list,
        // for example when endFloor is beyond the last floor.
        int start = beginFloor - 1;
        int count = endFloor - beginFloor + 1;

        return towerFloorInfos.GetRange(start, count);
    }

    /// <summary>
    /// At every tier a weapon costs 1.5 times as much as other items: 3 against 2, 30 against 20,
    /// 300 against 200. An unlisted box type returns int.MaxValue, which no smaller balance can
    /// cover.
    /// </summary>
    public static int GetBoxCost(BoxType boxType, ItemType itemType)
    {
        if (boxType.Equals(BoxType.wood))
        {
            return itemType.Equals(ItemType.weapon) ? 3 : 2;
        }
        else if (boxType.Equals(BoxType.silver))
        {
            return itemType.Equals(ItemType.weapon) ? 30 : 20;
        }
        else if (boxType.Equals(BoxType.gold))
        {
            return itemType.Equals(ItemType.weapon) ? 300 : 200;
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Cache keyed by box type and filled on demand by GetBoxGradeInfos.
    /// </summary>
    static readonly Dictionary<BoxType, List<BoxGradeInfo>> boxGradeInfosMap = new Dictionary<BoxType, List<BoxGradeInfo>>();

    public static List<BoxGradeInfo> GetBoxGradeInfos(BoxType boxType)
    {
        // A cached list is returned as is, so every caller shares one List object, and adding or
        // removing entries changes the results of later calls.
        if (boxGradeInfosMap.ContainsKey(boxType))
        {
            return boxGradeInfosMap[boxType];
        }

        List<BoxGradeInfo> boxGradeInfos = new List<BoxGradeInfo>();

        // The weights in each case add up to 1 (0.96 + 0.04, 0.98 + 0.02, 1). A box type without a
        // case gets an empty list, and that empty list is cached too.
        switch (boxType)
        {
            case BoxType.wood:
                boxGradeInfos.Add(new BoxGradeInfo(GradeType.Common, 0.96f));
                boxGradeInfos.Add(new BoxGradeInfo(GradeType.Rare, 0.04f));
                break;
            case BoxType.silver:
                boxGradeInfos.Add(new BoxGradeInfo(GradeType.Rare, 0.98f));
                boxGradeInfos.Add(new BoxGradeInfo(GradeType.Epic, 0.02f));
                break;
            case BoxType.gold:
                boxGradeInfos.Add(new BoxGradeInfo(GradeType.Epic, 1));
                break;
        }

        boxGradeInfosMap[boxType] = boxGradeInfos;

        return boxGradeInfos;
    }

    /* toggle */
    public static InfoType StatType2InfoType(StatType statType)
    {
        // An enum cast keeps the underlying number, so each StatType must share its number with
        // the matching InfoType. A number with no named counterpart still casts without error and
        // yields an unnamed value.
        return (InfoType)statType;
    }

    public static StatType InfoType2StatType(InfoType infoType)
    {
        return (StatType)infoType;
    }


    /// <summary>
    /// The same numbering rule links ItemType, ScrollId and ArtifactId to InfoType in the
    /// converters below.
    /// </summary>
    public static InfoType ItemType2InfoType_ForEquip(ItemType itemType)
    {
        return (InfoType)itemType;
    }

    public static ItemType InfoType2ItemType_ForEquip(InfoType infoType)
    {
        return (ItemType)infoType;
    }

    public static InfoType ScrollId2InfoType(ScrollId scrollId)
    {
        return (InfoType)scrollId;
    }

    public static ScrollId InfoType2ScrollId(InfoType infoType)
    {
        return (ScrollId)infoType;
    }

    public static InfoType ArtifactId2InfoType(ArtifactId artifactId)
    {
        return (InfoType)artifactId;
    }

    public static ArtifactId InfoType2ArtifactId(InfoType infoType)
    {
        return (ArtifactId)infoType;
    }

    /* unlock condition */
    public static int GetBoxUnlockDungeonId(BoxType boxType)
    {
        // Any box type not listed, such as wood, returns default, which is 0 for int.
        switch (boxType)
        {
            case BoxType.silver: return 10;
            case BoxType.gold: return 30;
        }

        return default;
    }

    public static int GetItemGradeUnlockDungeonId(GradeType itemGrade)
    {
        // Likewise, Common and any other unlisted grade return 0.
        switch (itemGrade)
        {
            case GradeType.Rare: return 10;
            case GradeType.Epic: return 30;
        }

        return default;
    }

    /* IAP */
    public static class IAP
    {
        public static class AdSkipPackage
        {
            public const int price = 699;
            public const int bonusDiamond = 120;
            public const int bonusSoulstone = 30;
        }

        public static class SpeedUpPackage
        {
            public const int price = 399;
            public const int bonusDiamond = 50;
        }
    }

    /* Ads */
    public static class Ads
    {
        public const string zoneId_multipleReward = "multipleReward";
        public const string zoneId_woodBox = "woodBox";
        public const string zoneId_diamond = "diamond";
        public const string zoneId_gameSpeedUp = "gamespeedup";

        /// <summary>
        /// Stored as long, 60 * 10 = 600 and 60 * 15 = 900, so they combine with long time values
        /// without a cast.
        /// </summary>
        public const long cooltime_woodBox = 60 * 10;
        public const long cooltime_diamond = 60 * 15;

        public static int GetRandomRewardDiamond()
        {
            // The int overload of Random.Range excludes its upper bound, so this yields 5 to 10
            // inclusive.
            return UnityEngine.Random.Range(5, 11);
        }
    }

    /* depth */
    public static class sortingOrder
    {
        /// <summary>
        /// In Unity a higher sorting order draws on top, so bosses at -100 sit behind ordinary
        /// enemies at 0, while golbinTreasure and skelBomb draw above both.
        /// </summary>
        public const int boss = -100;
        public const int enemy = 0;
        public const int golbinTreasure = 10;
        public const int skelBomb = 20;
    }
}
