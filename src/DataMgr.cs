/*
 * Keeps one persistent manager for two encrypted database managers: a writable user database and a
 * read-only game database. Awake sets up the Secure and DBUtil helpers, points both managers at
 * the Android app's internal files directory under encrypted file names, and then enables them.
 * Start brings the user schema up to the latest version one step at a time and then loads Data.
 * Only if that succeeds does it mark itself initialized and start a recurring randomization of
 * obscured values. Other code reads game records, writes user records through the helper methods,
 * and can group writes with RunInTransaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Assertions;
using SimpleSQL;
using JS;

public class DataMgr : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to wake up; any later instance destroys its own GameObject in
    /// Awake.
    /// </summary>
    public static DataMgr Inst { get; private set; }

    [SerializeField] private SimpleSQLManager userDB;
    [SerializeField] private SimpleSQLManager encryptedGameDB;

    /// <summary>
    /// Alias for encryptedGameDB, assigned in InitSQLManagers before paths and names are applied.
    /// </summary>
    private SimpleSQLManager gameDB;

    /// <summary>
    /// Becomes true only when Init finishes without an exception. The pause and quit handlers check
    /// it, so Data is not touched after a failed load.
    /// </summary>
    private bool mInitialized = false;

    private const string _DatabaseVersion_ = "DatabaseVersion";

    //transaction의 중첩 처리를 위해서 따로 변수 관리
    private int mTransactionDepth = 0;

    #region Methods
    private void Awake() {
        if(Inst == null) {
            DontDestroyOnLoad(gameObject);
            Inst = this;

            // InitUtils must run first, because SetDBWorkingName calls Secure.EncryptName, which
            // depends on Secure.Initialize.
            InitUtils();
            InitSQLManagers();
        }else {
            Destroy(gameObject);
        }
    }

    private void InitUtils() {
        const string PASS = "SECURE_PASS_PLACEHOLDER";
        const string SALT = "SECURE_SALT_PLACEHOLDER";
        Secure.Initialize(PASS, SALT);

        // Whether DBUtil encrypts is taken from the game settings, and the crypto delegates come
        // from Secure.
        DBUtil.Init(Const.Setting.useDBSecurity /*encrypt*/, null/*configurator*/, Secure.Encrypt, Secure.Decrypt, Secure.EncryptName, Secure.DecryptName, Secure.Hash);
    }

    private void InitSQLManagers() {
        gameDB = encryptedGameDB;
        
        SetDBPath();
        SetDBWorkingName();
        
        // Both managers are enabled only after their base path and working name have been
        // assigned.
        userDB.gameObject.SetActive(true);
        gameDB.gameObject.SetActive(true);
    }

    private void SetDBPath() {
        string nonBackupFilesDir = string.Empty;
        string persistentDataDir = string.Empty;

        // Calls the Android Java API through JNI to get the canonical path of the current
        // activity's files directory. The using blocks release the Java references, and this path
        // exists only on an Android player.
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity")) 
        using (AndroidJavaObject filesDir = currentActivity.Call<AndroidJavaObject>("getFilesDir"))
        {
            string canonicalPath = filesDir.Call<string>("getCanonicalPath");
            nonBackupFilesDir = canonicalPath;

            persistentDataDir = canonicalPath;
        }

        // Both databases are placed in that same directory.
        userDB.overrideBasePath = nonBackupFilesDir;
        gameDB.overrideBasePath = persistentDataDir;
    }

    private void SetDBWorkingName() {
        string userdbName = "user.db";
        string gamedbName = "game.db";

        //Encrypt
        userdbName = Secure.EncryptName(userdbName);
        gamedbName = Secure.EncryptName(gamedbName);

        userDB.workingName   = userdbName;
        gameDB.workingName   = gamedbName;
    }
    
    private void Start() {
        Init();
    }

    /// <summary>
    /// 데이터 초기화
    /// </summary>
    private void Init() {
        // An exception from either the upgrade or Data.Init skips both the initialized flag and
        // the randomization and opens the error popup.
        try {
            UpgradeDatabase();

            Data.Init(this);

        } catch(Exception e) {
            OnDBExceptionOccured(e);
            return;
        }

        this.mInitialized = true;

        RandomizeObscuredVars();
    }

    /// <summary>
    /// Schedules itself again by name each time it runs, so it repeats every configured period
    /// until the object is destroyed or the invoke is cancelled.
    /// </summary>
    void RandomizeObscuredVars() {
        Data.RandomizeObscuredVars();
        Invoke(nameof(RandomizeObscuredVars), Const.Setting.GetCryptoKeyRandomizePeriod());
    }

    private void UpgradeDatabase() {
        // A missing DatabaseSetting table means the user database is new, so the whole version 1
        // schema is built first.
        bool isTableExists = DBUtil.ExistsTable<DatabaseSetting>(userDB);
        debug.Log($"{typeof(DatabaseSetting).Name} table exists ? " + isTableExists);

        //check if userdb is not initialized
        if(!isTableExists) {
            UpdateDBToV1();
        }

        int databaseVersion = GetDatabaseVersion();
        debug.Log("Database is currently at version " + databaseVersion);
        // A version of -1 means the version row is missing or not numeric, and Init treats the
        // exception as a database error.
        if(databaseVersion == -1) {
            throw new InvalidDBVersionException();
        }

        // The steps fall through in order. For example, a stored version of 2 runs V3 and then V4
        // and ends at 4. A version of 4 or higher runs no step.
        if(databaseVersion == 1) {
            UpdateDBToV2();
            databaseVersion = 2;
        }

        if(databaseVersion == 2) {
            UpdateDBToV3();
            databaseVersion = 3;
        }

        if(databaseVersion == 3) {
            UpdateDBToV4();
            databaseVersion = 4;
        }

        // The version is read again from the table, so the log shows what was actually stored.
        databaseVersion = GetDatabaseVersion();
        debug.Log("Database is currently at version " + databaseVersion);
    }

    /// <summary>
    /// Builds the full version 1 schema and its default rows inside one user database transaction,
    /// committed at the end.
    /// </summary>
    private int UpdateDBToV1() {
        userDB.BeginTransaction();

            //create table(string key, string value)
            CreateTable<DatabaseSetting>();

            //insert DatabaseVersion
            DatabaseSetting dbSetting = new DatabaseSetting
            {
                Name  = _DatabaseVersion_,
                Value = Convert.ToString(1)
            };
            // The version row is inserted here; later upgrades change it through
            // UpdateDatabaseVersion rather than inserting it again.
            Insert(dbSetting);


            CreateTable<GameInfo>();
            
            //Currency Infos
            InsertGameInfo(InfoType.Gold, Const.DefaultDBValue.Gold);
            InsertGameInfo(InfoType.Diamond, Const.DefaultDBValue.Diamond);

            //Stage Info
            InsertGameInfo(InfoType.TargetStage, Const.DefaultDBValue.TargetStage);


            //Dungeon Info
            InsertGameInfo(InfoType.ClearDungeons, Data.GetJsonString(new List<DungeonInfo>()));


            //Differed task Info
            InsertGameInfo(InfoType.LastWoodBoxAdWatchTime, DateTime.MinValue.ToBinary());
            InsertGameInfo(InfoType.LastDiamondAdWatchTime, DateTime.MinValue.ToBinary());

            //Option Info
            InsertGameInfo(InfoType.BgmVolume,          Const.DefaultDBValue.BgmVolume);
            InsertGameInfo(InfoType.SoundVolume,        Const.DefaultDBValue.SoundVolume);

            //Game Function Info
            InsertGameInfo(InfoType.AutoAttackOn,       Const.DefaultDBValue.AutoAttackOn);

            //Hero Info
            InsertGameInfo(InfoType.GameSpeedUpOn,       Const.DefaultDBValue.GameSpeedUpOn);
            InsertGameInfo(InfoType.GameSpeedUpRemainTime,   Const.DefaultDBValue.GameSpeedUpRemainTime);

            InsertGameInfo(InfoType.TutorialComplete, false);

            InsertGameInfo(InfoType.DamageLv, Const.DefaultDBValue.StatLevel);
            InsertGameInfo(InfoType.HpLv, Const.DefaultDBValue.StatLevel);
            InsertGameInfo(InfoType.GoldLv, Const.DefaultDBValue.StatLevel);
            InsertGameInfo(InfoType.DodgeLv, Const.DefaultDBValue.StatLevel);

            //Equipped Item Info : default items
            Array values = Enum.GetValues(typeof(ItemType));
            foreach(ItemType item in values) {
                InfoType type = Const.ItemType2InfoType_ForEquip(item);
                InsertGameInfo(type, Const.defaultItemIds[item]);
            }

            //default item infos
            CreateTable<OwnItemRecord>();
            foreach(ItemType item in values) {
                int itemId = Const.defaultItemIds[item];
                InsertOwnItemRecord(new OwnItemRecord {
                    itemId = itemId,
                    level = 0
                });
            }

            //quest infos
            CreateTable<CompleteQuestRecord>();

        userDB.Commit();
        debug.Log("Initialized database to version 1");

        return 1;
    }

    private int UpdateDBToV2() {
        // In each upgrade the version bump and the new rows are committed in the same transaction.
        userDB.BeginTransaction();

        UpdateDatabaseVersion(2);

        InsertGameInfo(InfoType.SelectedStage, Const.DefaultDBValue.SelectedStage);

        userDB.Commit();
        debug.Log("Initialized database to version 2");
        
        return 1;
    }

    private int UpdateDBToV3() {
        userDB.BeginTransaction();

        UpdateDatabaseVersion(3);

            //Wealth
            InsertGameInfo(InfoType.Soulstone, Const.DefaultDBValue.Soulstone);

            //Scroll
            InsertGameInfo(InfoType.Scroll_Heal, Const.DefaultDBValue.ScrollCount);
            InsertGameInfo(InfoType.Scroll_Meteor, Const.DefaultDBValue.ScrollCount);

            //Artifact level
            InsertGameInfo(InfoType.ArtifactLv_BossHpDown, Const.DefaultDBValue.ArtifactLevel);
            InsertGameInfo(InfoType.ArtifactLv_BossDamageDown, Const.DefaultDBValue.ArtifactLevel);
            InsertGameInfo(InfoType.ArtifactLv_AutoAttackSpeedUp, Const.DefaultDBValue.ArtifactLevel);
            
            //Own Pet info
            CreateTable<OwnPetRecord>();

            //Equipped Pet Id
            InsertGameInfo(InfoType.EquippedPetId, Const.DefaultDBValue.EquippedPetId);

            //Clear Floors
            InsertGameInfo(InfoType.ClearFloors, Const.DefaultDBValue.ClearFloors);

            InsertGameInfo(InfoType.InfiniteSpeedUp, false);

        userDB.Commit();
        debug.Log("Initialized database to version 3");

        return 1;
    }

    private int UpdateDBToV4() {
        userDB.BeginTransaction();
        UpdateDatabaseVersion(4);

            //InUse Skin Id
            InsertGameInfo(InfoType.InUseSkinId, Const.DefaultDBValue.InUseSkinId);

            List<int> ownWealthSkinList = new List<int>(); 
            // The wealth skin list starts out owning skin id 0, while the money skin list starts
            // empty.
            ownWealthSkinList.Add(0);
            InsertGameInfo(InfoType.OwnWealthSkinIds, Data.GetJsonString(ownWealthSkinList));

            List<int> ownMoneySkinList = new List<int>();
            InsertGameInfo(InfoType.OwnMoneySkinIds, Data.GetJsonString(ownMoneySkinList));

            //Ad skip
            InsertGameInfo(InfoType.AdSkip, false);

        userDB.Commit();
        debug.Log("Initialized database to version 4");
        return 1;
    }

    /// <summary>
    /// Rewrites the existing DatabaseVersion row, which UpdateDBToV1 created.
    /// </summary>
    private void UpdateDatabaseVersion(int dbVersion) {
        DatabaseSetting dbSetting = new DatabaseSetting() {
            Name = _DatabaseVersion_,
            Value = Convert.ToString(dbVersion)
        };
        UpdateTable(dbSetting);
    }

    private void OnApplicationPause(bool paused) {
        // Dungeon cooltimes are saved only when the app pauses, not when it resumes, and only
        // after a successful load.
        if(paused && mInitialized) {
            Data.UpdateDungeonCooltime(true);
        }
    }

    private void OnApplicationQuit() {
        if(mInitialized) {
            Data.UpdateDungeonCooltime(true);
        }
    }

    /// <summary>
    /// 현재 데이터베이스 버전 조회
    /// </summary>
    public int GetDatabaseVersion() {
        int databaseVersion;

        DatabaseSetting dbSetting = GetRecord<DatabaseSetting>(_DatabaseVersion_);
        if(dbSetting != null) {
            try {
                databaseVersion = Convert.ToInt32(dbSetting.Value);
            }catch {

                databaseVersion = -1;
            }
        }else {

            databaseVersion = -1;
            debug.Log($"DatabaseVersion record not exists in {typeof(DatabaseSetting).Name} table");
        }

        return databaseVersion;
    }

    /// <summary>
    /// Logs the exception and shows a blocking popup; pressing OK quits the application.
    /// </summary>
    private void OnDBExceptionOccured(Exception e) {
        debug.LogError(e);
        CommonPopup.Open(false, "DB ERROR", "OK", () => {
            Util.QuitApplication();
        });
    }

    /// <summary>
    /// The game database is only read here; every insert, update and truncate goes to userDB.
    /// </summary>
    public List<T> GetGameRecords<T>() where T : new() {
        return DBUtil.GetRecords<T>(gameDB);
    }

    public T GetGameRecord<T>(object pk) where T : class, new() {
        return DBUtil.Get<T>(gameDB, pk);
    }

    #region methods about userDB
    private int CreateTable<T>() {
        return DBUtil.CreateTable<T>(userDB);
    }

    private int Insert(object obj) {
        return DBUtil.Insert(userDB, obj);
    }

    private int UpdateTable(object obj) {
        return DBUtil.UpdateTable(userDB, obj);
    }

    public int Truncate<T>() {
        return DBUtil.Truncate<T>(userDB);
    }

    private T GetRecord<T>(object pkValue) where T : class, new() {
        return DBUtil.Get<T>(userDB, pkValue);
    }

    public List<T> GetRecords<T>() where T : new() {
        return DBUtil.GetRecords<T>(userDB);
    }
    #endregion

    #region helper methods
    /// <summary>
    /// Converts the value with the invariant culture, so a float 0.5 is stored as "0.5" on any
    /// device locale and a bool as "True" or "False".
    /// </summary>
    private void InsertGameInfo<T>(InfoType type, T value) {
        string name = type.ToString();
        GameInfo info = new GameInfo {
            Name = name,
            Value = Convert.ToString(value, CultureInfo.InvariantCulture),
        };
        Insert(info);
    }

    /// <summary>
    /// Uses the same formatting as InsertGameInfo, so an updated value parses the same way as an
    /// inserted one.
    /// </summary>
    public void UpdateGameInfo<T>(InfoType type, T value) {
        string name = type.ToString();
        GameInfo info = new GameInfo {
            Name = name,
            Value = Convert.ToString(value, CultureInfo.InvariantCulture)
        };
        UpdateTable(info);
    }

    public void InsertOwnPetRecord(OwnPetRecord pet) {
        Insert(pet);
    }

    public void UpdateOwnPetRecord(OwnPetRecord pet) {
        UpdateTable(pet);
    }

    public void InsertOwnItemRecord(OwnItemRecord item) {
        Insert(item);
    }

    public void UpdateOwnItemRecord(OwnItemRecord item) {
        UpdateTable(item);
    }

    public void InsertCompleteQuestRecord(CompleteQuestRecord quest) {
        Insert(quest);
    }

    public void UpdateCompleteQuestRecord(CompleteQuestRecord quest) {
        UpdateTable(quest);
    }
    #endregion
    
    #endregion

    #region inner class
    /// <summary>
    /// Thrown by UpgradeDatabase when the stored version reads as -1.
    /// </summary>
    public class InvalidDBVersionException : Exception {
        public InvalidDBVersionException() { }

        public InvalidDBVersionException(string message) : base(message) { }

        public InvalidDBVersionException(string message, Exception inner) : base(message, inner) { }
    }
    #endregion

    /// <summary>
    /// Nests by depth. An outer call moves the depth from 0 to 1 and begins a transaction, and an
    /// inner call moves it from 1 to 2 without beginning one. When the inner call ends the depth
    /// drops back to 1 with no commit, and when the outer call ends it reaches 0 and commits. If
    /// the action throws, the finally block still decrements the depth and, at the outermost level,
    /// commits before the exception propagates.
    /// </summary>
    public void RunInTransaction(Action action) {
        if(mTransactionDepth == 0) {
            userDB.BeginTransaction();
        }
        mTransactionDepth++;

        try {
            action.Invoke();
        } finally {
            mTransactionDepth--;
            if(mTransactionDepth == 0) {
                userDB.Commit();
            }
        }
    }
}
