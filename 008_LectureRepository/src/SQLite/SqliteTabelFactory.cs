/*
 * Defines the API statistics log as one table per local calendar day, created with a fixed set of
 * columns. The table name is "api_log_" followed by the local date as eight digits in year, month,
 * day order.
 */
using System;
using System.Collections.Generic;

namespace Lecture.Repository.SQLite
{
    public class SqliteTabelFactory
    {

        #region api统计库
        public const string API_STATISTICS_LOG_TABLE = "api_log";
        public static void CreateApiStatisticsTables()
        {
            CreateApiLogTable(GetApiStatisticsTableName());
        }

        /// <summary>
        /// 获取api统计表名 自动拼接日期
        /// </summary>
        /// <returns></returns>
        public static string GetApiStatisticsTableName()
        {
            // DateTime.Now is local time, so a new table name begins at local midnight.
            var dateText = DateTime.Now.ToString("yyyyMMdd");
            return API_STATISTICS_LOG_TABLE + "_" + dateText;
        }

        /// <summary>
        /// 创建API调用记录 根据当前日期
        /// </summary>
        private static void CreateApiLogTable(string tableName)
        {
            var dic = new Dictionary<string, string>();
            // CreateTable writes the columns in the order the dictionary enumerates them, and
            // positional inserts expect Id first.
            dic.Add("Id", "INTEGER PRIMARY KEY AUTOINCREMENT");
            dic.Add("MD5", "TEXT");
            dic.Add("Url", "TEXT");
            dic.Add("Spent", "INTEGER");        //耗时(毫秒)
            dic.Add("Status", "TEXT");
            dic.Add("Error", "TEXT");           //异常返回

            // The statement uses IF NOT EXISTS, so calling this for a table that already exists
            // changes nothing.
            SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics).CreateTable(tableName, dic);
        }

        #endregion
    }
}
