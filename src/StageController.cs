/*
 * Runs a stage as a sequence of waves. Init loads one pooled map per wave, places a background and
 * wires the map point sensor. Each Run call advances the wave index and slides the sensor across
 * the next map, so the enemy points it touches spawn enemies. When the index reaches WaveCount,
 * the final wave spawns a real boss or medium bosses instead. Enemy deaths and the sensor reaching
 * a map end both check whether the wave is clear and report it through the wave clear callback.
 * mEnemys holds the live enemies that target attacks pick from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JS;
using System;

public class StageController : Singleton<StageController>
{
    [SerializeField] private Transform _spawnPoint;
    [SerializeField] private Transform _mapStartPoint;
    [SerializeField] private MapPointSensor _mapPointSensor;

    private StageInfo mStage;
    private int mEnemyBaseId;
    private System.Action<bool, int> m_OnWaveClear;
    private System.Action<Enemy> m_OnEnemyDie;
    private System.Action<Enemy, int> m_OnEnemyHurt;

    /// <summary>
    /// Holds the two enemy ids the boss may summon, filled by PrepareSummon. It stays null when too
    /// few ids were used, and SummonEnemy then does nothing.
    /// </summary>
    private int[] mIdsForSummon;
    private GameObject mBackground;

    private Coroutine mGolbinTreasureCoroutine;

    public int WaveCount { get; private set; }

    /// <summary>
    /// Holds one map per entry in stageInfo.waves, indexed by mMapIndex, where -1 means no wave has
    /// started.
    /// </summary>
    private List<Map> mMaps = new List<Map>();
    private int mMapIndex = -1;
    private List<Enemy> mEnemys = new List<Enemy>();
    /// <summary>
    /// Holds the ids of regular enemies spawned in map waves, which are later used to pick medium
    /// bosses and summon ids.
    /// </summary>
    private HashSet<int> mUsedEnemySet = new HashSet<int>();

    /// <summary>
    /// The boss wave is the index past the last map. For example, with WaveCount 3 the index runs
    /// 0, 1, 2 over the maps and 3 is the boss wave.
    /// </summary>
    private bool IsBossWave { get { return mMapIndex == WaveCount; } }
    /// <summary>
    /// This is a one-based wave number, clamped to 1 before the first Run so lookups by WaveNumber
    /// - 1 stay in range.
    /// </summary>
    public int WaveNumber { get { return Mathf.Max(mMapIndex + 1, 1); } }

    private Map CurrentMap
    {
        get
        {
            // Returns null for the boss wave and before the first Run, since no map belongs to
            // those indices.
            if (0 <= mMapIndex && mMapIndex < WaveCount)
            {
                return mMaps[mMapIndex];
            }
            return null;
        }
    }

    // 웨이브 번호를 내 획득 층 기준에 맞춰 변환한 값
    private int SoulTowerFloorStageNum { get { return mStage.floorCriteriaStages[WaveNumber - 1]; } }

    public int EnemyCount { get { return mEnemys.Count; } }

    public void Init(StageInfo stageInfo, Action<bool, int> onWaveClear, Action<Enemy> onEnemyDie, Action<Enemy, int> onEnemyHurt)
    {
        mStage = stageInfo;
        SetEnemyBaseId();
        // Stage mode caps map waves at 3 up to stage 20 and at 4 up to stage 40. Later stages and
        // other modes use one wave per entry in waves, so stage 25 gives four map waves and a
        // fifth boss wave.
        if (stageInfo.mode.Equals(GameMode.Stage) && stageInfo.stageNum <= 20)
        {
            WaveCount = 3;
        }
        else if (stageInfo.mode.Equals(GameMode.Stage) && stageInfo.stageNum <= 40)
        {
            WaveCount = 4;
        }
        else
        {
            WaveCount = stageInfo.waves.Count;
        }
        m_OnWaveClear = onWaveClear;
        m_OnEnemyDie = onEnemyDie;
        m_OnEnemyHurt = onEnemyHurt;

        // The sensor is inactive while maps are placed, so positioning them cannot fire its
        // triggers.
        _mapPointSensor.gameObject.SetActive(false);

        foreach (var wave in stageInfo.waves)
        {
            var mapName = string.Format("Map{0}", wave.mapId);
            var mapObj = PoolMgr.Get(mapName, 1);

            mapObj.transform.SetParent(_mapStartPoint, false);
            // Each map waits 20 units below the start point until RunInternal moves the current
            // one to its origin.
            mapObj.transform.localPosition = new Vector2(0, -20);

            var map = mapObj.GetComponent<Map>();
            mMaps.Add(map);
        }

        _mapPointSensor.gameObject.SetActive(true);

        mMapIndex = -1;
        // BeginOfMap points are ignored. Enemy points spawn one enemy chosen from their ids, and
        // the end point finishes the map.
        _mapPointSensor.Init((MapPointType mapPointType, int[] enemyIds) =>
        {
            switch (mapPointType)
            {
                case MapPointType.BeginOfMap:
                    break;
                case MapPointType.EnemyPoint:
                    AddEnemy(enemyIds);
                    break;
                case MapPointType.EndOfMap:
                    OnArriveEndOfMap();
                    break;
            }
        });

        mEnemys.Clear();

        // Stage mode uses a fixed position per bgId, and an unlisted bgId keeps the origin.
        // Dungeon and soul tower backgrounds start at a random x within fixed bounds.
        if (mStage.mode == GameMode.Stage)
        {
            var bgId = mStage.bgId;
            Vector3 pos = new Vector3(0, 0, 0);

            switch (bgId)
            {
                case 1:
                pos = new Vector3(4.9f, 2.94f, 0f);
                break;

                case 2:
                pos = new Vector3(4.9f, 3.72f, 0f);
                break;

                case 3:
                pos = new Vector3(-10.1f, 3.37f, 0f);
                break;

                case 4:
                pos = new Vector3(-11.3f, 4.24f, 0f);
                break;

                case 5:
                pos = new Vector3(-18.5f, 3.08f, 0f);
                break;
            }
            mBackground = PoolMgr.Get($"Background0{bgId}", pos, null);
        }
        else if (mStage.mode == GameMode.Dungeon)
        {
            var x = UnityEngine.Random.Range(-180f, -10f);
            var pos = new Vector3(x, -0.5f, 0f);
            mBackground = PoolMgr.Get("DungeonBG", pos, null);
        }
        else if (mStage.mode == GameMode.SoulTower)
        {
            var x = UnityEngine.Random.Range(-20.5f, -15f);
            var y = 3.3f;
            var pos = new Vector3(x, y, 0f);
            mBackground = PoolMgr.Get("BackgroundTower", pos, null);
        }
    }

    public void Run()
    {
        RunInternal();
    }

    public void OnGameOver(GameOverType gameoverType)
    {
        // Only a defeat freezes the stage, stopping the sensor, the pending treasure spawn and
        // every tracked enemy. Other outcomes leave them running.
        if (gameoverType.Equals(GameOverType.Defeat))
        {
            _mapPointSensor.Stop();

            if (mGolbinTreasureCoroutine != null)
            {
                StopCoroutine(mGolbinTreasureCoroutine);
                mGolbinTreasureCoroutine = null;
            }

            mEnemys.ForEach(enemy =>
            {
                enemy.Stop();
            });
        }
    }

    public void SummonEnemy(Vector2? pos = null)
    {
        // Summons are dropped outside the Playing state and when PrepareSummon produced no ids.
        // Otherwise one id is picked uniformly and spawned at pos or at the spawn point.
        if (!Singleton<GameController>.Inst.State.Equals(GameController.GameState.Playing))
        {
            return;
        }

        if (mIdsForSummon != null && mIdsForSummon.Length > 0)
        {
            var index = UnityEngine.Random.Range(0, mIdsForSummon.Length);
            var id = mIdsForSummon[index];
            AddEnemy(id, pos);
        }
    }

    public void MoveBackground(float duration)
    {
        mBackground.GetComponent<Background>().Move(duration);
    }

    private Enemy AddEnemy(int id, Vector2? pos = null, bool isMediumBoss = false)
    {
        EnemyId enemyId;
        // Bomb and treasure ids are used as enemy ids directly. Other ids are converted by mode
        // through the stage or floor base id, and an unhandled mode yields enemy id 0.
        if (id == (int)EnemyId.SkelBomb || id == (int)EnemyId.GoblinTreasure)
        {
            enemyId = (EnemyId)id;
        }
        else
        {
            if (mStage.mode.Equals(GameMode.Stage) || mStage.mode.Equals(GameMode.Dungeon))
            {
                enemyId = Calc.Stage.GetEnemyId(id, mEnemyBaseId);
            }
            else if (mStage.mode.Equals(GameMode.SoulTower))
            {
                enemyId = Calc.Stage.GetEnemyIdForSoulTowerMode(id, mStage.beginFloor);
            }
            else
            {
                enemyId = 0;
            }

            // Only enemies from map waves are recorded, so medium bosses and boss summons never
            // add to the set they are drawn from.
            if (!IsBossWave)
            {
                mUsedEnemySet.Add(id);
            }
        }

        var enemyName = enemyId.ToString();
        var enemyObj = PoolMgr.Get(enemyName);
        enemyObj.transform.position = pos != null ? (Vector3)pos.Value : _spawnPoint.position;

        Vector2 scale;
        if (isMediumBoss)
        {
            scale = Const.Stage.MediumBossScale;
        }
        else if (mStage.mode.Equals(GameMode.Stage) || mStage.mode.Equals(GameMode.Dungeon))
        {
            scale = Vector2.one;
        }
        else if (mStage.mode.Equals(GameMode.SoulTower))
        {
            // Soul tower enemies grow 20% per wave from a 0.7 scale. For example, wave 3 gives 0.7
            // × 1.4 = 0.98.
            scale = Vector2.one * 0.7f * (1f + 0.2f * (WaveNumber - 1));
        }
        else
        {
            scale = Vector2.one;
        }

        enemyObj.transform.localScale = scale;

        var enemy = enemyObj.GetComponent<Enemy>();

        var enemyRecord = Data.GetEnemy(enemyId);
        EnemyInfo enemyInfo = null;
        // Bomb stats scale with the hero's max hp and a stage number, which stays 0 in Dungeon
        // mode.
        if (id == (int)EnemyId.SkelBomb)
        {
            int stageNum = 0;
            if (mStage.mode.Equals(GameMode.Stage))
            {
                stageNum = mStage.stageNum;
            }
            else if (mStage.mode.Equals(GameMode.SoulTower))
            {
                stageNum = SoulTowerFloorStageNum;
            }

            enemyInfo = EnemyInfo.CreateBombInfo(enemyRecord, Singleton<Hero>.Inst.MaxHp, stageNum);
        }
        else if (id == (int)EnemyId.GoblinTreasure)
        {
            enemyInfo = EnemyInfo.CreateMimicInfo(enemyRecord, mStage.stageNum);
        }
        else if (mStage.mode.Equals(GameMode.Stage) || mStage.mode.Equals(GameMode.Dungeon))
        {
            var cycle = Calc.Stage.GetEnemyCycle(id, mEnemyBaseId);
            enemyInfo = EnemyInfo.CreateEnemyInfo(enemyRecord, cycle, mStage.stageNum, false);

            // Medium bosses multiply damage, hp and gold by stage constants, with hp passed as
            // both SetHp arguments.
            if (isMediumBoss)
            {
                enemyInfo.SetDamage((int)(enemyInfo.damage * Const.Stage.MediumBossDamageRatio));
                var hp = (int)(enemyInfo.maxHp * Const.Stage.MediumBossHpRatio);
                enemyInfo.SetHp(hp, hp);
                enemyInfo.SetGold((int)(enemyInfo.gold * Const.Stage.MediumBossGoldRatio));
            }
        }
        else if (mStage.mode.Equals(GameMode.SoulTower))
        {
            var cycle = Calc.Stage.GetEnemyCycle(id, mEnemyBaseId);
            enemyInfo = EnemyInfo.CreateEnemyInfo(enemyRecord, cycle, SoulTowerFloorStageNum, false);
            // Soul tower enemies get five times hp in every floor band. Damage scales by band:
            // 0.75 below 1500, 0.85 below 2000, 1.0 below 3000 and 1.2 from 3000. For example,
            // floor stage 1800 with 100 damage gives 85.
            if (SoulTowerFloorStageNum < 1500)
            {
                var damage = (int)(enemyInfo.damage * 0.75f);
                var hp = enemyInfo.maxHp * 5;
                enemyInfo.SetDamage(damage);
                enemyInfo.SetHp(hp, hp);
            }
            else if (SoulTowerFloorStageNum < 2000)
            {
                var damage = (int)(enemyInfo.damage * 0.85f);
                var hp = enemyInfo.maxHp * 5;
                enemyInfo.SetDamage(damage);
                enemyInfo.SetHp(hp, hp);
            }
            else if (SoulTowerFloorStageNum < 3000)
            {
                var damage = enemyInfo.damage;
                var hp = enemyInfo.maxHp * 5;
                enemyInfo.SetDamage(damage);
                enemyInfo.SetHp(hp, hp);
            }
            else
            {
                var damage = (int)(enemyInfo.damage * 1.2f);
                var hp = enemyInfo.maxHp * 5;
                enemyInfo.SetDamage(damage);
                enemyInfo.SetHp(hp, hp);
            }
        }

        // Death and hurt events route back through this controller, which removes dead enemies
        // from mEnemys and checks for a wave clear.
        enemy.Init((int)enemyId, enemyInfo, OnEnemyDie, OnEnemyHurt);

        mEnemys.Add(enemy);

        return enemy;
    }

    private Enemy AddEnemy(int[] ids, Vector2? pos = null)
    {
        var count = ids.Length;
        // An empty array spawns nothing and returns null. Otherwise one id is chosen uniformly,
        // since the integer Random.Range excludes count.
        if (count > 1)
        {
            var index = UnityEngine.Random.Range(0, count);
            var id = ids[index];
            return AddEnemy(id, pos);
        }
        else if (count == 1)
        {
            return AddEnemy(ids[0], pos);
        }
        return null;
    }

    private Boss AddBoss(BossId bossId)
    {
        Boss boss = null;

        var bossName = bossId.ToString();
        var bossObj = PoolMgr.Get(bossName);
        bossObj.transform.position = _spawnPoint.position;

        boss = bossObj.GetComponent<Boss>();

        var bossRecord = Data.GetBoss(bossId);
        EnemyInfo bossInfo = null;

        if (mStage.mode.Equals(GameMode.Stage))
        {
            bossInfo = EnemyInfo.CreateEnemyInfo(bossRecord, Calc.Stage.GetBossCycle(mStage.stageNum), mStage.stageNum, true);
            // Stage 1 bosses are cut to a third of damage, second damage and hp.
            if(mStage.stageNum.Equals(1))
            {
                bossInfo.SetDamage(Util.Float2Int(bossInfo.damage * 0.33f));
                bossInfo.SetDamage2(Util.Float2Int(bossInfo.damage2 * 0.33f));
                var hp = Util.Float2Int(bossInfo.maxHp * 0.33f);
                bossInfo.SetHp(hp, hp);
            }
        }
        else if (mStage.mode.Equals(GameMode.Dungeon))
        {
            bossInfo = EnemyInfo.CreateDungeonBossInfo(bossRecord);
        }
        else if (mStage.mode.Equals(GameMode.SoulTower))
        {
            var stageNum = SoulTowerFloorStageNum;

            debug.Log("[soultower] boss's stageNum : " + stageNum);

            bossInfo = EnemyInfo.CreateEnemyInfo(bossRecord, Calc.Stage.GetBossCycle(stageNum), stageNum, true);
            // Soul tower bosses keep 90% of their damage and 70% of their hp.
            var damage = (int)(bossInfo.damage * 0.9f);
            var hp = (int)(bossInfo.maxHp * 0.7f);
            bossInfo.SetDamage(damage);
            bossInfo.SetHp(hp, hp);
        }

        // Artifacts then reduce boss stats in any mode. Hp down passes the unchanged max hp and a
        // reduced second value, so 10000 max with a value of 0.1 gives 9000. Damage down scales
        // both damage values.
        if (bossInfo != null)
        {
            var bossHpDownArtifactLevel = Data.GetArtifactLevel(ArtifactId.BossHpDown);
            if (bossHpDownArtifactLevel > 0)
            {
                var bossHpDown = Calc.GetArtifactValue(ArtifactId.BossHpDown, bossHpDownArtifactLevel);
                bossInfo.SetHp(bossInfo.maxHp, Util.Float2Int(bossInfo.maxHp * (1f - bossHpDown)));
            }

            var bossDamageDownArtifactLevel = Data.GetArtifactLevel(ArtifactId.BossDamageDown);
            if (bossDamageDownArtifactLevel > 0)
            {
                var bossDamageDown = Calc.GetArtifactValue(ArtifactId.BossDamageDown, bossDamageDownArtifactLevel);
                bossInfo.SetDamage(Util.Float2Int(bossInfo.damage * (1f - bossDamageDown)));
                bossInfo.SetDamage2(Util.Float2Int(bossInfo.damage2 * (1f - bossDamageDown)));
            }
        }

        boss.Init((int)bossId, bossInfo, OnEnemyDie, OnEnemyHurt);
        // The boss gets SummonEnemy as its summon callback, which uses the ids PrepareSummon chose
        // just before.
        boss.InitBoss(SummonEnemy);

        mEnemys.Add(boss);

        return boss;
    }

    private void AddMediumBoss()
    {
        int[] targetEnemyIds = null;
        // Candidates are the ids used in earlier waves, or ids 1 to NormalEnemyCount when none
        // were used. The same id may be picked more than once.
        if (mUsedEnemySet.Count > 0)
        {
            targetEnemyIds = new int[mUsedEnemySet.Count];
            mUsedEnemySet.CopyTo(targetEnemyIds);
        }
        else
        {
            var enemyCount = Data.NormalEnemyCount;
            targetEnemyIds = new int[enemyCount];
            for (int i = 0; i < enemyCount; i++)
            {
                targetEnemyIds[i] = i + 1;
            }
        }

        if (targetEnemyIds != null && targetEnemyIds.Length > 0)
        {
            for (int i = 0; i < Const.Stage.MediumBossCountPerStage; ++i)
            {
                var index = UnityEngine.Random.Range(0, targetEnemyIds.Length);
                var id = targetEnemyIds[index];
                // Medium bosses line up to the right of the spawn point, spaced by the gap
                // constant, so the third sits at 2 × gap.
                Vector2 pos = _spawnPoint.position + Vector3.right * Const.Stage.GapBeetweenMediumBosses * i;
                AddEnemy(id, pos, true);
            }
        }
    }

    private bool IsClear()
    {
        // Null or dead entries count as gone. Map waves also need the current map deactivated by
        // its end point, so killing everything early does not clear the wave. The boss wave only
        // needs the enemies gone.
        var bRemainedNone = (mEnemys.Count == 0) || mEnemys.TrueForAll(e => e == null || e.IsDie);
        if (IsBossWave)
        {
            return bRemainedNone;
        }
        return bRemainedNone && ArriveEndOfMap;
    }

    private void OnEnemyDie(Enemy enemy)
    {
        if (m_OnEnemyDie != null)
        {
            m_OnEnemyDie(enemy);
        }

        // The clear check follows removal, so the last death in a wave can trigger the wave clear
        // callback.
        mEnemys.Remove(enemy);

        HandleIfWaveClear();
    }

    private void HandleIfWaveClear()
    {
        if (IsClear())
        {
            if (m_OnWaveClear != null)
            {
                // On clear, the pending treasure spawn is cancelled so it cannot appear after the
                // wave. Nothing happens when no wave clear callback is set.
                if (mGolbinTreasureCoroutine != null)
                {
                    StopCoroutine(mGolbinTreasureCoroutine);
                    mGolbinTreasureCoroutine = null;
                }
                m_OnWaveClear(IsBossWave, WaveNumber);
            }
        }
    }

    private void OnEnemyHurt(Enemy enemy, int damage)
    {
        if (m_OnEnemyHurt != null)
        {
            m_OnEnemyHurt(enemy, damage);
        }
    }

    /// <summary>
    /// The current map's inactive state serves as the end-of-map flag set by OnArriveEndOfMap. It
    /// is false for the boss wave.
    /// </summary>
    private bool ArriveEndOfMap { get { return 0 <= mMapIndex && mMapIndex < WaveCount && !mMaps[mMapIndex].gameObject.activeSelf; } }

    private void OnArriveEndOfMap()
    {
        // Stopping the sensor and hiding the map marks this wave's travel as done for IsClear.
        _mapPointSensor.Stop();
        mMaps[mMapIndex].gameObject.SetActive(false);

        HandleIfWaveClear();
    }

    public bool GetWaveProgress(out int wave, out float progress)
    {
        // Progress is the sensor's distance past the map's begin point divided by the map length.
        // For example, begin x 2, length 40 and sensor x 12 gives 0.25. The boss wave and the time
        // before the first Run return false with -1 values.
        if (0 <= mMapIndex && mMapIndex < WaveCount && 0 < WaveNumber && WaveNumber <= WaveCount)
        {
            wave = WaveNumber;

            float mapLength = mMaps[mMapIndex].MapLength;
            float progressX = _mapPointSensor.transform.position.x - mMaps[mMapIndex].BeginPointX;

            progress = progressX / mapLength;

            return true;
        }
        wave = -1;
        progress = -1f;
        return false;
    }

    private bool RunInternal()
    {
        // Each call advances exactly one wave. Past the boss wave it returns false and does
        // nothing else.
        ++mMapIndex;

        // SoulTowerFloorStageNum follows WaveNumber, so the soul tower base id is recomputed after
        // the index moves.
        if (mStage.mode.Equals(GameMode.SoulTower))
        {
            SetEnemyBaseId();
        }
        
        // The boss wave uses no map. A real boss gets summon ids and the boss bar; otherwise
        // medium bosses spawn.
        if (mMapIndex == WaveCount)
        {
            if (mStage.isRealBoss)
            {
                PrepareSummon();
                AddBoss(mStage.bossId);
                GameUIMgr.Inst.SetBossHealthBarActive(true);

                if (mStage.mode.Equals(GameMode.Stage) || mStage.mode.Equals(GameMode.SoulTower))
                    GameUIMgr.Inst.ShowBossWarning();
            }
            else
            {
                AddMediumBoss();
            }
            SoundMng.instance.PlayMusic(MusicType.BGBoss);
            return true;
        }
        else if (0 <= mMapIndex && mMapIndex < WaveCount)
        {
            // The sensor returns to the start point's x, and the current map moves to the origin,
            // before the sensor runs across it.
            Vector2 pos = _mapPointSensor.transform.position;
            pos.x = _mapStartPoint.position.x;
            _mapPointSensor.transform.position = pos;

            mMaps[mMapIndex].transform.localPosition = Vector2.zero;
            _mapPointSensor.Run(Const.Stage.EnemySpawnSpeed);

            // Only Stage mode rolls for a treasure spawn in each map wave.
            if (mStage.mode.Equals(GameMode.Stage))
            {
                mGolbinTreasureCoroutine = StartCoroutine(ReserveGolbinTreasureAddition());
            }

            if (mMapIndex == 0)
            {
                SoundMng.instance.PlayMusic(MusicType.BGWave);
            }
            return true;
        }
        return false;
    }

    private void PrepareSummon()
    {
        if (mStage.mode.Equals(GameMode.Stage) || mStage.mode.Equals(GameMode.SoulTower))
        {
            // Takes two adjacent entries of the used-id set. With 4 ids, firstIndex falls in 0 to
            // 2, so firstIndex + 1 stays in range. With fewer than 2 ids, mIdsForSummon keeps its
            // previous value.
            if (mUsedEnemySet.Count >= 2)
            {
                var ids = new int[mUsedEnemySet.Count];
                mUsedEnemySet.CopyTo(ids);
                if (ids != null && ids.Length >= 2)
                {
                    var firstIndex = UnityEngine.Random.Range(0, ids.Length - 1);
                    mIdsForSummon = new int[2];
                    mIdsForSummon[0] = ids[firstIndex];
                    mIdsForSummon[1] = ids[firstIndex + 1];
                }
            }
        }
        else if (mStage.mode.Equals(GameMode.Dungeon))
        {
            // Dungeon picks a first id and its successor. With 10 normal enemies, the first is 1
            // to 9 and the second is 2 to 10.
            var first = UnityEngine.Random.Range(0, Data.NormalEnemyCount - 1) + 1;
            mIdsForSummon = new int[2];
            mIdsForSummon[0] = first;
            mIdsForSummon[1] = first + 1;
        }
    }

    private IEnumerator ReserveGolbinTreasureAddition()
    {
        // There is one roll per wave. The delay is a whole number of seconds up to the sensor's
        // crossing time, so length 60 at speed 4 gives 0 to 15.
        var probability = UnityEngine.Random.value;
        if (probability < Const.Stage.golbinTreasureAppearProbabilityPerWave)
        {
            var maxDelay = CurrentMap.MapLength / Const.Stage.EnemySpawnSpeed;
            var delay = UnityEngine.Random.Range(0f, maxDelay);
            delay = Mathf.Floor(delay);

            yield return YieldInstructionCache.WaitForSeconds(delay);

            AddEnemy((int)EnemyId.GoblinTreasure);
        }
    }

    // mStageInfo가 불러와진 후에 호출되어야 한다.
    private void SetEnemyBaseId()
    {
        var mode = mStage.mode;
        if (mode.Equals(GameMode.Stage) || mode.Equals(GameMode.Dungeon))
        {
            mEnemyBaseId = Calc.Stage.GetEnemyBaseId(mStage.stageNum);
        }
        else if (mode.Equals(GameMode.SoulTower))
        {
            // Soul tower mode bases enemies on the floor mapped from the current wave, so the
            // result depends on mMapIndex.
            mEnemyBaseId = Calc.Stage.GetEnemyBaseId(SoulTowerFloorStageNum);
        }
    }

    public bool OnTargetAttack(List<DamageInfo> damageInfos)
    {
        if (mEnemys.Count > 0)
        {
            Enemy targetEnemy = null;

            // An unshielded living boss is always targeted first. Otherwise a random living
            // non-boss enemy takes the hit.
            var boss = mEnemys.Find(x => x is Boss);
            if (boss != null && !((Boss)boss).IsShield && !boss.IsDie)
            {
                targetEnemy = boss;
            }
            else
            {
                var normal = mEnemys.FindAll(x => x != boss && x != null && !x.IsDie);
                if (normal.Count > 0)
                {
                    var rndIndex = UnityEngine.Random.Range(0, normal.Count);
                    targetEnemy = normal[rndIndex];
                }
            }

            // Returns true only when damage reaches a DamageSensor on the target. An empty list,
            // no valid target or a target without a sensor returns false.
            if (targetEnemy != null)
            {
                var damageSensor = targetEnemy.GetComponentInChildren<DamageSensor>();
                if (damageSensor != null)
                {
                    damageSensor.DeliverDamage(damageInfos);
                    return true;
                }
            }
        }
        return false;
    }
}
