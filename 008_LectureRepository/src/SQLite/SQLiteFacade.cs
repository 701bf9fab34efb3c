/*
 * Wraps one already-open SQLiteConnection, supplied by the caller. It offers schema checks and
 * changes, inserts, updates, and queries returned as raw readers, Dapper-mapped lists or string
 * dictionaries. Most methods swallow errors: reader methods log and return null, Dapper queries
 * return an empty list, and the non-query method returns 0, so callers must treat null or empty
 * results as possible failures. BatchInsertValues, UpdateValues and CreateTable can still throw to
 * the caller. The column helpers chain ExistColumn to GetTableColumns to ExistTable to
 * GetTableNames, so each check queries sqlite_master again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JalleRen.Core.Extensions;
using JalleRen.Core.Exceptions;
using JalleRen.Core.Util;
using Lecture.Repository.File;
using Dapper;
using System.Data.SQLite;
using JalleRen.Logger;

namespace Lecture.Repository.SQLite
{
    public class SQLiteFacade
    {
        /// <summary>
        /// The facade never opens or closes this connection. SqlHelper opens it, and every method
        /// here shares it.
        /// </summary>
        protected SQLiteConnection DbConnection;

        public SQLiteFacade(SQLiteConnection connection)
        {
            DbConnection = connection;
        }

        /// <summary>
        /// The table list is read again on each call, and the comparison is the HashSet's default
        /// exact, case-sensitive match.
        /// </summary>
        public bool ExistTable(string name)
        {
            return GetTableNames().Contains(name);
        }

        /// <summary>
        /// sqlite 插入、删除、查询sql 查询时可以传入null
        /// </summary>
        /// <param name="queryString"></param>
        public SQLiteDataReader ExecuteQuery(string queryString)
        {
            // On any exception, only the message is logged at Info level and null is returned. A
            // returned reader belongs to the caller, who must dispose it.
            SQLiteDataReader reader = null;

            try
            {
                using (var dbCommand = this.DbConnection.CreateCommand())
                {
                    dbCommand.CommandText = queryString;
                    reader = dbCommand.ExecuteReader();
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
            }

            return reader;
        }

        public IEnumerable<T> ExecuteQuery<T>(string queryString)
        {
            try
            {
                // With buffered set to true, Dapper reads all rows into memory before returning. A
                // failure is logged and turned into an empty list, so it looks the same as a query
                // with no rows.
                return DbConnection.Query<T>(queryString, null, null, buffered: true);
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
                return new List<T>();
            }
        }

        public IEnumerable<T> ExecuteQuery<T>(string queryString, object parameters)
        {
            try
            {
                return DbConnection.Query<T>(queryString, parameters, null, buffered: true);
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
                return new List<T>();
            }
        }

        /// <summary>
        /// The Count check runs inside the try, so a null parameter list is caught and logged, and
        /// null is returned.
        /// </summary>
        public SQLiteDataReader ExecuteQuery(string queryString, List<SQLiteParameter> parameters)
        {
            SQLiteDataReader reader = null;

            try
            {
                using (var dbCommand = this.DbConnection.CreateCommand())
                {
                    if (parameters.Count > 0)
                    {
                        dbCommand.Parameters.AddRange(parameters.ToArray());
                    }
                    dbCommand.CommandText = queryString;
                    reader = dbCommand.ExecuteReader();
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
            }

            return reader;
        }

        /// <summary>
        /// Returns 0 on failure, which cannot be told apart from a statement that changed no rows.
        /// </summary>
        public int ExecuteNoneQuery(string queryString)
        {
            int count = 0;
            try
            {
                using (var dbCommand = this.DbConnection.CreateCommand())
                {
                    dbCommand.CommandText = queryString;
                    count = dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
            }

            return count;
        }

        public HashSet<string> GetTableNames()
        {
            // If the query fails, ExecuteQuery returns null and an empty set is returned.
            using (var dr = ExecuteQuery("select name from sqlite_master where type='table' order by name"))
            {
                HashSet<string> tables = new HashSet<string>();
                while (dr != null && dr.Read())
                {
                    string tablename = dr.GetString(dr.GetOrdinal("name"));
                    tables.Add(tablename);
                }
                return tables;
            }
        }

        public HashSet<string> GetTableColumns(string tableName)
        {
            HashSet<string> hashSet = new HashSet<string>();
            if (ExistTable(tableName))
            {
                using (SQLiteDataReader reader = ExecuteQuery("PRAGMA table_info(\"" + tableName + "\")"))
                {
                    while (reader != null && reader.Read())
                    {
                        string tablename = reader.GetString(reader.GetOrdinal("name"));
                        hashSet.Add(tablename);
                    }
                }
            }
            return hashSet;
        }


        public bool ExistColumn(string tableName, string columnName)
        {
            var columnsSet = GetTableColumns(tableName);
            // False when the table is missing or reports no columns.
            return columnsSet != null && columnsSet.Count > 0 && columnsSet.Contains(columnName);
        }

        /// <summary>
        /// 为table添加column
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        public void AddTableColumn(string tableName, string columnName)
        {
            // The column is always typed TEXT. Because of the existence checks, repeated calls are
            // no-ops.
            if (ExistTable(tableName) && !ExistColumn(tableName, columnName))
            {
                var sql = $"ALTER TABLE {tableName} ADD COLUMN {columnName} TEXT;";
                ExecuteNoneQuery(sql);
            }
        }

        /// <summary>
        /// 为table添加column
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columns">Item1：ColumnName，Item2：ColumnType</param>
        public void AddTableColumns(string tableName, List<(string,string)> columns)
        {
            // Joins one ALTER statement for each missing column into a single text and runs it
            // once. Example: columns [("A","TEXT"),("B","INTEGER")] with A already present gives
            // "ALTER TABLE t ADD COLUMN B INTEGER;".
            if(ExistTable(tableName))
            {
                var sql = string.Empty;
                foreach (var nameType in columns)
                {
                    var columnName = nameType.Item1;
                    var columnType = nameType.Item2;
                    if(!ExistColumn(tableName, columnName))
                        sql += $"ALTER TABLE {tableName} ADD COLUMN {columnName} {columnType};";
                }
                ExecuteNoneQuery(sql);
            }
        }

        public SQLiteDataReader InsertValues(string tableName, string[] values)
        {
            // values[0] is read outside any try, so an empty array throws to the caller. Null
            // entries are stored as empty strings. The values must match the table's columns in
            // count and order, for example ["a","b"] gives "INSERT INTO t VALUES (@p0, @p1 )".
            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@p0", values[0] ?? "") };
            string queryString = "INSERT INTO " + tableName + " VALUES (@p0";
            for (int i = 1; i < values.Length; ++i)
            {
                queryString += ", @p" + i;
                parameters.Add(new SQLiteParameter("@p" + i, values[i] ?? ""));
            }
            queryString += " )";
            return ExecuteQuery(queryString, parameters);
        }
        ///要求表属性的第一个字段是id，必须为主键，并且自增长
        public SQLiteDataReader InsertValuesIdAuto(string tableName, string[] values)
        {
            var parameters = new List<SQLiteParameter>();
            // The leading null lets SQLite assign the id in the first column, and the values fill
            // the remaining columns starting at @p0. Example: five values give "VALUES ( null,
            // @p0, @p1, @p2, @p3, @p4 )".
            string queryString = "INSERT INTO " + tableName + " VALUES ( null";
            for (int i = 0; i < values.Length; ++i)
            {
                queryString += ", @p" + i;
                parameters.Add(new SQLiteParameter("@p" + i, values[i] ?? ""));
            }
            queryString += " )";
            return ExecuteQuery(queryString, parameters);
        }

        /// <summary>
        /// 批量插入数据 注：要求values.Count > 0
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="values">数据</param>
        public void BatchInsertValues(string tableName, List<Dictionary<string, string>> values)
        {
            // The column list comes from the first row's key order only, and the values of every
            // row are appended by position. Every row must therefore have the same keys in the
            // same order.
            if (values == null || values.Count <= 0)
            {
                return;
            }
            Stopwatch watch = Stopwatch.StartNew();
            // There is no catch, so a failure throws to the caller, and disposing the transaction
            // without a commit rolls it back.
            using (var transaction = DbConnection.BeginTransaction())
            {
                using (var dbCommand = DbConnection.CreateCommand())
                {
                    string fieldNameString = " (";
                    StringBuilder fieldValues = new StringBuilder();

                    int excCount = 0;
                    foreach (var item in values)
                    {
                        fieldValues.Append(" (");
                        foreach (var keyValue in item)
                        {
                            if (excCount == 0)
                            {
                                fieldNameString += "'" + keyValue.Key + "', ";
                            }

                            // Values are inlined as string literals with single quotes doubled. A
                            // null value appends nothing and becomes ''. Example: rows {a:"x",
                            // b:"it's"} and {a:"y", b:null} produce "INSERT INTO t  ('a', 'b')
                            // VALUES  ('x', 'it''s'), ('y', '') ;".
                            string val = keyValue.Value?.Replace("'", "''");
                            fieldValues.Append("'").Append(val).Append("', ");
                        }
                        if (excCount == 0)
                        {
                            // 去除最后一个", "符号
                            fieldNameString = fieldNameString.Remove(fieldNameString.Length - 2);
                            fieldNameString += ") ";
                        }

                        // 去除最后一个", "符号
                        fieldValues.Remove(fieldValues.Length - 2, 2).Append("),");
                        excCount++;
                    }
                    // Drops the trailing comma left after the last row group.
                    var fieldValString = fieldValues.Remove(fieldValues.Length - 1, 1).ToString();
                    var sqlString = $"INSERT INTO {tableName} {fieldNameString} VALUES {fieldValString} ;";
                    dbCommand.CommandText = sqlString;
                    dbCommand.ExecuteNonQuery();
                    transaction.Commit();
                }
            }
            watch.Stop();
            JalleRenLogManager.DefaultLogger.Debug($"exec BatchInsertValues method timespan : {watch.ElapsedMilliseconds} millseconds");
        }

        /// <summary>
        /// 更新sql表数据。
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public SQLiteDataReader UpdateValues(string tableName, Dictionary<string, string> data, Dictionary<string, string> @where = null)
        {
            StringBuilder dataBuilder = new StringBuilder();
            var parameters = new List<SQLiteParameter>();
            //拼接加载data
            if (data != null && data.Count > 0)
            {
                foreach (var item in data)
                {
                    // SET values are parameterized as @p0, @p1 and so on, in the dictionary's
                    // order.
                    var parameterName = "@p" + parameters.Count;
                    dataBuilder.Append(", " + item.Key + "=" + parameterName);
                    parameters.Add(new SQLiteParameter(parameterName, item.Value ?? ""));
                }
            }

            if (dataBuilder.Length == 0)
            {
                // Throws before any SQL runs when data is null or empty.
                throw new BizException("update data is empty");
            }

            StringBuilder whereBuilder = new StringBuilder();
            //拼接加载where
            if (@where != null && @where.Count > 0)
            {
                foreach (var item in @where)
                {
                    // WHERE values are inlined raw, neither quoted nor parameterized, so callers
                    // must pass SQL literals such as a quoted string.
                    whereBuilder.Append($"AND {item.Key}={item.Value} ");
                }
            }

            string whereStr = "";
            // Any non-empty builder starts with "AND", so Substring(3) removes it. Without where
            // entries there is no WHERE clause, and every row is updated.
            if (whereBuilder.Length > 3)
            {
                whereStr = " WHERE" + whereBuilder.ToString().Substring(3);
            }

            // Substring(1) drops the leading comma. Example: data {Status:"ok"} with where
            // {Id:"3"} gives "UPDATE t SET Status=@p0 WHERE Id=3 ".
            string queryString = "UPDATE " + tableName + " SET" + dataBuilder.ToString().Substring(1) + whereStr;
            return ExecuteQuery(queryString, parameters);
        }

        /// <summary>
        /// 创建表
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldDictionary">列名为key 列详细属性为value</param>
        /// <returns></returns>
        public SQLiteDataReader CreateTable(string tableName, Dictionary<string, string> fieldDictionary)
        {
            // An empty dictionary makes Substring(1) run on an empty string, which throws. A null
            // dictionary returns null without running anything.
            if (fieldDictionary != null)
            {
                StringBuilder fieldBuilder = new StringBuilder();
                foreach (var item in fieldDictionary)
                {
                    fieldBuilder.Append(", " + item.Key + " " + item.Value);
                }
                string queryString = "CREATE TABLE IF NOT EXISTS " + tableName + "( " + fieldBuilder.ToString().Substring(1) + "  ) ";
                // IF NOT EXISTS makes repeat calls harmless. The statement runs inside
                // ExecuteQuery, and the using disposes the reader before the caller receives it.
                using (var reader = ExecuteQuery(queryString))
                {
                    return reader;
                }
            }

            return null;
        }

        /// <summary>
        /// 查询表数据
        /// </summary>
        /// <param name="querySql"></param>
        /// <returns></returns>
        public List<Dictionary<string, string>> QueryTableValues(string querySql)
        {
            // Turns each row into a dictionary of column name to text. A failed query yields an
            // empty list.
            List<Dictionary<string, string>> resultList = new List<Dictionary<string, string>>();

            using (SQLiteDataReader reader = this.ExecuteQuery(querySql))
            {
                while (reader != null && reader.Read())
                {
                    NameValueCollection values = reader.GetValues();
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    for (int i = 0; i < values.Count; i++)
                    {
                        var key = values.GetKey(i);
                        StringBuilder builder = new StringBuilder();
                        // Concatenates every value stored under one key with no separator.
                        foreach (var item in values.GetValues(i))
                        {
                            builder.Append(item);
                        }
                        dictionary.Add(key, builder.ToString());
                    }
                    resultList.Add(dictionary);
                }
                return resultList;
            }
        }

        private static void Log(string s)
        {
            // Only the message is written, at Info level and with a fixed prefix, so stack traces
            // from these failures are not logged.
            JalleRenLogManager.DefaultLogger.Info("SqLiteHelper>> " + s);
        }

        /// <summary>
        /// Empties every table but keeps the tables themselves, using one multi-statement text.
        /// Example: tables a and b give "DELETE from a;DELETE from b;". When AUTOINCREMENT tables
        /// exist, sqlite_master also lists sqlite_sequence, so its counters are cleared too.
        /// </summary>
        public void TruncateDb()
        {
            var tableNames = GetTableNames();
            StringBuilder sb = new StringBuilder();
            foreach (var tableName in tableNames)
            {
                var sql = $"DELETE from {tableName};";
                sb.Append(sql);
            }
            ExecuteNoneQuery(sb.ToString());
      
        }
    }
}
