/*
 * Hands out one SQLiteFacade per SqliteInstanceEnum value, cached in a static dictionary for the
 * life of the process. On the first request for a value, it takes the database file name from the
 * enum's attribute. It then moves any legacy database folder into UserDbDirectory, opens a
 * connection there and caches the facade around it. Connections opened here are not closed here.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using JalleRen.Core.Attributes;
using JalleRen.Core.Extensions;
using JalleRen.Core.Exceptions;
using JalleRen.Core.Util;
using Lecture.Repository.File;
using Dapper;
using JalleRen.Logger;
using System.Data.SQLite;

namespace Lecture.Repository.SQLite
{
    public class SqlHelper
    {
        private static readonly ConcurrentDictionary<SqliteInstanceEnum, SQLiteFacade> instances =
            new ConcurrentDictionary<SqliteInstanceEnum, SQLiteFacade>();

        /// <summary>
        /// 获取sqlite实例
        /// </summary>
        /// <param name="instanceEnum"></param>
        /// <returns></returns>
        public static SQLiteFacade GetInstance(SqliteInstanceEnum instanceEnum)
        {
            try
            {
                if (instances.ContainsKey(instanceEnum))
                {
                    return instances[instanceEnum];
                }

                //创建连接
                var description = instanceEnum.GetDescriptions();
                // The second description string is the file name, for example
                // "lecture_statistics.db" for ApiStatistics. The first string is a label.
                var sQLiteFacade = new SQLiteFacade(CreateDbConnection(description[1]));
                instances.TryAdd(instanceEnum, sQLiteFacade);
                return sQLiteFacade;
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
                // Errors are logged and rethrown, unlike the facade's own methods, which swallow
                // them.
                throw;
            }
        }

        /// <summary>
        /// 创建一个新的连接
        /// </summary>
        /// <param name="dbName">数据库名称，一个应用程序可以保存多个不同的数据库</param>
        /// <returns></returns>
        private static SQLiteConnection CreateDbConnection(string dbName)
        {
            var connection = new SQLiteConnection(GetUserDbPath(dbName));
            connection.Open();
            return connection;
        }

        private static string GetUserDbPath(string dbName)
        {
            MigrateUserDB();

            // Reading UserDbDirectory creates the folder, so the database file can be created
            // inside it.
            var path = $"data source= {JalleRenPath.UserDbDirectory}\\{dbName}";
            return path;
        }

        /// <summary>
        /// Runs before every new connection. The legacy folder is probed without being created, and
        /// it is copied and then deleted only when it holds files at its top level, so later calls
        /// find nothing to move.
        /// </summary>
        private static void MigrateUserDB()
        {
            var oldPath = JalleRenPath.GetOldUserDbDirectory(false);

            if (Directory.Exists(oldPath) && Directory.GetFiles(oldPath).Length > 0)
            {
                FileUtil.CopyDirectory(oldPath, JalleRenPath.UserDbDirectory);
                Directory.Delete(oldPath, true);
            }
        }
    }

    /// <summary>
    /// Each member needs a MultiDescription whose second value is the database file name.
    /// </summary>
    public enum SqliteInstanceEnum
    {
        [MultiDescription("API统计库", "lecture_statistics.db")]
        ApiStatistics = 0
    }
}
