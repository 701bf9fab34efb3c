/*
 * Supplies a delegate that stores a list of strings as one row in the current day's API log table,
 * creating the table first when it is absent. The values map by position to the columns after Id,
 * which SqliteTabelFactory defines as MD5, Url, Spent, Status and Error.
 */
using JalleRen.Core.Util;
using Lecture.Repository.File;
using Lecture.Repository.SQLite;
using System.Collections.Generic;
using Dapper;
using System;
using System.Data.SQLite;
using System.Linq;

namespace Lecture.Repository.SQLite
{
    public class SqliteApiStatistics
    {
        public static System.Action<List<string>> InvokeSaveApiLog()
        {
            return (values) =>
            {
                SaveApiLog(values.ToArray());
            };
        }

        private static void SaveApiLog(string[] values)
        {
            var tableName = SqliteTabelFactory.GetApiStatisticsTableName();
            //创建表结构
            if (!SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics).ExistTable(tableName))
            {
                SqliteTabelFactory.CreateApiStatisticsTables();
            }
            //id自增
            SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics).InsertValuesIdAuto(tableName, values);
        }
    }
}
