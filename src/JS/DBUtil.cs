/*
 * Wraps SimpleSQLManager calls so row classes can be stored either as they are or with table
 * names, column names and values all encrypted. Init picks the mode and supplies the delegates;
 * each public wrapper then calls SimpleSQL with the plain type T, or maps T to a runtime-built
 * type of encrypted string properties and converts objects to and from it by reflection. Writes
 * also store an encrypted hash of the plain values in a checksum column, and reads recompute it
 * and reject rows that differ. Names, values and built types are cached in static dictionaries for
 * the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using SimpleSQL;

namespace JS
{
    /// <summary>
    /// Describes one property to put on a built type: its name, its type and the custom attributes
    /// to copy onto it.
    /// </summary>
    public class PropertyData
    {
        public PropertyData(string name, Type type, object[] customAttributes)
        {
            this.name = name;
            this.type = type;
            this.customAttributes = customAttributes;
        }
        public string name;
        public Type type;
        public object[] customAttributes;
    }

    //전체를 처리하는 게 아닌 한개의 구체적인 쿼리 한개에 대한 처리임

    //기존 호출방식 db.Insert(tbl1 record)가 아닌 db.Insert<tbl1>(record) 또는 db.Insert(record)를 사용해야 한다.
    //라이브러리 수정 + 인크립화 되는 버전을 각각 유지보수 하는 것보다는 후자를 택하는 게 나음.
    public static class DBUtil
    {
        //Init하면 사용하지 않을 때마다 함수를 사용하지 않아도됨
        private static bool useSecurity;
        /// <summary>
        /// Every secure path calls these; hash is used only for checksums, so all five must be
        /// given when security is on.
        /// </summary>
        private static Func<string, string> encrypt;
        private static Func<string, string> decrypt;
        private static Func<string, string> encrypt_name;
        private static Func<string, string> decrypt_name;
        private static Func<string, string> hash;

        /// <summary>
        /// Optional receiver for InvalidOperationException, ChecksumMismatchException and
        /// FormatException; when it is null, HandleException rethrows them.
        /// </summary>
        private static Action<Exception> m_OnExceptionOccured;

        /// <summary>
        /// Call before any other method. The mode is global for all tables, and caches built under
        /// earlier delegates are not cleared when Init runs again.
        /// </summary>
        public static void Init(bool useSecurity, Action<Exception> onExceptionOccured, Func<string, string> encrypt = null, Func<string, string> decrypt = null, Func<string, string> encrypt_name = null, Func<string, string> decrypt_name = null, Func<string, string> hash = null)
        {
            DBUtil.useSecurity = useSecurity;
            m_OnExceptionOccured = onExceptionOccured;

            DBUtil.encrypt = encrypt;
            DBUtil.decrypt = decrypt;
            DBUtil.encrypt_name = encrypt_name;
            DBUtil.decrypt_name = decrypt_name;
            DBUtil.hash = hash;
        }

        //db.CreateTable<T>()를 대체
        public static int CreateTable<T>(SimpleSQLManager db)
        {
            if (!useSecurity)
            {
                return db.CreateTable<T>();
            }
            else
            {
                // In secure mode the call becomes db.CreateTable<BuiltType>() through reflection,
                // since the built type exists only as a Type at runtime.
                return (int)CallGenericMethod(db, table_type(typeof(T)), "CreateTable");
            }
        }

        //db.Insert(record)를 대체
        //db.Insert는 Delete를 호출한다(있는 값이면 지운다). 이 때문에 Update 대신 Insert를 계속 사용할 수 있다.
        public static int Insert(SimpleSQLManager db, object obj)
        {
            if (!useSecurity)
            {
                return db.Insert(obj);
            }
            else
            {
                // The object is converted to an encrypted record with a fresh checksum before it
                // is written.
                var record = obj2record(obj);

                return db.Insert(record);
            }
        }

        //db.UpdateTable을 대체
        public static int UpdateTable(SimpleSQLManager db, object obj)
        {
            if (!useSecurity)
            {
                return db.UpdateTable(obj);
            }
            else
            {
                var record = obj2record(obj);
                return db.UpdateTable(record);
            }
        }

        //db.Delete을 대체
        public static int Delete<T>(SimpleSQLManager db, T obj)
        {
            if (!useSecurity)
            {
                return db.Delete(obj);
            }
            else
            {
                var record = obj2record(obj);

                // Delete is invoked generically with the built type and the encrypted record as
                // its argument.
                return (int)CallGenericMethod(db, table_type(typeof(T)), "Delete", new object[] { record });
            }
        }

        public static int Truncate<T>(SimpleSQLManager db)
        {
            String tableName;
            if (!useSecurity)
            {
                tableName = plain_table_name<T>();
            }
            else
            {
                // The table name comes from the built type for T, the same type CreateTable used.
                var encryptedType = table_type(typeof(T));
                tableName = encryptedType.Name;
            }

            // Removes every row but keeps the table; returns what db.Execute returns.
            string query = string.Format("DELETE FROM {0}", tableName);
            return db.Execute(query);
        }

        /// <summary>
        /// Reads every row of T's table; in secure mode each row is decrypted and checksum-checked
        /// on the way out.
        /// </summary>
        public static List<T> GetRecords<T>(SimpleSQLManager db) where T : new()
        {
            if (!useSecurity)
            {
                string query = string.Format("SELECT * FROM {0}", plain_table_name<T>());
                return db.Query<T>(query);
            }
            else
            {
                var encryptedType = table_type(typeof(T));
                string query = string.Format("SELECT * FROM {0}", encryptedType.Name);

                var oResult = new List<T>();
                try
                {
                    // Query(string, object[]) is picked among the overloads by its parameter types
                    // and given no query arguments; the cast to IEnumerable<object> works through
                    // covariance for a sequence of the built reference type.
                    var result = (IEnumerable<object>)CallGenericMethod(db, encryptedType, "Query",
                    new object[] { query, new object[0] }, new Type[] { stringType, typeof(object[]) });

                    foreach (var record in result)
                    {
                        var obj = record2obj<T>(record);

                        oResult.Add(obj);
                    }

                }
                catch (Exception e)
                {
                    // If the callback takes the error, the records converted before the failing
                    // row are returned.
                    HandleException(e);
                }
                return oResult;
            }
        }

        //gets a row by primary key
        public static T Get<T>(SimpleSQLManager db, object pk) where T : class, new()
        {
            if (!useSecurity)
            {
                try
                {
                    // Plain mode maps a NullReferenceException from db.Get to a null result.
                    return db.Get<T>(pk);
                }
                catch (NullReferenceException e)
                {
                    return null;
                }
            }
            else
            {
                //assuming obj2str(pk) == str2obj(pk)
                var encryptedType = table_type(typeof(T));
                // The key is converted with obj2str and encrypted, so an int 7 is looked up as the
                // encrypted text of 7; encryptedCache keeps that text fixed within a run, and rows
                // only match if they were written with the same encrypted form.
                var encryptedPk = Encrypt(obj2str(pk));
                T plainObj = null;
                try
                {
                    var result = CallGenericMethod(db, encryptedType, "Get", new object[] { encryptedPk });
                    // If Get returns null, record2obj throws NullReferenceException at
                    // record.GetType(), which the next catch turns into a null result.
                    plainObj = record2obj<T>(result);
                }
                catch (NullReferenceException e)
                {
                    //검색 실패할 경우 merely return null
                    //db.Get으로 실패해도 null + catch
                }
                catch (Exception e)
                {
                    // Other failures, including a checksum mismatch, go to HandleException; if it
                    // does not rethrow, null is returned.
                    HandleException(e);
                }
                return plainObj;
            }
        }

        /// <summary>
        /// Checks sqlite_master for T's table, under its encrypted name in secure mode.
        /// </summary>
        public static bool ExistsTable<T>(SimpleSQLManager db)
        {
            string tableName;
            if (!useSecurity)
            {
                tableName = plain_table_name<T>();
            }
            else
            {
                var encryptedType = table_type(typeof(T));
                tableName = encryptedType.Name;
            }

            bool found;
            // The table name is bound as the ? parameter; found tells whether a table of that
            // exact name exists.
            db.QueryFirstRecord<object>(out found, " SELECT name FROM sqlite_master WHERE type = 'table' AND name = ? ", tableName);

            return found;
        }

        /// <summary>
        /// Thrown by obj2str and str2obj for value types they cannot convert.
        /// </summary>
        public class UnsupportedTypeException : Exception
        {
            public UnsupportedTypeException() { }
            public UnsupportedTypeException(string message) : base(message) { }
            public UnsupportedTypeException(string message, Exception inner) : base(message, inner) { }
        }

        /// <summary>
        /// Thrown by record2obj when a row's stored checksum differs from the one computed from its
        /// decrypted values.
        /// </summary>
        public class ChecksumMismatchException : Exception
        {
            public ChecksumMismatchException() { }
            public ChecksumMismatchException(string message) : base(message) { }
            public ChecksumMismatchException(string message, Exception inner) : base(message, inner) { }
        }

        /// <summary>
        /// Built record type per plain type, made once and reused.
        /// </summary>
        private static Dictionary<Type, Type> tableCache = new Dictionary<Type, Type>();
        private static Dictionary<string, string> encryptedCache = new Dictionary<string, string>();
        private static Dictionary<string, string> decryptedCache = new Dictionary<string, string>();
        private static Dictionary<string, string> encryptedNameCache = new Dictionary<string, string>();
        private static Dictionary<string, string> decryptedNameCache = new Dictionary<string, string>();

        private static readonly Type intType = typeof(int);
        private static readonly Type floatType = typeof(float);
        private static readonly Type doubleType = typeof(double);
        private static readonly Type stringType = typeof(string);

        /// <summary>
        /// Plain name of the extra column; tables store it under its encrypted form.
        /// </summary>
        public static readonly string checksum_column_name = "checksum";

        /// <summary>
        /// For each property of the built type, the property with the decrypted name on obj is
        /// read, written as invariant text, encrypted and stored. Built properties with no
        /// counterpart on obj, such as the checksum, are skipped and kept out of the checksum
        /// values.
        /// </summary>
        private static object obj2record(object obj)
        {
            var objType = obj.GetType();
            var tableType = table_type(obj.GetType());
            var record = Activator.CreateInstance(tableType);

            PropertyInfo[] props = tableType.GetProperties();
            var values = new List<string>();
            foreach (var prop in props)
            {
                var name = DecryptName(prop.Name);

                PropertyInfo oprop = objType.GetProperty(name);

                if (oprop != null)
                {
                    object plainValue = oprop.GetValue(obj, null);
                    string plainText = obj2str(plainValue);
                    string encryptedText = Encrypt(plainText);
                    prop.SetValue(record, encryptedText, null);
                    values.Add(plainText);
                }
            }

            // The values are hashed in the built type's property order, the same order record2obj
            // walks when checking.
            SetChecksumToRecord(record, values);

            return record;
        }

        /// <summary>
        /// Reverses obj2record: each property whose decrypted name exists on T is decrypted and
        /// parsed to that property's type, and the plain texts are collected to check the checksum.
        /// </summary>
        private static T record2obj<T>(object record) where T : new()
        {
            T obj = new T();

            var objType = typeof(T);
            var tableType = record.GetType();

            var values = new List<string>();

            PropertyInfo[] props = tableType.GetProperties();
            foreach (var prop in props)
            {
                var name = DecryptName(prop.Name);

                PropertyInfo oprop = objType.GetProperty(name);

                if (oprop != null)
                {
                    string encryptedText = (string)prop.GetValue(record, null);
                    if (encryptedText == null)//when table_type is not changed after first sql command
                    {
                        continue;
                    }
                    string plainText = Decrypt(encryptedText);
                    object plainValue = str2obj(plainText, oprop.PropertyType);
                    oprop.SetValue(obj, plainValue, null);
                    values.Add(plainText);
                }
            }

            // Any stored value or checksum that no longer fits the others, for example a value
            // edited directly in the database file, yields a mismatch.
            var res = IsChecksumMatched(values, record);
            if (!res)
            {
                throw new ChecksumMismatchException();
            }

            return obj;
        }

        /// <summary>
        /// Gives the text form stored for a value: null becomes empty text; int, float, double and
        /// string use invariant culture, so 1.5f is written 1.5 in any locale; enums become their
        /// int value, such as 2. Any other type throws UnsupportedTypeException.
        /// </summary>
        public static string obj2str(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var type = value.GetType();

            string result;
            if (type.Equals(intType) ||
           type.Equals(stringType) ||
           type.Equals(floatType) ||
           type.Equals(doubleType)

                )
            {
                result = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else if (type.IsEnum)
            {
                // The unboxing cast needs an enum whose underlying type is int.
                result = Convert.ToString((int)value);
            }
            else
            {
                throw new UnsupportedTypeException();
            }

            return result;
        }

        /// <summary>
        /// Parses stored text back to the target type with invariant culture. Empty text gives
        /// empty text for string and 0 otherwise, so a null string written by obj2str reads back as
        /// empty text.
        /// </summary>
        private static object str2obj(string s, Type type)
        {
            if (string.IsNullOrEmpty(s) && !type.Equals(stringType))
            {
                return 0;
            }

            object result;

            if (type.Equals(intType) || type.IsEnum)
            {
                // int.Parse throws FormatException on non-numeric text, which HandleException
                // counts among the failures it passes to the callback.
                result = int.Parse(s);
            }
            else if (type.Equals(floatType))
            {
                result = float.Parse(s, CultureInfo.InvariantCulture);
            }
            else if (type.Equals(doubleType))
            {
                result = double.Parse(s, CultureInfo.InvariantCulture);
            }
            else if (type.Equals(stringType))
            {
                result = s;
            }
            else
            {
                throw new UnsupportedTypeException();
            }

            return result;
        }

        /// <summary>
        /// Invokes a generic SimpleSQLManager method with tableType as its type argument. Without
        /// methodParamTypes the method is looked up by name alone, so the name must match a single
        /// public method; args defaults to no arguments.
        /// </summary>
        public static object CallGenericMethod(SimpleSQLManager db, Type tableType, string methodName, object[] args = null, Type[] methodParamTypes = null)
        {
            Type dbType = typeof(SimpleSQLManager);

            var methodInfo = methodParamTypes == null ?
                dbType.GetMethod(methodName) :
                dbType.GetMethod(methodName, methodParamTypes);

            if (args == null)
            {
                args = new object[] { };
            }

            try
            {
                //db는 reference type. ref 써서 넘길 필요 없음.
                return methodInfo.MakeGenericMethod(tableType).Invoke(db, args);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps exceptions thrown inside the call; the inner one is rethrown so
                // callers catch the original type, such as NullReferenceException in Get.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Builds the record type on the first request, named by encrypt_name of the plain type's
        /// name; later calls return the cached type, so changes to T take effect only in a new
        /// process.
        /// </summary>
        private static Type table_type(Type type)
        {
            try
            {
                return tableCache[type];
            }
            catch (KeyNotFoundException e)
            {
                var encryptedTypeName = encrypt_name(type.Name);
                var properties = GetProperties(type);
                var encryptedType = MyTypeBuilder.CompileResultType(encryptedTypeName, properties);
                tableCache[type] = encryptedType;
                return encryptedType;
            }
        }

        private static List<PropertyData> GetProperties(Type type)
        {
            var properties = new List<PropertyData>();
            // Only public properties of T become columns; each keeps its custom attributes and is
            // typed string whatever its original type.
            PropertyInfo[] props = type.GetProperties();
            foreach(var prop in props)
            {
                var name = EncryptName(prop.Name);

                //primary key attribute 받아오는 방법
                var customAttributes = prop.GetCustomAttributes(true);
                properties.Add(new PropertyData(name, stringType, customAttributes));
            }

            var checksum = GetChecsumPropertyData();
            properties.Add(checksum);

            // Columns are ordered by encrypted name rather than by T's declaration order.
            properties.Sort(delegate (PropertyData x, PropertyData y)
            {
                return string.Compare(x.name, y.name);
            });

            return properties;
        }

        /// <summary>
        /// Built on first use and shared by every built type, so its name depends on encrypt_name
        /// as set at that moment.
        /// </summary>
        private static PropertyData s_checksumProperty;

        public static PropertyData GetChecsumPropertyData()
        {
            if (s_checksumProperty == null)
            {
                s_checksumProperty = new PropertyData(EncryptName(checksum_column_name), typeof(string), new object[] { });
            }

            return s_checksumProperty;
        }

        /// <summary>
        /// Each value is followed by +, so values 3 and abc give 3+abc+; the hash of that line is
        /// then encrypted.
        /// </summary>
        private static string CreateChecksum(List<string> strValues)
        {
            string line = string.Empty;

            foreach (var value in strValues)
            {
                line += value + "+";
            }

            var hashedLine = hash(line);
            var encryptedHashedLine = Encrypt(hashedLine);

            return encryptedHashedLine;
        }

        /// <summary>
        /// Writes the checksum of strValues into the record's property named by the encrypted
        /// checksum name.
        /// </summary>
        public static void SetChecksumToRecord(object record, List<string> strValues)
        {
            string checksum = CreateChecksum(strValues);

            var recordType = record.GetType();
            PropertyInfo checksumProp = recordType.GetProperty(EncryptName(checksum_column_name));
            checksumProp.SetValue(record, checksum, null);
        }

        //생성된 체크섬과 db에서 읽어 온 체크섬이 일치하는지
        private static bool IsChecksumMatched(List<string> strValues, object record)
        {
            var recordType = record.GetType();

            PropertyInfo checksumProp = recordType.GetProperty(EncryptName(checksum_column_name));
            string checksum = (string)checksumProp.GetValue(record, null);
            string checksumCalc = CreateChecksum(strValues);

            // If the stored checksum is null, this throws NullReferenceException, which Get
            // reports as a missing row.
            return checksum.Equals(checksumCalc);
        }

        /// <summary>
        /// The three expected failure kinds reach the callback when one is set; any other failure,
        /// or any failure with no callback, is rethrown.
        /// </summary>
        private static void HandleException(Exception e)
        {
            if (e is InvalidOperationException || e is ChecksumMismatchException || e is FormatException)
            {
                if (m_OnExceptionOccured != null)
                {
                    m_OnExceptionOccured(e);
                }
                else
                {
                    throw e;
                }
            }
            else
            {
                throw e;
            }
        }

        /// <summary>
        /// Results are cached per distinct text, so the same text always gets its first result for
        /// the rest of the run.
        /// </summary>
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
            return convert(name, encrypt_name, encryptedNameCache);
        }

        private static string DecryptName(string name)
        {
            return convert(name, decrypt_name, decryptedNameCache);
        }

        /// <summary>
        /// Lookup by exception: func runs once per distinct key. Callers here pass no revert_cache,
        /// so decryptedNameCache is filled only by DecryptName itself.
        /// </summary>
        private static string convert(string key, Func<string, string> func, Dictionary<string, string> cache, Dictionary<string, string> revert_cache = null)
        {
            try
            {
                return cache[key];
            }
            catch (KeyNotFoundException e)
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

        /// <summary>
        /// Plain mode names the table after T's class name.
        /// </summary>
        private static string plain_table_name<T>()
        {
            return typeof(T).Name;
        }

        private static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
