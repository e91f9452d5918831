/*
 * Copies every user table of a plain SQLite database into a second database in encrypted form,
 * with a checksum in each row. CopyDBWithEncrypted stores the five delegates and also hands them
 * to DBUtil.Init, since the checksum helpers borrowed from DBUtil read DBUtil's own copies. For
 * each table it reads all rows, builds a runtime type whose properties are the encrypted column
 * names, creates that table in the target and inserts one encrypted record per row. Names, values
 * and built types pass through static caches that live for the whole process.
 */
using System;
using System.Collections.Generic;
using SimpleSQL;
using System.Reflection;

namespace JS
{
    //DBUtil은 파라미터를 쓰므로 SimpleSQLManager.QueryGenereic을 사용하기가 번잡하여 플레인 쿼리를 날리는 이곳을 이용함
    public static class DBEncrypt
    {
        /// <summary>
        /// Used by this class's own name and value conversions; DBUtil receives the same delegates
        /// through Init.
        /// </summary>
        private static Func<string, string> encrypt;
        private static Func<string, string> decrypt;
        private static Func<string, string> encrypt_name;
        private static Func<string, string> decrypt_name;
        private static Func<string, string> hash;

        public static void CopyDBWithEncrypted(SimpleSQLManager originalDB, SimpleSQLManager encryptedDB, Func<string, string> encrypt, Func<string, string> decrypt, Func<string, string> encrypt_name, Func<string, string> decrypt_name, Func<string, string> hash)
        {
            DBEncrypt.encrypt = encrypt;
            DBEncrypt.decrypt = decrypt;
            DBEncrypt.encrypt_name = encrypt_name;
            DBEncrypt.decrypt_name = decrypt_name;
            DBEncrypt.hash = hash;

            // DBUtil must be set up first because GetChecsumPropertyData and SetChecksumToRecord,
            // used below, encrypt and hash through DBUtil's delegates, not these fields; no
            // exception callback is given.
            DBUtil.Init(true, null, encrypt, decrypt, encrypt_name, decrypt_name, hash);

            var oTableNames = GetTableNames(originalDB);

            // All tables are written inside one transaction, committed only after the last table
            // has been copied.
            encryptedDB.BeginTransaction();
            foreach (var table in oTableNames)
            {
                CopyTableWithEncryption(originalDB, encryptedDB, table);
            }
            encryptedDB.Commit();
        }

        private static List<string> GetTableNames(SimpleSQLManager db)
        {
            // sqlite_master lists schema objects; the filter keeps tables and drops SQLite's
            // internal sqlite_ tables such as sqlite_sequence.
            var result = db.QueryGeneric(" SELECT name " +
                " FROM sqlite_master " +
                " WHERE type='table' AND name NOT LIKE 'sqlite_%'");

            var tables = new List<string>();
            foreach (var row in result.rows)
            {
                tables.Add((string)row[0]);
            }
            return tables;
        }

        private static void CopyTableWithEncryption(SimpleSQLManager originalDB, SimpleSQLManager encryptedDB, string originalTableName)
        {
            // The target schema is derived from the source table's columns before any row is
            // inserted.
            var decryptedTable = GetTable(originalDB, originalTableName);
            CreateTable(encryptedDB, originalTableName, decryptedTable);

            foreach (var row in decryptedTable.rows)
            {
                var record = row2record(row, originalTableName);
                encryptedDB.Insert(record);
            }
        }

        private static SimpleDataTable GetTable(SimpleSQLManager db, string tableName)
        {
            // The name is wrapped in single quotes with any inner quote doubled, so a table named
            // it's is queried as 'it''s'.
            var query = string.Format("SELECT * FROM '{0}'", (tableName ?? string.Empty).Replace("'", "''"));
            return db.QueryGeneric(query);
        }

        private static int CreateTable(SimpleSQLManager db, string plainTableName, SimpleDataTable table)
        {
            var encryptedType = table_type(plainTableName, table);
            // Calls db.CreateTable<T>() through reflection, because the built type is only known
            // as a Type object.
            return (int)DBUtil.CallGenericMethod(db, encryptedType, "CreateTable");//int CreateTable<T>();
        }

