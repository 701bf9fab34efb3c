/*
 * Keeps one shared SQLite connection to a poetry database under the process's current working
 * directory. The connection is built lazily on first Instance access, and the path is logged
 * before the connection is opened.
 */
using JalleRen.Logger;
using System;
using System.Data.SQLite;
using System.IO;

namespace JalleRen.Repository.SQLite
{
    public class SqlitePoetry : SQLiteFacade
    {
        private static SqlitePoetry _SQLiteFacade = null;

        public static SqlitePoetry Instance
        {
            get
            {
                if (_SQLiteFacade == null)
                {
                    lock (lockObj)
                    {
                        if (_SQLiteFacade == null)
                        {
                            // Resolved against the current directory only at first access, so a
                            // later directory change leaves the opened connection where it was.
                            string path = Directory.GetCurrentDirectory() + "/database/iclass_poetry.db";
                            JalleRenLogManager.DefaultLogger.Error("古诗词 dbPath: " + path);
                            _SQLiteFacade = new SqlitePoetry(path);
                        }
                    }
                }
                return _SQLiteFacade;
            }
        }

        private SqlitePoetry(string dbPath) : base(null)
        {
            try
            {
                DbConnection = new SQLiteConnection("data source= " + dbPath);
                DbConnection.Open();
            }
            catch (Exception e)
            {
                // Errors are logged, not thrown, and the instance is still stored and returned.
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }
        }

        private static readonly object lockObj = new object();
    }
}
