/*
 * Runs the encrypted database layer against real SQLite files in a temporary folder of its own for
 * each test instance. OpenDB adds a SimpleSQLManager to an inactive GameObject, points it at that
 * folder under an encrypted file name and only then activates it, so the settings are in place
 * before the component's activation callbacks run. Tests use DBUtil for typed reads and writes and
 * raw SQL with Secure-encrypted names to look at or alter what is stored. Dispose destroys every
 * opened object and then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JS;
using SimpleSQL;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The project's encrypted DB layer (JS.Secure, JS.DBUtil, JS.DBEncrypt) over SimpleSQLManager,
    // set up as DataMgr does. Secure and DBUtil keep static state and the engine's world is shared:
    // tests that touch them run in the one "Engine" collection, one after another.
    [Collection("Engine")]
    public class DBTests : IDisposable
    {
        /// <summary>
        /// Guid "N" format gives 32 hex digits without hyphens, so each instance gets its own
        /// folder and file set.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dbtests-" + Guid.NewGuid().ToString("N"));
        private readonly List<GameObject> objects = new List<GameObject>();

        // DataMgr.Awake initialises Secure and DBUtil as the game does.
        public DBTests()
        {
            GameFixture.Boot();
        }

        public void Dispose()
        {
            foreach (var go in objects)
            {
                UnityEngine.Object.Destroy(go); // outside a frame: at once, which closes the DB
            }
            // The folder is deleted after the objects are destroyed, when the database files are
            // no longer open.
            Directory.Delete(dir, true);
        }

        private SimpleSQLManager OpenDB(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var db = go.AddComponent<SimpleSQLManager>();
            db.overrideBasePath = dir;
            db.workingName = Secure.EncryptName(name);
            go.SetActive(true);
            objects.Add(go);
            return db;
        }

        private static GameInfo Info(InfoType type, object value)
        {
            // Name is the enum member's name; Value goes through Convert.ToString with the current
            // culture, so 0.5f is expected as "0.5".
            return new GameInfo { Name = type.ToString(), Value = Convert.ToString(value) };
        }

        [Fact]
        public void GameInfoRoundTrip()
        {
            var db = OpenDB("user.db");
            Assert.False(DBUtil.ExistsTable<GameInfo>(db));
            DBUtil.CreateTable<GameInfo>(db);
            Assert.True(DBUtil.ExistsTable<GameInfo>(db));

            // The three inserts are committed as one transaction.
            db.BeginTransaction();
            DBUtil.Insert(db, Info(InfoType.Gold, 200));
            DBUtil.Insert(db, Info(InfoType.Diamond, 10));
            DBUtil.Insert(db, Info(InfoType.BgmVolume, 0.5f));
            db.Commit();

            DBUtil.UpdateTable(db, Info(InfoType.Gold, 250));
            Assert.Equal("250", DBUtil.Get<GameInfo>(db, "Gold").Value);
            // A key with no row reads as null, not as an exception.
            Assert.Null(DBUtil.Get<GameInfo>(db, "Soulstone"));

            // Insert with a key already there replaces the row (it comes last then)
            DBUtil.Insert(db, Info(InfoType.Diamond, 15));
            var rows = DBUtil.GetRecords<GameInfo>(db);
            Assert.Equal(new[] { "Gold=250", "BgmVolume=0.5", "Diamond=15" }, rows.ConvertAll(r => r.Name + "=" + r.Value));

            DBUtil.Delete(db, Info(InfoType.BgmVolume, 0.5f));
            Assert.Null(DBUtil.Get<GameInfo>(db, "BgmVolume"));

            // nothing readable is stored: table name and cells are encrypted
            var stored = db.QueryGeneric("SELECT * FROM " + Secure.EncryptName("GameInfo"));
            // The raw table has three columns for the two mapped fields, and two rows remain after
            // BgmVolume's deletion.
            Assert.Equal(3, stored.columns.Count);
            Assert.Equal(2, stored.rows.Count);
            Assert.Equal("Gold", Secure.Decrypt((string)stored.rows[0][Secure.EncryptName("Name")]));
            Assert.Equal("250", Secure.Decrypt((string)stored.rows[0][Secure.EncryptName("Value")]));
            // Looking a row up by the plain column name finds nothing, since only the encrypted
            // name exists.
            Assert.Null(stored.rows[0]["Name"]);

            DBUtil.Truncate<GameInfo>(db);
            Assert.Empty(DBUtil.GetRecords<GameInfo>(db));
            // Truncate removes the rows but keeps the table.
            Assert.True(DBUtil.ExistsTable<GameInfo>(db));

            // Decrypting text that was not encrypted here leaves the cipher as it was.
            string tableName = Secure.EncryptName("GameInfo");
            Secure.Decrypt("Gold");
            Assert.Equal(tableName, Secure.EncryptName("GameInfo"));
        }

        [Fact]
        public void CellChangedBehindDBUtilsBackFailsTheChecksum()
        {
            var db = OpenDB("user.db");
            DBUtil.CreateTable<GameInfo>(db);
            DBUtil.Insert(db, Info(InfoType.Gold, 200));
            DBUtil.Insert(db, Info(InfoType.Diamond, 10));

            string query = string.Format("UPDATE {0} SET {1} = ? WHERE {2} = ?",
                Secure.EncryptName("GameInfo"), Secure.EncryptName("Value"), Secure.EncryptName("Name"));
            // The new value is encrypted as DBUtil would, yet the row must fail its checksum;
            // Execute reports one changed row.
            Assert.Equal(1, db.Execute(query, Secure.Encrypt("999999"), Secure.Encrypt("Gold")));

            // Reading all records or the altered row throws, while the untouched Diamond row still
            // reads.
            Assert.Throws<DBUtil.ChecksumMismatchException>(() => DBUtil.GetRecords<GameInfo>(db));
            Assert.Throws<DBUtil.ChecksumMismatchException>(() => DBUtil.Get<GameInfo>(db, "Gold"));
            Assert.Equal("10", DBUtil.Get<GameInfo>(db, "Diamond").Value);
        }

        [Fact]
        public void CopyDBWithEncryptedCopiesAPlainTable()
        {
            var plain = OpenDB("plain.db");
            plain.Execute("CREATE TABLE GameInfo (Name TEXT PRIMARY KEY, Value TEXT)");
            plain.Execute("INSERT INTO GameInfo (Name, Value) VALUES (?, ?)", "Gold", "200");
            plain.Execute("INSERT INTO GameInfo (Name, Value) VALUES (?, ?)", "Diamond", "10");
            // The plain rows include an empty value and a value equal to a column name, and both
            // must survive the copy.
            plain.Execute("INSERT INTO GameInfo (Name, Value) VALUES (?, ?)", "ClearFloors", "");
            plain.Execute("INSERT INTO GameInfo (Name, Value) VALUES (?, ?)", "Soulstone", "Name");

            var encrypted = OpenDB("game.db");
            // Secure's functions are passed as the copy's encrypt, decrypt, name and hash
            // delegates.
            DBEncrypt.CopyDBWithEncrypted(plain, encrypted, Secure.Encrypt, Secure.Decrypt, Secure.EncryptName, Secure.DecryptName, Secure.Hash);

            var tables = encrypted.QueryGeneric("SELECT name FROM sqlite_master WHERE type = 'table'");
            // After the copy the encrypted database holds one table, under the encrypted name.
            Assert.Equal(new object[] { Secure.EncryptName("GameInfo") }, tables.rows.ConvertAll(r => r[0]));

            var rows = DBUtil.GetRecords<GameInfo>(encrypted);
            // Rows come back in insert order with their values unchanged, empty one included.
            Assert.Equal(new[] { "Gold=200", "Diamond=10", "ClearFloors=", "Soulstone=Name" }, rows.ConvertAll(r => r.Name + "=" + r.Value));
            Assert.Equal("10", DBUtil.Get<GameInfo>(encrypted, "Diamond").Value);
        }
    }
}
