/*
 * Opens and caches one SQLiteFacade per SqliteInstanceEnum value, each over its own connection,
 * which stays open as long as the cache holds it. GetInstance reads the enum value's descriptions
 * to get the file name and DbCategory. CreateDbConnection uses that category to choose the
 * per-user folder or the application database folder. The facade is then stored so that later
 * calls reuse the same connection.
 */
using JalleRen.Core.Extensions;
using JalleRen.Core.Exceptions;
using JalleRen.Core.Util;
using JalleRen.Logger;
using System;
using System.Collections.Concurrent;
using System.Data.SQLite;

namespace JalleRen.Repository.SQLite
{
    public class SqlHelper
    {
        private static readonly ConcurrentDictionary<SqliteInstanceEnum, SQLiteFacade> instances = new ConcurrentDictionary<SqliteInstanceEnum, SQLiteFacade>();

        public static SQLiteFacade GetInstance(SqliteInstanceEnum instanceEnum = SqliteInstanceEnum.Classroom)
        {
            try
            {
                if (instances.ContainsKey(instanceEnum))
                {
                    return instances[instanceEnum];
                }
                // Index 1 of the descriptions is the file name and index 2 is the DbCategory name;
                // index 0 is not read here.
                string[] args = instanceEnum.GetDescriptions();
                string dbName = args[1];
                // If the category cannot be parsed, dbCategory is null and .Value throws
                // InvalidOperationException, which is logged and rethrown like any other failure.
                DbCategory? dbCategory = EnumUtil.TryParseOrDefaultNull<DbCategory>(args[2]);
                SQLiteFacade sqliteHelper = new SQLiteFacade(CreateDbConnection(dbName, dbCategory.Value));
                instances.TryAdd(instanceEnum, sqliteHelper);
                return sqliteHelper;
            }
            catch (Exception e)
            {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
                throw;
            }
        }

        private static SQLiteConnection CreateDbConnection(string dbName, DbCategory category)
        {
            var dbPath = GetUserDbPath(dbName);
            // Only SystemDb uses the application folder; every other category goes to the per-user
            // folder.
            if (category == DbCategory.SystemDb)
            {
                dbPath = GetSystemDbPath(dbName);
            }
            SQLiteConnection sqlConnection = new SQLiteConnection(dbPath);
            sqlConnection.Open();
            return sqlConnection;
        }

        private static string GetUserDbPath(string dbName)
        {
            // The per-user folder is created when missing, so the first connection can create its
            // file there.
            var path = FileUtil.PersonalDirectory + "\\mivevo\\db";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            path = "data source= " + path + "\\" + dbName;
            return path;
        }

        private static string GetSystemDbPath(string dbName)
        {
            // The path is relative to the process's current working directory when the call is
            // made, and this folder is not created here.
            var path = "data source= " + System.IO.Directory.GetCurrentDirectory() + "/database/" + dbName;
            return path;
        }
    }
}
