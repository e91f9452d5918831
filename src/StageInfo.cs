/*
 * Describes the stage to run and is built by one factory per game mode. Stage mode parses wave ids
 * from its record and derives the background and boss. Dungeon mode takes the stage number and
 * boss from its record and has no waves. Soul tower mode gathers monster waves and an optional
 * boss from a list of floors. The constructor is private, so the factories are the only way to
 * create one, and fields used by only one mode keep their defaults in the others.
 */
using System.Collections.Generic;
public class StageInfo
{
    private StageInfo(GameMode mode, int stageNum, int bgId, bool isRealBoss, BossId bossId, List<WaveInfo> waveInfos)
    {
        this.mode = mode;
        this.stageNum = stageNum;
        this.bgId = bgId;
        this.isRealBoss = isRealBoss;
        this.bossId = bossId;
        this.waves = waveInfos;
    }

    public static StageInfo CreateForStageMode(StageRecord record, int stageNum)
    {
        // Entries that do not parse as ints, such as an empty one from a trailing comma, are
        // skipped.
        var waveIds = record.mapIds.Split(',');
        var waveInfos = new List<WaveInfo>();
        for (int i = 0; i < waveIds.Length; i++)
        {
            int waveId;
            if (int.TryParse(waveIds[i], out waveId))
            {
                var waveInfo = new WaveInfo(waveId);
                waveInfos.Add(waveInfo);
            }
        }

        int bgId = Calc.Stage.GetBgIdFromStageNumber(stageNum);
        int stageVolume = Const.Stage.RealBossAppearStagePeriod;
        int bossCount = Data.StageBossCount;
        // Every RealBossAppearStagePeriod-th stage has a real boss, cycling through the bosses;
        // with a period of 10 and 3 bosses, stages 10, 20, 30 and 40 give ids 1, 2, 3 and 1, and
        // other stages use id 1.
        bool isRealBoss = (stageNum % stageVolume == 0);
        BossId bossId = (BossId)(isRealBoss ? (((stageNum / stageVolume) - 1) % bossCount) + 1 : 1);

        // Stage 1 is forced to a real boss of type BaseBoss regardless of the period.
        if (stageNum.Equals(1))
        {
            isRealBoss = true;
            bossId = BossId.BaseBoss;
        }

        return new StageInfo(GameMode.Stage, stageNum, bgId, isRealBoss, bossId, waveInfos);
    }

    public static StageInfo CreateForDungeonMode(DungeonRecord record)
    {
        var waveInfos = new List<WaveInfo>();
        // Dungeon and soul tower use a bgId of -1; only stage mode computes one.
        return new StageInfo(GameMode.Dungeon, record.stageNum, -1, true, record.bossId, waveInfos) { dungeonId = record.id };
    }

    public static StageInfo CreateForSoulTowerMode(List<TowerFloorInfo> floorInfos)
    {
        var floorCriteriaStages = new List<int>();
        var waveInfos = new List<WaveInfo>();
        for (int i = 0; i < floorInfos.Count; i++)
        {
            var floorInfo = floorInfos[i];
            if (floorInfo.waveType.Equals(WaveType.Monster))
            {
                int waveId = floorInfos[i].waveId;
                var waveInfo = new WaveInfo(waveId);
                waveInfos.Add(waveInfo);
            }
            // Every floor, boss floors included, adds its stage, so floorCriteriaStages lines up
            // one to one with floorInfos while waves holds only monster floors.
            floorCriteriaStages.Add(floorInfo.stage);
        }

        bool isRealBoss;
        BossId realBossId;
        // Only the first boss floor is used, and its waveId is cast to a BossId.
        var bossFloorInfo = floorInfos.Find(x => x.waveType.Equals(WaveType.Boss));
        if (bossFloorInfo != null)
        {
            isRealBoss = true;
            realBossId = (BossId)bossFloorInfo.waveId;
        }
        else
        {
            isRealBoss = false;
            realBossId = BossId.BaseBoss;
        }

        // floorInfos must not be empty; the first floor supplies the stage number and beginFloor.
        return new StageInfo(GameMode.SoulTower, floorInfos[0].stage, -1, isRealBoss, realBossId, waveInfos)
        { beginFloor = floorInfos[0].floor, floorCriteriaStages = floorCriteriaStages };
    }

    public GameMode mode;
    public int stageNum;
    public bool isRealBoss;
    public BossId bossId;
    public int bgId;
    public List<WaveInfo> waves;

    public int dungeonId;

    public int beginFloor;
    public List<int> floorCriteriaStages;
}
