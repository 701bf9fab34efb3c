using JalleRen.Core.Exceptions;
using JalleRen.Logger;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Collections.Specialized;
using System.Data.Common;

namespace JalleRen.Repository.SQLite
{
    public class SQLiteFacade
    {
        /// <summary>
        /// Set by the constructor and never opened or closed in this class; SqlHelper passes in a
        /// connection it has already opened.
        /// </summary>
        protected SQLiteConnection DbConnection;

        public SQLiteFacade(SQLiteConnection connection)
        {
            this.DbConnection = connection;
        }

        /// <summary>
        /// Each call reads sqlite_master again. The match uses the HashSet's default ordinal
        /// comparer, so it is case-sensitive, even though SQLite treats table names without regard
        /// to case.
        /// </summary>
        public bool ExistTable(string name)
        {
            return GetTableNames().Contains(name);
        }

        /// <summary>
        /// When the command fails the exception is logged and rethrown to the caller.
        /// </summary>
        public SQLiteDataReader ExecuteQuery(string queryString)
        {
            SQLiteDataReader reader = null;
            try
            {
                using (SQLiteCommand command = DbConnection.CreateCommand())
                {
                    command.CommandText = queryString;
                    // The caller owns the returned reader and must dispose it, as GetTableNames
                    // does with its using block.
                    reader = command.ExecuteReader();
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
                throw;
            }
            return reader;
        }

        /// <summary>
        /// On failure this logs and rethrows the exception.
        /// </summary>
        public IEnumerable<T> ExecuteQuery<T>(string queryString)
        {
            try
            {
                // Dapper's Query buffers by default, so rows are read and mapped before the method
                // returns, and any mapping error is raised inside this try.
                return SqlMapper.Query<T>(this.DbConnection, queryString);
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 带参查询
        /// </summary>
        public IEnumerable<T> ExecuteQuery<T>(string queryString, object parameters)
        {
            try
            {
                // Dapper binds the properties of parameters to the matching @names in the SQL.
                // Unlike the overload without parameters, a failure here is logged at Error level
                // and an empty list is returned instead of the exception.
                return SqlMapper.Query<T>(this.DbConnection, queryString, parameters);
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
                return new List<T>();
            }
        }

        /// <summary>
        /// On any failure the message is logged at Info level and null is returned instead of a
        /// reader. InsertValues, InsertValuesIdAuto and UpdateValues pass that result straight back
        /// to their callers.
        /// </summary>
        public SQLiteDataReader ExecuteQuery(string queryString, List<SQLiteParameter> parameters)
        {
            SQLiteDataReader reader = null;
            try
            {
                using (SQLiteCommand command = DbConnection.CreateCommand())
                {
                    // An empty list skips AddRange. A null list throws on Count inside the try, so
                    // it also ends in the null return.
                    if (parameters.Count > 0)
                    {
                        command.Parameters.AddRange(parameters.ToArray());
                    }
                    command.CommandText = queryString;
                    reader = command.ExecuteReader();
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
            }
            return reader;
        }

        /// <summary>
        /// Returns the number of changed rows; on failure the exception is logged and rethrown.
        /// </summary>
        public int ExecuteNoneQuery(string queryString)
        {
            int num = 0;
            try
            {
                using (SQLiteCommand command = DbConnection.CreateCommand())
                {
                    command.CommandText = queryString;
                    num = command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Log(e.Message);
                throw;
            }
            return num;
        }

        /// <summary>
        /// 刷新数据库中的表名
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetTableNames()
        {
            // If the query fails the exception propagates from ExecuteQuery.
            using (SQLiteDataReader reader = this.ExecuteQuery("select name from sqlite_master where type='table' order by name"))
            {
                // A HashSet gives ExistTable a constant-time lookup; the ORDER BY of the query no
                // longer matters once the names are in the set.
                HashSet<string> list = new HashSet<string>();
                while (reader.Read())
                {
                    var name = reader.GetString(reader.GetOrdinal("name"));
                    list.Add(name);
                }
                return list;
            }
        }

        public HashSet<string> GetTableColumns(string tableName)
        {
            HashSet<string> list = new HashSet<string>();
            if (this.ExistTable(tableName))
            {
                using (SQLiteDataReader reader = this.ExecuteQuery(string.Concat("PRAGMA table_info(\"", tableName, "\")")))
                {
                    while (reader.Read())
                    {
                        var name = reader.GetString(reader.GetOrdinal("name"));
                        list.Add(name);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 判断是否存在某个字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool ExistColumn(string tableName, string columnName)
        {
            HashSet<string> list = this.GetTableColumns(tableName);
            // False when the table is missing, because GetTableColumns then returns an empty set.
            return list != null && list.Count > 0 && list.Contains(columnName);
        }

        /// <summary>
        /// 为表添加某个字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        public void AddTableColumn(string tableName, string columnName)
        {
            // The new column is always TEXT. Nothing happens if the table is missing or the column
            // is already there.
            if (this.ExistTable(tableName) && !this.ExistColumn(tableName, columnName))
            {
                string sql = "ALTER TABLE " + tableName + " ADD COLUMN " + columnName + " TEXT;";
                this.ExecuteNoneQuery(sql);
            }
        }

        /// <summary>
        /// 为表批量添加字段
        /// </summary>
        public void AddTableColumns(string tableName, List<(string columnName, string columnType)> columns)
        {
            if (this.ExistTable(tableName))
            {
                // All ALTER statements go into one command text. For example, columns (A, INTEGER)
                // and (B, TEXT) on table t give "ALTER TABLE t ADD COLUMN A INTEGER;ALTER TABLE t
                // ADD COLUMN B TEXT;".
                string sql = "";
                foreach ((string columnName, string columnType) in columns)
                {
                    if (!this.ExistColumn(tableName, columnName))
                    {
                        sql += "ALTER TABLE " + tableName + " ADD COLUMN " + columnName + " " + columnType + ";";
                    }
                }
                this.ExecuteNoneQuery(sql);
            }
        }

        public SQLiteDataReader InsertValues(string tableName, string[] values)
        {
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            string sql = "INSERT INTO " + tableName + " VALUES (@p0";
            parameters.Add(new SQLiteParameter("@p0", values[0] ?? string.Empty));
            for (int i = 1; i < values.Length; i++)
            {
                sql = sql + ", @p" + i;
                parameters.Add(new SQLiteParameter("@p" + i, values[i] ?? string.Empty));
            }
            sql = sql + " )";
            return this.ExecuteQuery(sql, parameters);
        }

        public SQLiteDataReader InsertValuesIdAuto(string tableName, string[] values)
        {
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            // The leading null fills the first column, and SQLite then assigns the next rowid to
            // an INTEGER PRIMARY KEY such as the api log Id. ["x","y"] gives "INSERT INTO t VALUES
            // ( null, @p0, @p1 )".
            string sql = "INSERT INTO " + tableName + " VALUES ( null";
            for (int i = 0; i < values.Length; i++)
            {
                sql = sql + ", @p" + i;
                parameters.Add(new SQLiteParameter("@p" + i, values[i] ?? string.Empty));
            }
            sql = sql + " )";
            return this.ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// Writes all rows as one multi-row INSERT inside a transaction, with values embedded as
        /// quoted literals rather than parameters. Column names come only from the first
        /// dictionary. Each later row adds its values by position, in its own enumeration order,
        /// and null values are written as ''. Null or empty input returns before a transaction is
        /// opened.
        /// </summary>
        public void BatchInsertValues(string tableName, List<Dictionary<string, string>> values)
        {
            if (values == null || values.Count <= 0)
            {
                return;
            }
            Stopwatch stopwatch = Stopwatch.StartNew();
            // If building or running the statement throws, the transaction is disposed without
            // Commit, so no row from the batch is kept.
            using (DbTransaction tran = DbConnection.BeginTransaction())
            {
                using (DbCommand dbCommand = this.DbConnection.CreateCommand())
                {
                    string sqlK = " (";
                    var sqlVSb = new StringBuilder();
                    int k = 0;
                    foreach (Dictionary<string, string> dict in values)
                    {
                        // 拼接行值
                        sqlVSb.Append(" (");
                        foreach (KeyValuePair<string, string> enteryId in dict)
                        {
                            // k counts rows, so the column list is built only while the first row
                            // is read.
                            if (k == 0)
                            {
                                // 拼接列名称
                                sqlK += "'" + enteryId.Key.Replace("'", "''") + "', ";
                            }
                            var v = enteryId.Value?.Replace("'", "''"); //转义单引号
                            sqlVSb.Append("'").Append(v).Append("', ");
                        }
                        if (k == 0)
                        {
                            // Removes the trailing ", " left by the loop before the list is
                            // closed.
                            sqlK = sqlK.Remove(sqlK.Length - 2);
                            sqlK += ") ";
                        }
                        // Rows {a:x,b:y} and {a:z,b:w} on table t give "INSERT INTO t  ('a', 'b')
                        // VALUES  ('x', 'y'), ('z', 'w') ;". This Remove drops each row's last ",
                        // ", and the one below drops the comma after the final row.
                        sqlVSb.Remove(sqlVSb.Length - 2, 2).Append("),");
                        k++;
                    }
                    string sqlV = sqlVSb.Remove(sqlVSb.Length - 1, 1).ToString();
                    string sql = "INSERT INTO " + tableName + " " + sqlK + " VALUES " + sqlV + " ;";
                    dbCommand.CommandText = sql;
                    dbCommand.ExecuteNonQuery();
                    tran.Commit();
                }
            }
            stopwatch.Stop();
            // Elapsed time is logged at Debug level only after a successful commit.
            JalleRenLogManager.DefaultLogger.Debug(string.Format("exec BatchInsertValues method timespan : {0} millseconds", stopwatch.ElapsedMilliseconds));
        }

        public SQLiteDataReader UpdateValues(string tableName, Dictionary<string, string> data, Dictionary<string, string> where = null)
        {
            StringBuilder set = new StringBuilder();
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            if (data != null && data.Count > 0)
            {
                foreach (var item in data)
                {
                    string parameterName = "@v" + parameters.Count;
                    set.Append(", " + item.Key + "=" + parameterName);
                    parameters.Add(new SQLiteParameter(parameterName, item.Value ?? string.Empty));
                }
            }
            if (set.Length == 0)
            {
                throw new BizException("update data is empty");
            }
            StringBuilder whereSql = new StringBuilder();
            if (where != null && where.Count > 0)
            {
                foreach (var item in where)
                {
                    string parameterName = "@w" + parameters.Count;
                    whereSql.Append("AND " + item.Key + "=" + parameterName + " ");
                    // Condition values may arrive as quoted SQL literals; unwrapping them lets the
                    // bound value match the stored text.
                    parameters.Add(new SQLiteParameter(parameterName, ToParameterValue(item.Value)));
                }
            }
            string where1 = "";
            // A length over three, the size of the leading "AND", means at least one condition
            // exists; Substring(3) removes that first AND.
            if (whereSql.Length > 3)
            {
                where1 = " WHERE" + whereSql.ToString().Substring(3);
            }
            string sql = "UPDATE " + tableName + " SET" + set.ToString().Substring(1) + where1;
            return this.ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// 条件值转为参数值（去掉字符串字面量的单引号）
        /// </summary>
        private static string ToParameterValue(string value)
        {
            // Only a value of two or more characters that starts and ends with a single quote is
            // unwrapped, and doubled quotes inside it are collapsed, so 'O''Brien' becomes
            // O'Brien. A lone quote or an unquoted value is bound as it is, and null becomes an
            // empty string.
            if (value != null && value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
            {
                return value.Substring(1, value.Length - 2).Replace("''", "'");
            }
            return value ?? string.Empty;
        }

        /// <summary>
        /// Uses CREATE TABLE IF NOT EXISTS, so an existing table keeps its columns unchanged. Each
        /// entry is a column name and its type text: {Id:"TEXT", Name:"TEXT"} on t gives "CREATE
        /// TABLE IF NOT EXISTS t(  Id TEXT, Name TEXT  ) ". A null map returns null without
        /// touching the database. An empty map makes Substring(1) throw on the empty string.
        /// </summary>
        public SQLiteDataReader CreateTable(string tableName, Dictionary<string, string> fieldDictionary)
        {
            if (fieldDictionary != null)
            {
                StringBuilder createSb = new StringBuilder();
                foreach (KeyValuePair<string, string> entreyid in fieldDictionary)
                {
                    createSb.Append(", " + entreyid.Key + " " + entreyid.Value);
                }
                string createSql = "CREATE TABLE IF NOT EXISTS " + tableName + "( " + createSb.ToString().Substring(1) + "  ) ";
                // The statement has run by the time ExecuteQuery returns; the using block then
                // disposes the reader before it is handed back.
                using (SQLiteDataReader reader = this.ExecuteQuery(createSql))
                {
                    return reader;
                }
            }
            return null;
        }

        /**
         * 获取记员表对象数据 
         */
        public List<Dictionary<string, string>> QueryTableValues(string querySql)
        {
            // Runs the given SQL and returns one dictionary per row, keyed by column name, with
            // every value as a string.
            using (SQLiteDataReader reader = this.ExecuteQuery(querySql))
            {
                List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
                while (reader.Read())
                {
                    // GetValues gathers the row into a NameValueCollection. All values stored
                    // under one key are joined without a separator, so values "1" and "2" under
                    // the same name give "12".
                    NameValueCollection propertiesValue = reader.GetValues();
                    Dictionary<string, string> entryDict = new Dictionary<string, string>();
                    for (int index = 0; index < propertiesValue.Count; index++)
                    {
                        string key = propertiesValue.GetKey(index);
                        StringBuilder item =new StringBuilder();
                        var list0 = propertiesValue.GetValues(index);
                        foreach (var str in list0)
                        {
                            item.Append(str);
                        }
                        entryDict.Add(key, item.ToString());
                    }
                    list.Add(entryDict);
                }
                return list;
            }
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="s"></param>
        private static void Log(string s)
        {
            // Failures are written at Info level with a fixed prefix, separate from the
            // Error-level logging in the generic overloads.
            JalleRenLogManager.DefaultLogger.Info("SqLiteHelper>> " + s);
        }

        /// <summary>
        /// 清理db中的表数据
        /// </summary>
        public void TruncateDb()
        {
            // Empties every table listed in sqlite_master with one DELETE per table, all joined
            // into a single command; table definitions and indexes remain. A failure is rethrown
            // by ExecuteNoneQuery.
            HashSet<string> tables = GetTableNames();
            StringBuilder builder = new StringBuilder();
            foreach (var tableName in tables)
            {
                var s = "DELETE from " + tableName + ";";
                builder.Append(s);
            }
            ExecuteNoneQuery(builder.ToString());
        }
    }
}
