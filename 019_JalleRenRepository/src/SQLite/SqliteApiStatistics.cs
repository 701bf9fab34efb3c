/*
 * Supplies a delegate that stores one API call record in the ApiStatistics database, in a table
 * named for the current day. Each call finds today's table, creates it when ExistTable reports it
 * missing, and then inserts the values after an Id that SQLite assigns.
 */
using System;
using System.Collections.Generic;

namespace JalleRen.Repository.SQLite
{
    #region api统计相关
    public class SqliteApiStatistics
    {
        /// <summary>
        /// api统计 保存请求接口数据 
        /// </summary>
        public static Action<List<string>> InvokeSaveApiLog()
        {
            return (values) =>
            {
                SaveApiLog(values.ToArray());
            };
        }

        private static void SaveApiLog(string[] values)
        {
            var tableName = SqliteTabelFactory.GetApiStatisticsTableName();
            // 如果不存在表，则创建
            if (!SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics).ExistTable(tableName))
            {
                SqliteTabelFactory.CreateApiStatisticsTables();
            }
            SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics).InsertValuesIdAuto(tableName, values);
        }
    }
    #endregion
}