        /// <summary>
        /// Filled by convert and never cleared, so results carry over to later copies in the same
        /// process.
        /// </summary>
        private static Dictionary<string, string> encryptedCache = new Dictionary<string, string>();
        private static Dictionary<string, string> decryptedCache = new Dictionary<string, string>();
        private static Dictionary<string, string> encryptedNameCache = new Dictionary<string, string>();
        private static Dictionary<string, string> decryptedNameCache = new Dictionary<string, string>();
        /// <summary>
        /// Built record types keyed by the plain table name.
        /// </summary>
        private static Dictionary<string, Type> tableCache = new Dictionary<string, Type>();

        private static Type table_type(string plainTableName, SimpleDataTable table = null)
        {
            try
            {
                // A miss shows up as KeyNotFoundException. The table argument is read only on a
                // miss, so row2record, which passes none, relies on CreateTable having built the
                // type first.
                return tableCache[plainTableName];
            }
            catch (KeyNotFoundException e)
            {
                var encryptedTypeName = encrypt_name(plainTableName);
                var properties = GetProperties(table);
                // The type is built from the encrypted table name and the property list below.
                var encryptedType = MyTypeBuilder.CompileResultType(encryptedTypeName, properties);
                tableCache[plainTableName] = encryptedType;
                return encryptedType;
            }
        }

        private static List<PropertyData> GetProperties(SimpleDataTable table)
        {
            var properties = new List<PropertyData>();
            foreach(var plainColumn in table.columns)
            {
                // Every column becomes a string property under its encrypted name with no custom
                // attributes, unlike DBUtil.GetProperties, which copies them.
                var properrty = new PropertyData(EncryptName(plainColumn.name), typeof(string), new object[0]);
                properties.Add(properrty);
            }
            // The shared checksum property from DBUtil is appended as one extra string column.
            var checksum = DBUtil.GetChecsumPropertyData();
            properties.Add(checksum);

            // Properties are ordered by encrypted name with string.Compare, the same ordering
            // DBUtil.GetProperties uses.
            properties.Sort((x, y) =>
            {
                return string.Compare(x.name, y.name);
            });

            return properties;
        }

        private static object row2record(SimpleDataRow row, string plainTableName)
        {
            var tableType = table_type(plainTableName);
            object record = Activator.CreateInstance(tableType);

            var values = new List<string>();

            PropertyInfo[] oprops = tableType.GetProperties();
            foreach(var oprop in oprops)
            {
                // Names made by EncryptName are found here through their reverse entry, so
                // decrypt_name runs only for names not seen that way, such as the checksum name
                // built by DBUtil.
                var name = DecryptName(oprop.Name);

                object plainValue = row[name];
                // obj2str writes the value as invariant text and throws UnsupportedTypeException
                // for anything but int, float, double, string and enums.
                string plainText = DBUtil.obj2str(plainValue);
                string encrytedText = Encrypt(plainText);

                oprop.SetValue(record, encrytedText, null);

                // The checksum column stays out of the hashed values; its property is overwritten
                // by SetChecksumToRecord below.
                if (!name.Equals(DBUtil.checksum_column_name))
                {
                   values.Add(plainText);
                }
            }

            // The plain texts are hashed in property order, so values 3 and abc are hashed as
            // 3+abc+.
            DBUtil.SetChecksumToRecord(record, values);
            return record;
        }

        private static string Encrypt(string s)
        {
            return convert(s, encrypt, encryptedCache);
        }

        private static string Decrypt(string s)
        {
            return convert(s, decrypt, decryptedCache);
        }

        private static string EncryptName(string name)
        {
            return convert(name, encrypt_name, encryptedNameCache, decryptedNameCache);
        }

        private static string DecryptName(string name)
        {
            return convert(name, decrypt_name, decryptedNameCache, encryptedNameCache);
        }

        /// <summary>
        /// Lookup by exception: func runs once per distinct key. With revert_cache the inverse pair
        /// is stored too, so if encrypt_name maps score to E, DecryptName(E) later returns score
        /// without calling decrypt_name.
        /// </summary>
        private static string convert(string key, Func<string, string> func, Dictionary<string, string> cache, Dictionary<string, string> revert_cache = null)
        {
            try
            {
                return cache[key];
            }
            catch(KeyNotFoundException e)
            {
                var result = func(key);
                cache[key] = result;

                if (revert_cache != null)
                {
                    revert_cache[result] = key;
                }

                return result;
            }
        }
    }
}
