using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SimpleSQL;
using UnityEngine;

namespace Example
{
    // Builds the encrypted game DB from the shipped plain game data (Resources/game.sql) with the
    // project's own JS.DBEncrypt and JS.Secure, so the names, cells and checksums are exactly what
    // DBUtil reads back. Run it after DataMgr.Awake (Secure is initialised there and the encrypted
    // game DB object is active) and before DataMgr.Start reads the data.
    public static class GameDataBuilder
    {
        public static string SqlPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources", "game.sql"); }
        }

        // Replaces every table of encryptedGameDB with the encrypted copy of game.sql's tables.
        public static void Build(SimpleSQLManager encryptedGameDB)
        {
            string plainDir = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
            var plainObject = new GameObject("PlainGameDB");
            plainObject.SetActive(false);
            SimpleSQLManager plainDB = plainObject.AddComponent<SimpleSQLManager>();
            plainDB.overrideBasePath = plainDir;
            plainDB.workingName = "game.db";
            plainObject.SetActive(true);

            foreach (string statement in SplitStatements(File.ReadAllText(SqlPath)))
            {
                plainDB.Execute(statement);
            }

            // A copy left from an older game.sql is dropped, so the DB always matches the shipped data.
            SimpleDataTable tables = encryptedGameDB.QueryGeneric(
                "SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite_%'");
            foreach (SimpleDataRow row in tables.rows)
            {
                encryptedGameDB.Execute(string.Format("DROP TABLE \"{0}\"", (string)row[0]));
            }

            JS.DBEncrypt.CopyDBWithEncrypted(plainDB, encryptedGameDB, JS.Secure.Encrypt, JS.Secure.Decrypt,
                JS.Secure.EncryptName, JS.Secure.DecryptName, JS.Secure.Hash);

            UnityEngine.Object.Destroy(plainObject);
            Directory.Delete(plainDir, true);
        }

        // The statements of a SQL script: split on ';' outside quoted text, "--" comments dropped.
        public static List<string> SplitStatements(string sql)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (!quoted && c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n')
                    {
                        i++;
                    }
                    current.Append('\n');
                    continue;
                }
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                if (c == ';' && !quoted)
                {
                    Add(statements, current);
                    continue;
                }
                current.Append(c);
            }
            Add(statements, current);
            return statements;
        }

        private static void Add(List<string> statements, StringBuilder current)
        {
            string statement = current.ToString().Trim();
            if (statement.Length > 0)
            {
                statements.Add(statement);
            }
            current.Clear();
        }
    }
}
