/*
 * Holds the game's static tables and the player's saved state in static memory, and writes each
 * change back through DataMgr. Init calls Load, which reads the table records, then replays every
 * stored GameInfo name/value row through the matching setter with dbSync false so that loading
 * writes nothing back. After that, Load runs a few corrections that do persist. Gameplay methods
 * check a price or a state, then run their setters inside one db.RunInTransaction so that related
 * writes, such as paying and receiving, go to storage together. GetUserDataJsonString and
 * LoadUserDataFromJObject move the player state to and from a JSON object, using the key constants
 * declared below.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Every member is static. The static constructor prepares the collections, Init must run before
/// anything reads the record lists, and after that each Set* method is the single place where a
/// field changes in memory and, when asked, in the database.
/// </summary>
public static class Data
{
    /// <summary>
    /// Whole seconds of Time.realtimeSinceStartup that have already been taken off the dungeon
    /// cooltimes. UpdateDungeonCooltime moves it forward by each amount it subtracts, so no second
    /// is subtracted twice.
    /// </summary>
    private static int appliedDungeonCooltime = 0;

    /// <summary>
    /// stages and dungeons start as empty lists, so a Find before Load returns null instead of
    /// throwing. The record lists below stay null until Load fills them.
    /// </summary>
    private static List<StageRecord> stages = new List<StageRecord>();
    private static List<DungeonRecord> dungeons = new List<DungeonRecord>();
    private static List<EnemyRecord> enemys;
    private static List<BossRecord> bosses;
    private static List<QuestRecord> quests;
    private static List<WeaponRecord> weapons;
    private static List<ArmorRecord> armors;
    private static List<HelmetRecord> helmets;
    private static List<ShieldRecord> shields;
    private static List<NecklaceRecord> necklaces;
    private static List<RingRecord> rings;

    /// <summary>
    /// Cache for GetItems(type, grade), keyed by the (item type, grade) pair and filled on the
    /// first request. Callers receive the cached list instance itself.
    /// </summary>
    private static Dictionary<KeyValuePair<ItemType, GradeType>, List<BaseItemRecord>> gradedItems = new Dictionary<KeyValuePair<ItemType, GradeType>, List<BaseItemRecord>>();

    /// <summary>
    /// Skin ownership is split into skins bought with game currency and skins granted by money
    /// licenses. IsOwnSkin treats a skin as owned if it appears in either list.
    /// </summary>
    private static List<int> ownWealthSkinIds = new List<int>();
    private static List<int> ownMoneySkinIds = new List<int>();

    /// <summary>
    /// One DungeonInfo per cleared dungeon, holding its remaining cooltime. It is persisted as JSON
    /// under InfoType.ClearDungeons.
    /// </summary>
    private static List<DungeonInfo> clearDungeons = new List<DungeonInfo>();
    /// <summary>
    /// One entry per cleared soul tower floor, from floor 1 upward, at index floor - 1. false means
    /// cleared with the reward not yet taken, and true means the reward was received, so Count is
    /// the highest cleared floor.
    /// </summary>
    private static List<bool> clearFloors = new List<bool>();
    private static List<OwnPetRecord> ownPets = new List<OwnPetRecord>();
    /// <summary>
    /// Quests that have reached Complete or ReceivedReward. A quest with no record here counts as
    /// InProgress.
    /// </summary>
    private static List<CompleteQuestRecord> completeQuests = new List<CompleteQuestRecord>();

    // DataHolder Param key
    private const string _appVersion_ = "appVersion";
    /// <summary>
    /// These key strings are written by GetUserDataJsonString and read by LoadUserDataFromJObject.
    /// Their literal values must stay as they are, or JSON saved earlier no longer matches on load.
    /// </summary>
    private const string _dbVersion_ = "dbVersion";
    private const string _gold_ = "gold";
    private const string _diamond_ = "diamond";
    private const string _soulstone_ = "soulstone";
    private const string _targetStage_ = "targetStage";
    private const string _clearDungeons_ = "clearDungeons";
    private const string _clearFloors_ = "clearFloors";
    private const string _statLevel_ = "statLevel";
    private const string _scrollCount_ = "scrollCount";
    private const string _artifactLevel_ = "artifactLevel";
    private const string _equippedPetId_ = "equippedPetId";
    private const string _ownPets_ = "ownPets";
    private const string _ownItems_ = "ownItems";
    private const string _equipItems_ = "equipItmes";
    private const string _completeQuests_ = "completeQuests";
    private const string _inUseSkinId_ = "inUseSkinId";
    private const string _ownWealthSkinIds_ = "ownWealthSkinIds";

    /// <summary>
    /// Runs before the first use of Data. The dictionaries must exist before InitObscuredVars walks
    /// their values. statLevels, scrollCounts and artifactLevels start empty and gain an entry only
    /// when a setter stores one.
    /// </summary>
    static Data()
    {
        statLevels = new Dictionary<StatType, ObscuredInt>();
        scrollCounts = new Dictionary<ScrollId, int>();
        artifactLevels = new Dictionary<ArtifactId, ObscuredInt>();
        // int.MinValue marks "no pet equipped". Load compares against it before checking pet
        // ownership.
        EquippedPetId = int.MinValue;

        ownItems = new Dictionary<ItemType, List<OwnItemRecord>>();
        equippedItemIds = new Dictionary<ItemType, int>();
        // Gives every ItemType an empty list up front, so ownItems[type] can be indexed for any
        // type without a missing-key check.
        Array values = Enum.GetValues(typeof(ItemType));
        foreach (ItemType type in values)
        {
            ownItems[type] = new List<OwnItemRecord>();
        }

        InitObscuredVars();
    }

    /// <summary>
    /// Shortcut to the DataMgr singleton. Every read and write in this class goes through it.
    /// </summary>
    private static DataMgr db { get { return DataMgr.Inst; } }

    /// <summary>
    /// Must be called once before other members that read the record lists or the player state.
    /// </summary>
    public static void Init(DataMgr dbMgr)
    {
        Load();
    }

    public static GameMode gameMode { get; private set; }

    public static StageInfo currentStage { get; private set; }

    /// <summary>
    /// The stage number is turned into a stage id by Calc.Stage.GetStageId. StageInfo gets both the
    /// record and the original number.
    /// </summary>
    public static void SetStageMode(int stageNum)
    {
        gameMode = GameMode.Stage;
        currentStage = GetStageInfo(stageNum);
    }

    /// <summary>
    /// If no dungeon has this id, gameMode still switches to Dungeon but currentStage keeps its
    /// previous value.
    /// </summary>
    public static void SetDungeonMode(int dungeonId)
    {
        gameMode = GameMode.Dungeon;
        DungeonRecord record = dungeons.Find(x => x.id == dungeonId);
        if (record != null)
        {
            currentStage = StageInfo.CreateForDungeonMode(record);
        }
    }

    public static void SetSoulTowerMode(int floor)
    {
        gameMode = GameMode.SoulTower;
        // Takes an inclusive range of SuccessiveFloorCount floors starting at the given floor. For
        // example, with a count of 3, floor 5 loads floors 5, 6 and 7.
        List<TowerFloorInfo> floorInfos = Const.FindTowerFloorInfos(floor, floor + Const.SoulTower.SuccessiveFloorCount - 1);
        currentStage = StageInfo.CreateForSoulTowerMode(floorInfos);
    }

    public static int stageIdCount { get { return stages.Count; } }

    public static int NormalEnemyCount { get { return enemys.Count - 2; } }

    public static int StageBossCount { get { return bosses.Count - dungeons.Count; } }

    public static bool InfiniteSpeedUp { get; private set; }

    public static bool AdSkip { get; private set; }

    public static int InUseSkinId { get; private set; }

    /// <summary>
    /// ObscuredInt keeps its value encrypted in memory. Plain ints are assigned to it and read from
    /// it through its conversions, as the setters and comparisons below do.
    /// </summary>
    public static ObscuredInt Gold { get; private set; }

    public static ObscuredInt Diamond { get; private set; }

    public static ObscuredInt Soulstone { get; private set; }

    public static ObscuredInt TargetStage { get; private set; }

    public static ObscuredInt SelectedStage { get; private set; }

    /// <summary>
    /// Equals the number of entries in clearFloors, because that list grows one entry per floor,
    /// contiguously from floor 1.
    /// </summary>
    public static int TopClearFloor { get { return clearFloors.Count; } }

    /// <summary>
    /// Both ad watch times are kept in UTC. They are persisted as DateTime.ToBinary longs and read
    /// back with FromBinary in Load.
    /// </summary>
    public static DateTime LastWoodBoxAdWatchTime { get; private set; }

    public static DateTime LastDiamondAdWatchTime { get; private set; }

    public static Dictionary<StatType, ObscuredInt> statLevels { get; private set; }

    private static Dictionary<ScrollId, int> scrollCounts { get; set; }

    private static Dictionary<ArtifactId, ObscuredInt> artifactLevels { get; set; }

    public static int EquippedPetId { get; private set; }

    public static Dictionary<ItemType, List<OwnItemRecord>> ownItems { get; private set; }

    public static Dictionary<ItemType, int> equippedItemIds { get; private set; }

    public static float BgmVolume { get; private set; }

    public static float SoundVolume { get; private set; }

    public static bool AutoAttackOn { get; private set; }

    public static bool GameSpeedUpOn { get; private set; }

    /// <summary>
    /// Always between 0 and 1200, because SetGameSpeedUpRemainTime clamps every value it stores.
    /// </summary>
    public static int GameSpeedUpRemainTime { get; private set; }

    public static bool TutorialComplete { get; private set; }

    /// <summary>
    /// Sets the shared ObscuredInt crypto key from Const, then asks each stored obscured value to
    /// adopt it. When this runs from the static constructor, the stat and artifact dictionaries are
    /// still empty.
    /// </summary>
    private static void InitObscuredVars()
    {
        ObscuredInt.SetNewCryptoKey(Const.Setting.ObscuredIntCryptoKey);
        Gold.ApplyNewCryptoKey();
        Diamond.ApplyNewCryptoKey();
        Soulstone.ApplyNewCryptoKey();
        TargetStage.ApplyNewCryptoKey();
        SelectedStage.ApplyNewCryptoKey();
        foreach (ObscuredInt statLevel in statLevels.Values) { statLevel.ApplyNewCryptoKey(); }
        foreach (ObscuredInt artifactLevel in artifactLevels.Values) { artifactLevel.ApplyNewCryptoKey(); }
    }

    /// <summary>
    /// Asks each obscured currency, stage, stat and artifact value to switch to a new random key of
    /// its own.
    /// </summary>
    public static void RandomizeObscuredVars()
    {
        Gold.RandomizeCryptoKey();
        Diamond.RandomizeCryptoKey();
        Soulstone.RandomizeCryptoKey();
        TargetStage.RandomizeCryptoKey();
        SelectedStage.RandomizeCryptoKey();
        foreach (ObscuredInt statLevel in statLevels.Values) { statLevel.RandomizeCryptoKey(); }
        foreach (ObscuredInt artifactLevel in artifactLevels.Values) { artifactLevel.RandomizeCryptoKey(); }
    }

    /// <summary>
    /// The order matters here. Table records are loaded first, then GameInfo rows are applied with
    /// dbSync false, then owned pets, items and quests are read, and only then do the corrections
    /// run, which persist with dbSync true and depend on all of the earlier data.
    /// </summary>
    private static void Load()
    {
        // game_record
        stages = db.GetGameRecords<StageRecord>();

        dungeons = db.GetGameRecords<DungeonRecord>();
        // Sorts by bossId ascending using subtraction as the comparer. GetDungeonRecords hands out
        // this same ordered list.
        dungeons.Sort((x, y) => x.bossId - y.bossId); // MapScene으로 정렬

        enemys = db.GetGameRecords<EnemyRecord>();
        bosses = db.GetGameRecords<BossRecord>();
        quests = db.GetGameRecords<QuestRecord>();
        weapons = db.GetGameRecords<WeaponRecord>();
        armors = db.GetGameRecords<ArmorRecord>();
        helmets = db.GetGameRecords<HelmetRecord>();
        shields = db.GetGameRecords<ShieldRecord>();
        necklaces = db.GetGameRecords<NecklaceRecord>();
        rings = db.GetGameRecords<RingRecord>();

        // cur_info
        List<GameInfo> gameInfoList = db.GetRecords<GameInfo>();
        // Each GameInfo row is a name and a string value. The name is matched against the InfoType
        // names one by one, and the value is parsed for that type.
        foreach (GameInfo gameInfo in gameInfoList)
        {
            // Param에 정의된 string key인지 확인
            Array infoTypes = Enum.GetValues(typeof(InfoType));
            InfoType? infoTypeNullable = null;
            foreach (InfoType infoType in infoTypes)
            {
                if (infoType.ToString() == gameInfo.Name)
                {
                    infoTypeNullable = infoType;
                    break;
                }
            }
            if (infoTypeNullable.HasValue)
            {
                InfoType infoType = infoTypeNullable.Value;
                switch (infoType)
                {
                    case InfoType.InfiniteSpeedUp:
                        // Values are parsed with Convert. Booleans accept "True" or "False" in any
                        // case, and a row whose value does not parse throws out of Load.
                        bool infiniteSpeedUpValue = Convert.ToBoolean(gameInfo.Value);
                        SetInfiniteSpeedUp(infiniteSpeedUpValue, false);
                        break;
                    case InfoType.AdSkip:
                        bool adSkipValue = Convert.ToBoolean(gameInfo.Value);
                        SetAdSkip(adSkipValue, false);
                        break;
                    case InfoType.Gold:
                        // Going through SetGold means the 0..maxGold clamp also applies to stored
                        // values.
                        int goldValue = Convert.ToInt32(gameInfo.Value);
                        SetGold(goldValue, false);
                        break;
                    case InfoType.Diamond:
                        int diamondValue = Convert.ToInt32(gameInfo.Value);
                        SetDiamond(diamondValue, false);
                        break;
                    case InfoType.Soulstone:
                        int soulstoneValue = Convert.ToInt32(gameInfo.Value);
                        SetSoulstone(soulstoneValue, false);
                        break;
                    case InfoType.EquippedPetId:
                        int petId = Convert.ToInt32(gameInfo.Value);
                        SetEquippedPetId(petId, false);
                        break;
                    case InfoType.TargetStage:
                        int targetStageValue = Convert.ToInt32(gameInfo.Value);
                        SetTargetStage(targetStageValue, false);
                        break;
                    case InfoType.SelectedStage:
                        int selectedStageValue = Convert.ToInt32(gameInfo.Value);
                        SetSelectedStage(selectedStageValue, false);
                        break;
                    case InfoType.ClearDungeons:
                        // Unlike the user-data JSON, which keeps only dungeon ids, this row holds
                        // full DungeonInfo objects, including their cooltimes.
                        List<DungeonInfo> clearDungeonList = JsonConvert.DeserializeObject<List<DungeonInfo>>(gameInfo.Value);
                        SetClearDungeons(clearDungeonList, false);
                        break;
                    case InfoType.ClearFloors:
                        // Stored as a string with one character per cleared floor; see
                        // GetClearFloorsFromString.
                        List<bool> floorStates = GetClearFloorsFromString(gameInfo.Value);
                        SetClearFloors(floorStates, false);
                        break;
                    case InfoType.LastWoodBoxAdWatchTime:
                    case InfoType.LastDiamondAdWatchTime:
                        // The stored value is a DateTime.ToBinary long. If it lies ahead of
                        // UtcNow, it is replaced by now, and only in that case is it written back.
                        // For example, a stored time 600 seconds ahead gives diff -600, so dt
                        // becomes now and is persisted.
                        DateTime dt = DateTime.FromBinary(Convert.ToInt64(gameInfo.Value));
                        bool timeChanged = false;
                        DateTime now = DateTime.UtcNow;
                        long diff = (long)now.Subtract(dt).TotalSeconds;
                        if (diff < 0) // A situation that utcnow is older than stored time means that someone made a new date info
                        {
                            dt = now;
                            timeChanged = true;
                        }
                        if (infoType.Equals(InfoType.LastWoodBoxAdWatchTime))
                            SetLastWoodBoxAdWatchTime(dt, timeChanged);
                        else if (infoType.Equals(InfoType.LastDiamondAdWatchTime))
                            SetLastDiamondAdWatchTime(dt, timeChanged);
                        break;
                    case InfoType.BgmVolume:
                        // InvariantCulture makes "0.5" parse the same way whatever the device
                        // locale is.
                        float bgmVolume = Convert.ToSingle(gameInfo.Value, CultureInfo.InvariantCulture);
                        SetBgmVolume(bgmVolume, false);
                        break;
                    case InfoType.SoundVolume:
                        float soundVolume = Convert.ToSingle(gameInfo.Value, CultureInfo.InvariantCulture);
                        SetSoundVolume(soundVolume, false);
                        break;
                    case InfoType.AutoAttackOn:
                        bool autoAttackOn = Convert.ToBoolean(gameInfo.Value);
                        SetAutoAttackOn(autoAttackOn, false);
                        break;
                    case InfoType.GameSpeedUpOn:
                        bool speedUpOn = Convert.ToBoolean(gameInfo.Value);
                        SetGameSpeedUpOn(speedUpOn, false);
                        break;
                    case InfoType.GameSpeedUpRemainTime:
                        int remainTime = Convert.ToInt32(gameInfo.Value);
                        SetGameSpeedUpRemainTime(remainTime, false);
                        break;
                    case InfoType.TutorialComplete:
                        bool complete = Convert.ToBoolean(gameInfo.Value);
                        SetTutorialComplete(complete, false);
                        break;
                    case InfoType.DamageLv:
                    case InfoType.HpLv:
                    case InfoType.DodgeLv:
                    case InfoType.GoldLv:
                        // The four stat rows share one path. Const maps the InfoType to its
                        // StatType before storing.
                        StatType statType = Const.InfoType2StatType(infoType);
                        int statLevel = Convert.ToInt32(gameInfo.Value);
                        SetStatLevel(statType, statLevel, false);
                        break;
                    case InfoType.Scroll_Heal:
                    case InfoType.Scroll_Meteor:
                        ScrollId scrollId = Const.InfoType2ScrollId(infoType);
                        int scrollCount = Convert.ToInt32(gameInfo.Value);
                        SetScrollCount(scrollId, scrollCount, false);
                        break;
                    case InfoType.ArtifactLv_BossHpDown:
                    case InfoType.ArtifactLv_BossDamageDown:
                    case InfoType.ArtifactLv_AutoAttackSpeedUp:
                        ArtifactId artifactId = Const.InfoType2ArtifactId(infoType);
                        int artifactLevel = Convert.ToInt32(gameInfo.Value);
                        SetArtifactLevel(artifactId, artifactLevel, false);
                        break;
                    case InfoType.EquipWeapon:
                    case InfoType.EquipArmor:
                    case InfoType.EquipHelmet:
                    case InfoType.EquipShield:
                    case InfoType.EquipNecklace:
                    case InfoType.EquipRing:
                        // Each equip row maps to its item slot through Const and stores the
                        // equipped item id for that slot.
                        ItemType itemType = Const.InfoType2ItemType_ForEquip(infoType);
                        int itemId = Convert.ToInt32(gameInfo.Value);
                        SetEquipItemId(itemType, itemId, false);
                        break;
                    case InfoType.InUseSkinId:
                        int inUseSkinId = Convert.ToInt32(gameInfo.Value);
                        SetInUseSkinId(inUseSkinId, false);
                        break;
                    case InfoType.OwnWealthSkinIds:
                        List<int> ownSkinIds = JsonConvert.DeserializeObject<List<int>>(gameInfo.Value);
                        SetOwnWealthSkinIds(ownSkinIds, false);
                        break;
                    case InfoType.OwnMoneySkinIds:
                        List<int> ownMoneySkinIds = JsonConvert.DeserializeObject<List<int>>(gameInfo.Value);
                        SetOwnMoneySkinIds(ownMoneySkinIds, false);
                        break;
                }
            }
            // 필요없는 key row는 무시. 그래야 배포 후 도중에 추가된 key에 대해 genKey 갱신할 수 있음.
        }

        ownPets = db.GetRecords<OwnPetRecord>();

        List<OwnItemRecord> records = db.GetRecords<OwnItemRecord>();
        foreach (OwnItemRecord r in records)
        {
            SetOwnItem(r.itemId, r.level, false);
        }

        completeQuests = db.GetRecords<CompleteQuestRecord>();

        // 이니셜라이징 이후에 보정
        int minStage = Calc.Stage.CalcMinStageToPlay(TargetStage);
        if (minStage > SelectedStage || SelectedStage > TargetStage) // 401스테이지에 도달하면 start버튼도 400 스테이지 부터 시작하도록 함.
        {
            SetSelectedStage(TargetStage, true);
        }

        // Each slot whose equipped item is missing from the tables, or whose grade
        // InventoryItemView reports as locked, falls back to Const.defaultItemIds for that type,
        // and the change is persisted.
        Array types = Enum.GetValues(typeof(ItemType));
        foreach (ItemType type in types)
        {
            BaseItemRecord equippedItem = GetEquippedItem(type);
            bool unlocked = equippedItem != null && InventoryItemView.IsItemGradeUnlocked(equippedItem.grade);
            if (unlocked == false)
            {
                SetEquipItemId(type, Const.defaultItemIds[type], true);
            }
        }

        // Drops stage-clear quests whose criteria is below TargetStage and whose reward was
        // already received, so GetQuestItemInfos no longer lists them. For example, with
        // TargetStage 50, a rewarded quest with criteria 30 is removed, while one with criteria 50
        // stays.
        quests.RemoveAll(x => // QuestClearExecutor의 MakeQuestList() 에서 사용중인 로직
                         x.questType.Equals(QuestType.stageClear) &&
                         x.criteria < TargetStage &&
                         completeQuests.Exists(q => q.questId.Equals(x.id) && q.state.Equals(QuestState.ReceivedReward)));
        // Orders quests by quest type, then by criteria ascending, using subtraction on the enum
        // and int values.
        quests.Sort((x, y) =>
        {
            if (x.questType == y.questType)
            {
                return x.criteria - y.criteria;
            }
            else
            {
                return x.questType - y.questType;
            }
        });

        // An equipped pet that the player no longer owns (level 0) is unequipped by resetting
        // EquippedPetId to the int.MinValue sentinel.
        if (EquippedPetId.Equals(int.MinValue) == false)
        {
            if (GetPetLevel((PetId)EquippedPetId).Equals(0))
            {
                SetEquippedPetId(int.MinValue, true);
            }
        }

        // A skin in use that is not owned, or that Const does not know, is replaced by skin id 0
        // and persisted.
        if (IsOwnSkin(InUseSkinId) == false || Const.FindSkinInfo(InUseSkinId) == null)
        {
            SetInUseSkinId(0, true);
        }
    }

    /// <summary>
    /// On the first request for a pair, filters the typed list for that type by grade and caches
    /// the result. Later calls return the same list without filtering again.
    /// </summary>
    public static List<BaseItemRecord> GetItems(ItemType itemType, GradeType grade)
    {
        KeyValuePair<ItemType, GradeType> key = new KeyValuePair<ItemType, GradeType>(itemType, grade);
        if (gradedItems.ContainsKey(key))
        {
            return gradedItems[key];
        }
        else
        {
            var itemRecordList = GetItems(itemType);
            List<BaseItemRecord> returnValue = new List<BaseItemRecord>();
            foreach (var item in itemRecordList)
            {
                if ((item as BaseItemRecord).grade.Equals(grade))
                {
                    returnValue.Add(item as BaseItemRecord);
                }
            }
            gradedItems[key] = returnValue;
            return returnValue;
        }
    }

    /// <summary>
    /// Returns the typed record list as a non-generic IList, so grade filtering and id lookup can
    /// treat every item type as BaseItemRecord. An ItemType outside these six cases returns null.
    /// </summary>
    public static IList GetItems(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.weapon:
                return weapons;
            case ItemType.armor:
                return armors;
            case ItemType.helmet:
                return helmets;
            case ItemType.shield:
                return shields;
            case ItemType.necklace:
                return necklaces;
            case ItemType.ring:
                return rings;
        }
        return null;
    }

    /// <summary>
    /// generic으로 처리하기 위해 따로 만들어줌.
    /// </summary>
    public static BaseItemRecord GetItem(ItemType type, int id)
    {
        var itemList = GetItems(type);
        foreach (var item in itemList)
        {
            if (id == (item as BaseItemRecord).id)
            {
                return item as BaseItemRecord;
            }
        }
        return null;
    }

    /// <summary>
    /// record is null when no stage has the computed id, and it is passed on to CreateForStageMode
    /// as it is.
    /// </summary>
    private static StageInfo GetStageInfo(int stageNum)
    {
        int stageId = Calc.Stage.GetStageId(stageNum);
        StageRecord record = stages.Find(s => s.stageId == stageId);
        return StageInfo.CreateForStageMode(record, stageNum);
    }

    public static List<DungeonRecord> GetDungeonRecords()
    {
        return dungeons;
    }

    /// <summary>
    /// With useCache false, the record is read from the database by id instead of from the sorted
    /// in-memory list.
    /// </summary>
    public static DungeonRecord GetDungeonRecord(int dungeonId, bool useCache = true)
    {
        if (useCache)
        {
            return dungeons.Find(d => d.id == dungeonId);
        }
        else
        {
            return db.GetGameRecord<DungeonRecord>(dungeonId);
        }
    }

    public static EnemyRecord GetEnemy(EnemyId id)
    {
        return enemys.Find(enemy => enemy.id == (int)id);
    }

    public static BossRecord GetBoss(BossId id)
    {
        return bosses.Find(boss => boss.id == (int)id);
    }

    /// <summary>
    /// Returns 0 for a pet that is not owned. PetLevelUp relies on this to take the first-purchase
    /// path.
    /// </summary>
    public static int GetPetLevel(PetId petId)
    {
        OwnPetRecord record = ownPets.Find(x => x.petId.Equals(petId));
        return record != null ? record.level : 0;
    }

    /// <summary>
    /// Builds one entry per quest in the filtered, sorted quests list, in that order. Each entry
    /// takes its state from completeQuests, or InProgress when no record exists.
    /// </summary>
    public static List<QuestItemInfo> GetQuestItemInfos()
    {
        List<QuestItemInfo> items = new List<QuestItemInfo>();
        foreach (QuestRecord q in quests)
        {
            CompleteQuestRecord completeQuest = completeQuests.Find(x => x.questId.Equals(q.id));
            QuestState state = completeQuest != null ? completeQuest.state : QuestState.InProgress;
            QuestItemInfo info = new QuestItemInfo(q.id, q.questType, q.criteria, q.rewardDia, state);
            items.Add(info);
        }
        return items;
    }

    public static bool IsOwnItem(ItemType itemType, int id)
    {
        return ownItems[itemType].Exists(item => item.itemId.Equals(id));
    }

    /// <summary>
    /// Returns -1 for an item that is not owned, so that an owned item's level is never confused
    /// with ownership.
    /// </summary>
    public static int GetItemLevel(ItemType itemType, int id)
    {
        OwnItemRecord record = ownItems[itemType].Find(x => x.itemId.Equals(id));
        return record != null ? record.level : -1;
    }

    /// <summary>
    /// Finds the slot from the id itself through ItemId2ItemType, then looks the item up in that
    /// slot.
    /// </summary>
    public static int GetItemLevel(int id)
    {
        var type = ItemId2ItemType(id);
        return GetItemLevel(type, id);
    }

    public static bool IsEquippedItem(ItemType itemType, int id)
    {
        return equippedItemIds[itemType] == id;
    }

    public static bool IsOwnSkin(int skinId)
    {
        var wealthBuyCase = ownWealthSkinIds.Exists(x => x.Equals(skinId));
        var realMoneyBuyCase = ownMoneySkinIds.Exists(x => x.Equals(skinId));
        return wealthBuyCase || realMoneyBuyCase;
    }

    /// <summary>
    /// Returns null when the slot holds Const.EmptyItemId, or when the id has no record in the
    /// table.
    /// </summary>
    public static BaseItemRecord GetEquippedItem(ItemType itemType)
    {
        BaseItemRecord record = null;
        int itemId = equippedItemIds[itemType];
        if (itemId != Const.EmptyItemId)
        {
            record = GetItem(itemType, itemId);
        }
        return record;
    }

    public static DungeonInfo GetClearDungeonInfo(int dungeonId)
    {
        return clearDungeons.Find(x => x.dungeonId == dungeonId);
    }

    /// <summary>
    /// Floor numbers start at 1. For example, with clearFloors [true, false], floor 1 is
    /// ReceivedReward, floor 2 is Complete, and floor 3 and above are InProgress.
    /// </summary>
    public static TowerFloorState GetFloorState(int floor)
    {
        int index = floor - 1;
        if (index < clearFloors.Count)
        {
            return clearFloors[index] ? TowerFloorState.ReceivedReward : TowerFloorState.Complete;
        }
        else
        {
            return TowerFloorState.InProgress;
        }
    }

    public static bool ExistsQuestToReceiveReward()
    {
        return completeQuests.Exists(x => x.state.Equals(QuestState.Complete));
    }

    /// <summary>
    /// The tutorial is shown only when it was never completed and the player has not progressed
    /// past stage 1.
    /// </summary>
    public static bool ShouldShowTutorial()
    {
        return (TutorialComplete == false) && (TargetStage <= 1);
    }

    #region Set

    /// <summary>
    /// Every setter follows the same pattern: update memory first, then, only when dbSync is true,
    /// write through DataMgr. Gold is clamped to [0, maxGold], and the clamped value is the one
    /// stored. For example, -20 is stored as 0.
    /// </summary>
    private static void SetGold(int gold, bool dbSync = true)
    {
        gold = Mathf.Clamp(gold, 0, Const.Setting.maxGold);
        Gold = gold;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.Gold, gold);
        }
    }

    /// <summary>
    /// Diamonds and soulstones are floored at 0 but have no upper cap.
    /// </summary>
    private static void SetDiamond(int diamond, bool dbSync = true)
    {
        diamond = Mathf.Max(diamond, 0);
        Diamond = diamond;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.Diamond, diamond);
        }
    }

    private static void SetSoulstone(int soulstone, bool dbSync = true)
    {
        soulstone = Mathf.Max(soulstone, 0);
        Soulstone = soulstone;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.Soulstone, soulstone);
        }
    }

    private static void SetTargetStage(int stage, bool dbSync = true)
    {
        TargetStage = stage;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.TargetStage, stage);
        }
    }

    public static void SetSelectedStage(int stage, bool dbSync = true)
    {
        SelectedStage = stage;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.SelectedStage, stage);
        }
    }

    /// <summary>
    /// Stores the list reference itself. Callers that changed clearDungeons or clearFloors in place
    /// call these setters to persist the change.
    /// </summary>
    private static void SetClearDungeons(List<DungeonInfo> list, bool dbSync = true)
    {
        clearDungeons = list;
        if (dbSync)
        {
            string strClearDungeons = GetJsonString(list);
            db.UpdateGameInfo(InfoType.ClearDungeons, strClearDungeons);
        }
    }

    private static void SetClearFloors(List<bool> list, bool dbSync = true)
    {
        clearFloors = list;
        if (dbSync)
        {
            string strClearFloors = GetClearFloorString(list);
            db.UpdateGameInfo(InfoType.ClearFloors, strClearFloors);
        }
    }

    /// <summary>
    /// Persists the time as a ToBinary long, which is the form Load decodes.
    /// </summary>
    private static void SetLastWoodBoxAdWatchTime(DateTime dateTime, bool dbSync = true)
    {
        LastWoodBoxAdWatchTime = dateTime;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.LastWoodBoxAdWatchTime, dateTime.ToBinary());
        }
    }

    private static void SetLastDiamondAdWatchTime(DateTime dateTime, bool dbSync = true)
    {
        LastDiamondAdWatchTime = dateTime;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.LastDiamondAdWatchTime, dateTime.ToBinary());
        }
    }

    /// <summary>
    /// Assigning through the indexer creates the entry if it does not exist yet.
    /// </summary>
    private static void SetStatLevel(StatType statType, int level, bool dbSync = true)
    {
        statLevels[statType] = level;
        if (dbSync)
        {
            InfoType type = Const.StatType2InfoType(statType);
            db.UpdateGameInfo(type, level);
        }
    }

    private static void SetScrollCount(ScrollId scrollId, int count, bool dbSync = true)
    {
        scrollCounts[scrollId] = count;
        if (dbSync)
        {
            InfoType type = Const.ScrollId2InfoType(scrollId);
            db.UpdateGameInfo(type, count);
        }
    }

    private static void SetArtifactLevel(ArtifactId artifactId, int level, bool dbSync = true)
    {
        artifactLevels[artifactId] = level;
        if (dbSync)
        {
            InfoType type = Const.ArtifactId2InfoType(artifactId);
            db.UpdateGameInfo(type, level);
        }
    }

    public static void SetEquippedPetId(int petId, bool dbSync = true)
    {
        EquippedPetId = petId;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.EquippedPetId, petId);
        }
    }

    /// <summary>
    /// Upsert: a pet not yet owned gets a new record, both in the list and through
    /// InsertOwnPetRecord; an owned pet has its level overwritten and the record updated.
    /// </summary>
    private static void SetOwnPet(PetId petId, int level, bool dbSync = true)
    {
        OwnPetRecord record = ownPets.Find(x => x.petId.Equals(petId));
        if (record == null)
        {
            record = new OwnPetRecord() { petId = petId, level = level };
            ownPets.Add(record);
            if (dbSync)
            {
                db.InsertOwnPetRecord(record);
            }
        }
        else
        {
            record.level = level;
            if (dbSync)
            {
                db.UpdateOwnPetRecord(record);
            }
        }
    }

    /// <summary>
    /// Empties the stored table first, then the in-memory list.
    /// </summary>
    private static void ClearOwnPets()
    {
        db.Truncate<OwnPetRecord>();
        ownPets.Clear();
    }

    /// <summary>
    /// The type comes from the hundreds of the id plus 999. For example, id 1203 gives 999 + 12 =
    /// 1011, cast to ItemType. Any id in the same hundred maps to the same type.
    /// </summary>
    private static ItemType ItemId2ItemType(int itemId)
    {
        // numbers refer to ItemIdMap excel sheet
        return (ItemType)(999 + itemId / 100);
    }

    /// <summary>
    /// Upsert into the list for the type derived from the id. Adding an item that is already owned
    /// sets its level rather than adding a second copy.
    /// </summary>
    private static void SetOwnItem(int itemId, int level, bool dbSync = true)
    {
        ItemType itemType = ItemId2ItemType(itemId);
        OwnItemRecord record = ownItems[itemType].Find(x => x.itemId.Equals(itemId));
        if (record == null)
        {
            record = new OwnItemRecord() { itemId = itemId, level = level };
            ownItems[itemType].Add(record);
            if (dbSync)
            {
                db.InsertOwnItemRecord(record);
            }
        }
        else
        {
            record.level = level;
            if (dbSync)
            {
                db.UpdateOwnItemRecord(record);
            }
        }
    }

    private static void ClearOwnItems()
    {
        db.Truncate<OwnItemRecord>();
        Array values = Enum.GetValues(typeof(ItemType));
        foreach (ItemType type in values)
        {
            ownItems[type].Clear();
        }
    }

    /// <summary>
    /// Upsert of a quest's state. It inserts the first time a quest completes and updates the
    /// record afterwards, for example to ReceivedReward.
    /// </summary>
    private static void SetCompleteQuest(int questId, QuestState newState, bool dbSync = true)
    {
        CompleteQuestRecord record = completeQuests.Find(x => x.questId.Equals(questId));
        if (record == null)
        {
            record = new CompleteQuestRecord() { questId = questId, state = newState };
            completeQuests.Add(record);
            if (dbSync)
            {
                db.InsertCompleteQuestRecord(record);
            }
        }
        else
        {
            record.state = newState;
            if (dbSync)
            {
                db.UpdateCompleteQuestRecord(record);
            }
        }
    }

    /// <summary>
    /// Empties the stored table, then the in-memory list.
    /// </summary>
    private static void ClearCompleteQuests()
    {
        db.Truncate<CompleteQuestRecord>();
        completeQuests.Clear();
    }

    /// <summary>
    /// Marks as Complete every quest of the given type whose criteria passes check and that has no
    /// record yet. Quests already at Complete or ReceivedReward are skipped, so none is completed
    /// twice. The newly completed quests are returned to the caller.
    /// </summary>
    private static List<QuestRecord> AddCompletequestsIfPossible(QuestType questType, Func<int, bool> check)
    {
        List<QuestRecord> newlyCompleteQuestList = quests.FindAll(
            x => x.questType.Equals(questType) &&
            check(x.criteria) &&
            completeQuests.Exists(q => q.questId.Equals(x.id)) == false);

        db.RunInTransaction(() =>
        {
            foreach (QuestRecord quest in newlyCompleteQuestList)
            {
                SetCompleteQuest(quest.id, QuestState.Complete);
            }
        });

        return newlyCompleteQuestList;
    }

    private static void SetEquipItemId(ItemType itemType, int id, bool dbSync = true)
    {
        equippedItemIds[itemType] = id;
        if (dbSync)
        {
            db.UpdateGameInfo(Const.ItemType2InfoType_ForEquip(itemType), id);
        }
    }

    private static void SetOwnWealthSkinIds(List<int> ids, bool dbSync = true)
    {
        ownWealthSkinIds = ids;
        if (dbSync)
        {
            string strIds = GetJsonString(ids);
            db.UpdateGameInfo(InfoType.OwnWealthSkinIds, strIds);
        }
    }

    private static void SetOwnMoneySkinIds(List<int> ids, bool dbSync = true)
    {
        ownMoneySkinIds = ids;
        if (dbSync)
        {
            string strIds = GetJsonString(ids);
            db.UpdateGameInfo(InfoType.OwnMoneySkinIds, strIds);
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// The cost comes from Calc. If gold is short, nothing changes and the method returns false.
    /// Otherwise the gold payment and the level increment are written in one transaction.
    /// </summary>
    public static bool StatLevelUp(StatType statType)
    {
        bool returnValue = false;
        int cost = Calc.GetStatLevelUpCost(statType);
        if (Gold >= cost)
        {
            db.RunInTransaction(() =>
            {
                SetGold(Gold - cost);
                int nextLevel = statLevels[statType] + 1;
                SetStatLevel(statType, nextLevel);
            });
            returnValue = true;
        }
        return returnValue;
    }

    /// <summary>
    /// Returns 0 for a scroll that has never been stored.
    /// </summary>
    public static int GetScrollCount(ScrollId scrollId)
    {
        if (scrollCounts.ContainsKey(scrollId))
        {
            return scrollCounts[scrollId];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The price comes from Const. Paying diamonds and adding one scroll happen in one transaction.
    /// </summary>
    public static bool BuyScroll(ScrollId scrollId)
    {
        bool returnValue = false;
        int price = Const.FindScrollInfo(scrollId).price;
        if (Diamond >= price)
        {
            db.RunInTransaction(() =>
            {
                SetDiamond(Diamond - price);
                int nextCount = scrollCounts[scrollId] + 1;
                SetScrollCount(scrollId, nextCount);
            });
            returnValue = true;
        }
        return returnValue;
    }

    /// <summary>
    /// Only one value changes, so no transaction is used. The method returns false and changes
    /// nothing when the count is already 0.
    /// </summary>
    public static bool UseScroll(ScrollId scrollId)
    {
        int prevCount = GetScrollCount(scrollId);
        if (prevCount > 0)
        {
            int nextCount = prevCount - 1;
            SetScrollCount(scrollId, nextCount);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 0 for an artifact that has never been stored.
    /// </summary>
    public static int GetArtifactLevel(ArtifactId artifactId)
    {
        if (artifactLevels.ContainsKey(artifactId))
        {
            return artifactLevels[artifactId];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Paid in soulstones. The level increment and the payment are written together.
    /// </summary>
    public static bool ArtifactLevelUp(ArtifactId artifactId)
    {
        bool returnValue = false;
        int cost = Calc.GetArtifactLevelUpCost(artifactId);
        if (Soulstone >= cost)
        {
            db.RunInTransaction(() =>
            {
                SetSoulstone(Soulstone - cost);
                int nextLevel = artifactLevels[artifactId] + 1;
                SetArtifactLevel(artifactId, nextLevel);
            });
            returnValue = true;
        }
        return returnValue;
    }

    /// <summary>
    /// The cost is computed from the current level. At level 0 the pet is bought with soulstones,
    /// and later levels are paid in gold. For example, prevLevel 0 pays soulstones for level 1,
    /// while prevLevel 3 pays gold for level 4.
    /// </summary>
    public static bool PetLevelUp(PetId petId)
    {
        int prevLevel = GetPetLevel(petId);
        int nextLevel = prevLevel + 1;
        int cost = Calc.GetPetLevelUpCost(petId, prevLevel);
        if (prevLevel > 0)
        {
            if (Gold >= cost)
            {
                db.RunInTransaction(() =>
                {
                    SetGold(Gold - cost);
                    SetOwnPet(petId, nextLevel);
                });
                return true;
            }
        }
        else
        {
            if (Soulstone >= cost)
            {
                db.RunInTransaction(() =>
                {
                    SetSoulstone(Soulstone - cost);
                    SetOwnPet(petId, nextLevel);
                });
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Both the diamond price and the gold amount must be positive, and the diamond balance must
    /// cover the price.
    /// </summary>
    public static bool BuyGoldByDiamond(int diaPrice, int gold)
    {
        if (diaPrice > 0 &&
            gold > 0 &&
            Diamond >= diaPrice)
        {
            db.RunInTransaction(() =>
            {
                SetDiamond(Diamond - diaPrice);
                SetGold(Gold + gold);
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// A diaCost of zero or less charges nothing and instead records the wood-box ad watch time.
    /// The item is granted, or its level overwritten, in the same transaction.
    /// </summary>
    public static bool OpenItemBox(int itemId, int level, int diaCost)
    {
        if (Diamond >= diaCost)
        {
            db.RunInTransaction(() =>
            {
                if (diaCost > 0)
                {
                    SetDiamond(Diamond - diaCost);
                }
                else
                {
                    SetLastWoodBoxAdWatchTime(DateTime.UtcNow);
                }
                SetOwnItem(itemId, level);
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// A diaCost of zero or less charges nothing. The speed-up time is clamped to 1200 by its
    /// setter.
    /// </summary>
    public static bool GameSpeedUp(int diaCost, int speedUpTime)
    {
        if (Diamond >= diaCost)
        {
            db.RunInTransaction(() =>
            {
                if (diaCost > 0)
                {
                    SetDiamond(Diamond - diaCost);
                }
                SetGameSpeedUpRemainTime(speedUpTime);
                SetGameSpeedUpOn(true);
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Credits the diamonds and stamps the ad watch time together. A non-positive amount changes
    /// nothing.
    /// </summary>
    public static bool OnReceiveAdDiamond(int diamond)
    {
        if (diamond > 0)
        {
            db.RunInTransaction(() =>
            {
                SetDiamond(Diamond + diamond);
                SetLastDiamondAdWatchTime(DateTime.UtcNow);
            });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only an owned item can be equipped. The method returns false otherwise.
    /// </summary>
    public static bool EquipItem(ItemType itemType, int id)
    {
        bool returnValue = false;
        if (IsOwnItem(itemType, id))
        {
            SetEquipItemId(itemType, id);
            returnValue = true;
        }
        return returnValue;
    }

    /// <summary>
    /// The cleared floor is lastFloor on victory, or the floor below it otherwise. For example,
    /// losing on floor 7 clears floor 6. If clearFloors has 4 entries, two false entries are added
    /// for floors 5 and 6. A floor at or below the current record is not InProgress, so nothing is
    /// added.
    /// </summary>
    public static bool OnGameOverInSoulTowerMode(GameOverType gameoverType, int lastFloor)
    {
        bool returnValue = false;
        int clearedFloor = gameoverType.Equals(GameOverType.Victory) ? lastFloor : lastFloor - 1;
        TowerFloorInfo info = Const.FindTowerFloorInfo(clearedFloor);
        if (info != null)
        {
            bool isNewRecord = GetFloorState(clearedFloor).Equals(TowerFloorState.InProgress);
            if (isNewRecord)
            {
                int startFloor = clearFloors.Count + 1;
                // The loop runs clearedFloor - clearFloors.Count times. Its counter is used only
                // to repeat the Add.
                for (int floor = clearedFloor; floor >= startFloor; floor--)
                {
                    clearFloors.Add(false);
                }
                SetClearFloors(clearFloors);
                returnValue = true;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// The reward can be taken only for a floor that is cleared and not yet claimed. It is credited
    /// and the floor is flagged in one transaction. On failure, the out values are gold and 0.
    /// </summary>
    public static bool OnReceiveFloorReward(int floor, out WealthType rewardType, out int rewardCount)
    {
        bool returnValue = false;
        TowerFloorInfo floorInfo = Const.FindTowerFloorInfo(floor);
        if (floorInfo != null)
        {
            if (GetFloorState(floor).Equals(TowerFloorState.Complete))
            {
                db.RunInTransaction(() =>
                {
                    ReceiveWealth(floorInfo.rewardType, floorInfo.rewardCount);
                    int index = floor - 1;
                    clearFloors[index] = true;
                    SetClearFloors(clearFloors);
                });
                rewardType = floorInfo.rewardType;
                rewardCount = floorInfo.rewardCount;
                returnValue = true;
                return returnValue;
            }
        }
        rewardType = WealthType.gold;
        rewardCount = 0;
        return returnValue;
    }

    /// <summary>
    /// Every write here happens in one transaction. Rewards are credited first, then mode-specific
    /// progress is recorded, then the current settings are saved. The method returns true once the
    /// transaction call returns, and newlyCompleteQuestList stays null when no quest check ran.
    /// </summary>
    public static bool OnGameOver(StageInfo stageInfo, GameOverType type, int gold, int diamond, out List<QuestRecord> newlyCompleteQuestList, int lastFloor)
    {
        List<QuestRecord> newQuestList = null;

        db.RunInTransaction(() =>
        {
            if (gold > 0)
            {
                SetGold(Gold + gold); // 획득처리
            }

            if (diamond > 0)
            {
                SetDiamond(Diamond + diamond); // 획득처리
            }

            if (type.Equals(GameOverType.Victory))
            {
                switch (stageInfo.mode)
                {
                    case GameMode.Stage:
                        // Each pointer advances only when the played stage equals it. For example,
                        // with target 20 and selected 15, winning stage 15 sets selected to 16 and
                        // leaves the target at 20. Winning stage 20 sets both to 21 and completes
                        // stage-clear quests with criteria 20 or less.
                        if (stageInfo.stageNum == SelectedStage)
                        {
                            SetSelectedStage(stageInfo.stageNum + 1);
                        }

                        if (stageInfo.stageNum == TargetStage)
                        {
                            SetTargetStage(stageInfo.stageNum + 1);
                            newQuestList = AddCompletequestsIfPossible(QuestType.stageClear, criteria => criteria <= stageInfo.stageNum);
                        }
                        break;
                    case GameMode.Dungeon:
                        // Brings the existing cooltimes up to date in memory only.
                        // SetClearDungeons at the end of this case persists the list once.
                        UpdateDungeonCooltime(false); // 던전에 들어갔다 나온 경우에만 이루어지는 여정을 미리 반영하여 아래 기록 및 통계 산출에 사용함.
                        int dungeonId = stageInfo.dungeonId;
                        DungeonInfo clearDungeonInfo = GetClearDungeonInfo(dungeonId);
                        int cooltimeSec = GetDungeonRecord(dungeonId).cooltimeSec;
                        if (clearDungeonInfo == null)
                        {
                            // A first clear adds the dungeon with its full cooltime from the
                            // record and completes the dungeon-clear quests whose criteria equals
                            // this dungeon id.
                            clearDungeons.Add(new DungeonInfo(dungeonId, cooltimeSec)); // 기록
                            newQuestList = AddCompletequestsIfPossible(QuestType.dungeonClear, criteria => criteria.Equals(stageInfo.dungeonId));
                        }
                        else
                        {
                            clearDungeonInfo.SetCooltime(cooltimeSec); // tryEnterTime은 던전에 입장시간 표시용이기 때문에 던전을 이미 클리어 했으면 tryEnterTime은 갱신하지 않음.
                        }
                        SetClearDungeons(clearDungeons);
                        break;
                }
            }

            // Runs for soul tower games whether they ended in victory or not.
            // OnGameOverInSoulTowerMode works out the cleared floor itself.
            if (stageInfo.mode.Equals(GameMode.SoulTower))
            {
                OnGameOverInSoulTowerMode(type, lastFloor);
            }

            // Writes the current in-memory values of these three settings to the database with the
            // rest of the game-over changes.
            SetAutoAttackOn(AutoAttackOn, true);
            SetGameSpeedUpOn(GameSpeedUpOn);
            SetGameSpeedUpRemainTime(GameSpeedUpRemainTime);
        });
        newlyCompleteQuestList = newQuestList;
        return true;
    }

    /// <summary>
    /// Opens a transaction only when there is something positive to credit.
    /// </summary>
    public static void ApplyMultiplicationAdReward(int rewardGold, int rewardDiamond)
    {
        if (rewardGold > 0 || rewardDiamond > 0)
        {
            db.RunInTransaction(() =>
            {
                if (rewardGold > 0)
                {
                    SetGold(Gold + rewardGold);
                }

                if (rewardDiamond > 0)
                {
                    SetDiamond(Diamond + rewardDiamond);
                }
            });
        }
    }

    /// <summary>
    /// Subtracts the whole seconds elapsed since the last application from each dungeon with a
    /// positive cooltime. For example, realtime 130.7 with 100 already applied subtracts 30 and
    /// moves the mark to 130, so the 0.7 carries over to the next call.
    /// </summary>
    public static void UpdateDungeonCooltime(bool dbSync = true)
    {
        int passedTimeAfterLastUpdate = (int)(Time.realtimeSinceStartup - appliedDungeonCooltime);
        if (passedTimeAfterLastUpdate > 0)
        {
            foreach (var info in clearDungeons)
            {
                if (info.cooltime > 0)
                {
                    info.SetCooltime(info.cooltime - passedTimeAfterLastUpdate);
                }
            }
            appliedDungeonCooltime += passedTimeAfterLastUpdate; // Clock Error 발생 가능성 있음.
        }
        // Runs even when no whole second has passed, which persists the list whenever dbSync is
        // true.
        SetClearDungeons(clearDungeons, dbSync);
    }

    public static void SetBgmVolume(float volume, bool dbSync = true)
    {
        BgmVolume = volume;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.BgmVolume, volume);
        }
    }

    public static void SetSoundVolume(float volume, bool dbSync = true)
    {
        SoundVolume = volume;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.SoundVolume, volume);
        }
    }

    public static void SetAutoAttackOn(bool isOn, bool dbSync = true)
    {
        AutoAttackOn = isOn;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.AutoAttackOn, isOn);
        }
    }

    public static void SetGameSpeedUpOn(bool isOn, bool dbSync = true)
    {
        GameSpeedUpOn = isOn;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.GameSpeedUpOn, isOn);
        }
    }

    public static void SetGameSpeedUpRemainTime(int remainTime, bool dbSync = true)
    {
        remainTime = Mathf.Clamp(remainTime, 0, 1200);
        GameSpeedUpRemainTime = remainTime;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.GameSpeedUpRemainTime, remainTime);
        }
    }

    /// <summary>
    /// Requires a record in the Complete state, so a reward already taken (ReceivedReward) cannot
    /// be claimed again. The quest's diamond reward is read from the database by id and credited in
    /// the same transaction as the state change.
    /// </summary>
    public static bool TakeQuestReward(int questId, out int rewardDia)
    {
        CompleteQuestRecord completequest = completeQuests.Find(x => x.questId.Equals(questId));
        if (completequest != null)
        {
            if (completequest.state.Equals(QuestState.Complete))
            {
                QuestRecord quest = db.GetGameRecord<QuestRecord>(questId);
                if (quest != null)
                {
                    db.RunInTransaction(() =>
                    {
                        SetDiamond(Diamond + quest.rewardDia);
                        SetCompleteQuest(questId, QuestState.ReceivedReward);
                    });
                    rewardDia = quest.rewardDia;
                    return true;
                }
            }
        }
        rewardDia = 0;
        return false;
    }

    /// <summary>
    /// A single write, so no transaction is used. A non-positive count changes nothing.
    /// </summary>
    public static bool TakeMailboxItem(int diaCount)
    {
        if (diaCount > 0)
        {
            SetDiamond(Diamond + diaCount); // 획득처리
            return true;
        }
        return false;
    }

    public static void SetTutorialComplete(bool complete, bool dbSync = true)
    {
        TutorialComplete = complete;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.TutorialComplete, complete);
        }
    }

    private static void SetInfiniteSpeedUp(bool b, bool dbSync = true)
    {
        InfiniteSpeedUp = b;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.InfiniteSpeedUp, b);
        }
    }

    private static void SetAdSkip(bool b, bool dbSync = true)
    {
        AdSkip = b;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.AdSkip, b);
        }
    }

    /// <summary>
    /// The package sets the flag and grants a fixed 50 diamonds together.
    /// </summary>
    public static void OnBuyInfiniteSpeedUpPackage()
    {
        db.RunInTransaction(() =>
        {
            SetInfiniteSpeedUp(true);
            SetDiamond(Diamond + 50);
        });
    }

    /// <summary>
    /// The package sets the flag and grants a fixed 120 diamonds and 30 soulstones together.
    /// </summary>
    public static void OnBuyAdSkipPackage()
    {
        db.RunInTransaction(() =>
        {
            SetAdSkip(true);
            SetDiamond(Diamond + 120);
            SetSoulstone(Soulstone + 30);
        });
    }

    public static void SetInUseSkinId(int skinId, bool dbSync = true)
    {
        InUseSkinId = skinId;
        if (dbSync)
        {
            db.UpdateGameInfo(InfoType.InUseSkinId, skinId);
        }
    }

    /// <summary>
    /// The skin must be known to Const, not already owned, have a positive price, and the player
    /// must have enough of its wealth type. Payment and ownership are written in one transaction.
    /// </summary>
    public static bool BuySkinByWealth(int skinId)
    {
        SkinInfo record = Const.FindSkinInfo(skinId);
        if (record != null)
        {
            bool alreadyOwnHero = IsOwnSkin(skinId);
            bool priceExists = record.wealthPrice > 0;
            bool enoughWealth = Util.HasEnoughWealth(record.wealthType, record.wealthPrice);

            if (alreadyOwnHero == false &&
                priceExists &&
                enoughWealth)
            {
                db.RunInTransaction(() =>
                {
                    PayWealth(record.wealthType, record.wealthPrice);
                    ownWealthSkinIds.Add(skinId);
                    SetOwnWealthSkinIds(ownWealthSkinIds);
                });
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A skin that is already listed is not added again. When a new one is added, the whole list is
    /// re-saved as JSON.
    /// </summary>
    public static void OnBuySkinByMoney(int skinId)
    {
        bool alreadyOwn = ownMoneySkinIds.Exists(x => x.Equals(skinId));
        if (alreadyOwn == false)
        {
            ownMoneySkinIds.Add(skinId);
            SetOwnMoneySkinIds(ownMoneySkinIds);
        }
    }
    #endregion

    #region Utils

    public static string GetJsonString(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    /// <summary>
    /// Builds a compact JSON snapshot of the player state. Obscured values are decrypted so the
    /// JSON holds plain numbers, and cleared dungeons are stored as ids only. Per-enum values use
    /// keys made of the prefix, an underscore and the enum name. Any exception, such as a missing
    /// dictionary entry for an enum value, is logged and turns the result into an empty string.
    /// </summary>
    public static string GetUserDataJsonString()
    {
        try
        {
            JObject jo = new JObject();
            jo.Add(_appVersion_, Application.version);
            jo.Add(_dbVersion_, db.GetDatabaseVersion());
            jo.Add(_gold_, Gold.GetDecrypted());
            jo.Add(_diamond_, Diamond.GetDecrypted());
            jo.Add(_soulstone_, Soulstone.GetDecrypted());
            jo.Add(_targetStage_, TargetStage.GetDecrypted());

            int[] clearDungeonIds = new int[clearDungeons.Count];
            for (int i = 0; i < clearDungeons.Count; i++)
            {
                clearDungeonIds[i] = clearDungeons[i].dungeonId;
            }
            jo.Add(_clearDungeons_, JToken.FromObject(clearDungeonIds));

            jo.Add(_clearFloors_, GetClearFloorString(clearFloors));

            Array statTypes = Enum.GetValues(typeof(StatType));
            foreach (StatType statType in statTypes)
            {
                string key = string.Format("{0}_{1}", _statLevel_, statType);
                jo.Add(key, statLevels[statType].GetDecrypted());
            }

            Array scrollIds = Enum.GetValues(typeof(ScrollId));
            foreach (ScrollId scrollId in scrollIds)
            {
                string key = string.Format("{0}_{1}", _scrollCount_, scrollId);
                jo.Add(key, scrollCounts[scrollId]);
            }

            Array artifactIds = Enum.GetValues(typeof(ArtifactId));
            foreach (ArtifactId artifactId in artifactIds)
            {
                string key = string.Format("{0}_{1}", _artifactLevel_, artifactId);
                jo.Add(key, artifactLevels[artifactId].GetDecrypted());
            }

            jo.Add(_ownPets_, JToken.FromObject(ownPets));
            jo.Add(_equippedPetId_, EquippedPetId);
            jo.Add(_equipItems_, JToken.FromObject(equippedItemIds));
            jo.Add(_ownItems_, JToken.FromObject(ownItems));

            jo.Add(_completeQuests_, JToken.FromObject(completeQuests));

            jo.Add(_inUseSkinId_, InUseSkinId);
            jo.Add(_ownWealthSkinIds_, JToken.FromObject(ownWealthSkinIds));

            return jo.ToString(Formatting.None);
        }
        catch (Exception e)
        {
            // Exception appeared while parsing data
            debug.LogError("GetUserDataJsonString() exception : " + e);
            return string.Empty;
        }
    }

    /// <summary>
    /// Both versions must parse as plain integers. For example, current "12" against saved 13
    /// returns false. If either value does not parse, as with "1.2.0", the check passes.
    /// </summary>
    public static bool IsCompatibleAppVersion(JObject jo)
    {
        debug.Log("current app version : " + Application.version + ", saved app version : " + jo[_appVersion_]);
        int currentAppVersionInt;
        int lastPlayedAppVersionInt;
        if (int.TryParse(Application.version, out currentAppVersionInt) &&
            JsonUtil.IntFromJToken(jo[_appVersion_], out lastPlayedAppVersionInt))
        {
            return currentAppVersionInt >= lastPlayedAppVersionInt;
        }
        else
        {
            //배포 전에는 강제 업데이트 기능 필요없음.
            return true;
        }
    }

    //서버로부터 획득한 아이템 목록이 로컬보다 최근 것이 맞으면 true, 로컬 목록에 서버 목록에 없는 레벨이 있으면 false.
    public static bool IsServerItemsUpToDate(JObject jo)
    {
        Array types = Enum.GetValues(typeof(ItemType));
        Dictionary<ItemType, List<OwnItemRecord>> serverOwnItems = new Dictionary<ItemType, List<OwnItemRecord>>();
        foreach (ItemType type in types)
        {
            serverOwnItems[type] = new List<OwnItemRecord>();
        }

        JToken serverItems;
        jo.TryGetValue(_ownItems_, out serverItems);
        if (serverItems != null)
        {
            foreach (ItemType type in types)
            {
                string strType = type.ToString();
                if (serverItems[strType] != null)
                {
                    try
                    {
                        var serverOwnItemRecordList = serverItems[strType].ToObject<List<OwnItemRecord>>();
                        serverOwnItems[type] = serverOwnItemRecordList;
                    }
                    catch (JsonSerializationException e)
                    {
                        debug.LogError("ownItems parsing error : " + e);
                    }
                }
            }
        }

        foreach (ItemType type in types)
        {
            foreach (OwnItemRecord localItem in ownItems[type])
            {
                OwnItemRecord matchServerItem = serverOwnItems[type].Find(x => x.itemId.Equals(localItem.itemId));
                if (matchServerItem == null || localItem.level > matchServerItem.level)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// With a null list nothing changes, and the method still returns true. Otherwise both flags
    /// follow whether a license with id_item 7 or 8 exists, and the money skin list is replaced
    /// entirely by the skins found among the licenses.
    /// </summary>
    public static bool LoadLicenses(List<InAppLicenseItemInfo> licenses)
    {
        db.RunInTransaction(() =>
        {
            if (licenses != null)
            {
                bool infiniteSpeedUpLicenseExist = licenses.Exists(x => x.id_item.Equals(7));
                SetInfiniteSpeedUp(infiniteSpeedUpLicenseExist);

                bool adSkipLicenseExist = licenses.Exists(x => x.id_item.Equals(8));
                SetAdSkip(adSkipLicenseExist);

                List<int> skinIds = new List<int>();
                List<InAppLicenseItemInfo> skinLicenseInfoList = licenses.FindAll(IAPUtil.IsSkinLicenseInfo);
                foreach (InAppLicenseItemInfo skinLicenseInfo in skinLicenseInfoList)
                {
                    int skinId = IAPUtil.InAppLicenseItemInfo2SkinId(skinLicenseInfo);
                    skinIds.Add(skinId);
                }
                SetOwnMoneySkinIds(skinIds);
            }
        });
        return true;
    }

    /// <summary>
    /// Applies a JSON snapshot in one transaction, with every setter persisting. Each field is
    /// applied only when its token is present and parses, so missing fields keep their local
    /// values. Speed-up is always cancelled, and skin fields fall back to defaults when absent. The
    /// method returns true once the transaction call returns.
    /// </summary>
    public static bool LoadUserDataFromJObject(JObject jo)
    {
        db.RunInTransaction(() =>
        {
            int intValue;
            if (JsonUtil.IntFromJToken(jo[_gold_], out intValue))
            {
                SetGold(intValue);
            }
            if (JsonUtil.IntFromJToken(jo[_diamond_], out intValue))
            {
                SetDiamond(intValue);
            }
            if (JsonUtil.IntFromJToken(jo[_soulstone_], out intValue))
            {
                SetSoulstone(intValue);
            }
            if (JsonUtil.IntFromJToken(jo[_targetStage_], out intValue))
            {
                SetTargetStage(intValue);
            }

            // [NOTE] Util.StringToObject<DungeonInfo>(strClearDungeons)이 실패하면 unity서버가 죽는다... 그래서 unityweb의 함수와 타입 지정 방식을 다르게 해준다.
            JToken clearDungeons;
            jo.TryGetValue(_clearDungeons_, out clearDungeons);
            if (clearDungeons != null)
            {
                try
                {
                    // Only ids come from the JSON. A dungeon already known locally keeps its local
                    // cooltime, while a new one starts at the full cooltimeSec from its record.
                    int[] clearDungeonIds = clearDungeons.ToObject<int[]>();
                    List<DungeonInfo> clearDungeonList = new List<DungeonInfo>();
                    foreach (int dungeonId in clearDungeonIds)
                    {
                        DungeonInfo localInfo = GetClearDungeonInfo(dungeonId);
                        int cooltime = (localInfo == null) ? GetDungeonRecord(dungeonId).cooltimeSec : localInfo.cooltime;
                        DungeonInfo info = new DungeonInfo(dungeonId, cooltime);
                        clearDungeonList.Add(info);
                    }
                    SetClearDungeons(clearDungeonList);
                }
                catch (JsonSerializationException e)
                {
                    debug.LogError("clearDungeons parsing error : " + e);
                }
            }

            string strClearFloors;
            if (JsonUtil.StringFromJToken(jo[_clearFloors_], out strClearFloors))
            {
                SetClearFloors(GetClearFloorsFromString(strClearFloors));
            }


            // Reads the same keys, made of the prefix and the enum name, that
            // GetUserDataJsonString writes.
            Array statTypes = Enum.GetValues(typeof(StatType));
            foreach (StatType statType in statTypes)
            {
                string key = string.Format("{0}_{1}", _statLevel_, statType);
                int level;
                if (JsonUtil.IntFromJToken(jo[key], out level))
                {
                    SetStatLevel(statType, level);
                }
            }

            Array scrollIds = Enum.GetValues(typeof(ScrollId));
            foreach (ScrollId scrollId in scrollIds)
            {
                string key = string.Format("{0}_{1}", _scrollCount_, scrollId);
                int count;
                if (JsonUtil.IntFromJToken(jo[key], out count))
                {
                    SetScrollCount(scrollId, count);
                }
            }

            Array artifactIds = Enum.GetValues(typeof(ArtifactId));
            foreach (ArtifactId artifactId in artifactIds)
            {
                string key = string.Format("{0}_{1}", _artifactLevel_, artifactId);
                int level;
                if (JsonUtil.IntFromJToken(jo[key], out level))
                {
                    SetArtifactLevel(artifactId, level);
                }
            }

            JToken jtOwnItems;
            jo.TryGetValue(_ownItems_, out jtOwnItems);
            JToken jtEquipItems;
            jo.TryGetValue(_equipItems_, out jtEquipItems);
            // Items are replaced only when both the owned-items and the equipped-items tokens
            // exist. Otherwise the local items are left untouched.
            if (jtOwnItems != null && jtEquipItems != null)
            {
                Dictionary<ItemType, List<OwnItemRecord>> oldOwnItems = new Dictionary<ItemType, List<OwnItemRecord>>();
                foreach (var pair in ownItems)
                {
                    // Copies each list, because ClearOwnItems empties the same list instances that
                    // ownItems holds.
                    oldOwnItems[pair.Key] = new List<OwnItemRecord>(pair.Value);
                }
                ClearOwnItems();

                Array types = Enum.GetValues(typeof(ItemType));
                foreach (ItemType type in types)
                {
                    string strType = type.ToString();
                    bool loaded = false;
                    // A type is reloaded from the JSON only when both of its tokens exist, its
                    // list parses, and its equipped id parses. In that case the stored equip id is
                    // replaced as well.
                    if (jtOwnItems[strType] != null && jtEquipItems[strType] != null)
                    {
                        try
                        {
                            List<OwnItemRecord> infoList = jtOwnItems[strType].ToObject<List<OwnItemRecord>>();
                            int equipItemId;
                            if (JsonUtil.IntFromJToken(jtEquipItems[strType], out equipItemId))
                            {
                                foreach (OwnItemRecord info in infoList)
                                {
                                    SetOwnItem(info.itemId, info.level);
                                }
                                SetEquipItemId(type, equipItemId);
                                loaded = true;
                            }
                        }
                        catch (JsonSerializationException e)
                        {
                            debug.LogError("ownItems parsing error : " + e);
                        }
                    }
                    if (!loaded)
                    {
                        // This type's items stay as they were here.
                        foreach (OwnItemRecord info in oldOwnItems[type])
                        {
                            SetOwnItem(info.itemId, info.level);
                        }
                    }
                }
            }

            JToken ownPetsJt;
            jo.TryGetValue(_ownPets_, out ownPetsJt);
            if (ownPetsJt != null)
            {
                try
                {
                    // The list is parsed before ClearOwnPets runs, so a parse failure leaves the
                    // local pets as they were. Completed quests follow the same order below.
                    List<OwnPetRecord> infoList = ownPetsJt.ToObject<List<OwnPetRecord>>();
                    ClearOwnPets();
                    foreach (OwnPetRecord info in infoList)
                    {
                        SetOwnPet(info.petId, info.level);
                    }
                }
                catch (JsonSerializationException e)
                {
                    debug.LogError("ownPets parsing error : " + e);
                }
            }

            if (JsonUtil.IntFromJToken(jo[_equippedPetId_], out intValue))
            {
                SetEquippedPetId(intValue);
            }

            JToken completeQuestsJt;
            jo.TryGetValue(_completeQuests_, out completeQuestsJt);
            if (completeQuestsJt != null)
            {
                try
                {
                    List<CompleteQuestRecord> completeQuestList = completeQuestsJt.ToObject<List<CompleteQuestRecord>>();
                    ClearCompleteQuests();
                    foreach (CompleteQuestRecord completeQuest in completeQuestList)
                    {
                        SetCompleteQuest(completeQuest.questId, completeQuest.state);
                    }
                }
                catch (JsonSerializationException e)
                {
                    debug.LogError("completeQuest parsing error : " + e);
                }
            }

            SetGameSpeedUpRemainTime(0); // 캔슬처리
            SetGameSpeedUpOn(false); // 캔슬처리

            // A missing or unparsable skin id falls back to skin 0.
            if (JsonUtil.IntFromJToken(jo[_inUseSkinId_], out intValue))
            {
                SetInUseSkinId(intValue);
            }
            else
            {
                SetInUseSkinId(0);
            }

            JToken ownWealthSkinIdsJt;
            jo.TryGetValue(_ownWealthSkinIds_, out ownWealthSkinIdsJt);
            if (ownWealthSkinIdsJt != null)
            {
                try
                {
                    List<int> ownWealthSkinIds = ownWealthSkinIdsJt.ToObject<List<int>>();
                    SetOwnWealthSkinIds(ownWealthSkinIds);
                }
                catch (JsonSerializationException e)
                {
                    debug.LogError("ownWealthSkinIds parsing error : " + e);
                    // A parse failure and a missing token both reset the wealth skin list to a
                    // single entry, skin 0.
                    SetOwnWealthSkinIds(new List<int>() { 0 });
                }
            }
            else
            {
                SetOwnWealthSkinIds(new List<int>() { 0 });
            }
        });
        return true;
    }

    /// <summary>
    /// Each character is one floor in order, and any character other than '0' counts as true. For
    /// example, "110" gives [true, true, false], and an empty string gives no cleared floors.
    /// </summary>
    private static List<bool> GetClearFloorsFromString(string s)
    {
        List<bool> returnValue = new List<bool>();
        for (int i = 0; i < s.Length; i++)
        {
            bool cleared = !s[i].Equals('0');
            returnValue.Add(cleared);
        }
        return returnValue;
    }

    /// <summary>
    /// Reverse of GetClearFloorsFromString. For example, [true, false] gives "10", and an empty
    /// list gives an empty string.
    /// </summary>
    private static string GetClearFloorString(List<bool> list)
    {
        string returnValue = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            returnValue += list[i] ? "1" : "0";
        }
        return returnValue;
    }

    /// <summary>
    /// Credits through the normal setters, so the gold clamp applies. A wealth type other than
    /// these three is ignored.
    /// </summary>
    private static void ReceiveWealth(WealthType wealthType, int count)
    {
        if (wealthType.Equals(WealthType.gold))
        {
            SetGold(Gold + count);
        }
        else if (wealthType.Equals(WealthType.dia))
        {
            SetDiamond(Diamond + count);
        }
        else if (wealthType.Equals(WealthType.soulstone))
        {
            SetSoulstone(Soulstone + count);
        }
    }

    /// <summary>
    /// Deducts through the normal setters, which floor the result at 0. Callers check affordability
    /// first, as BuySkinByWealth does with Util.HasEnoughWealth.
    /// </summary>
    private static void PayWealth(WealthType wealthType, int price)
    {
        if (wealthType.Equals(WealthType.gold))
        {
            SetGold(Gold - price);
        }
        else if (wealthType.Equals(WealthType.dia))
        {
            SetDiamond(Diamond - price);
        }
        else if (wealthType.Equals(WealthType.soulstone))
        {
            SetSoulstone(Soulstone - price);
        }
    }
    #endregion
}
