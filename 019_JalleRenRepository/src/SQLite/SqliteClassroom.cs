/*
 * Keeps one shared SQLite connection to a classroom database file under the user's personal
 * directory. The connection is created lazily on first Instance access and opened once.
 */
using JalleRen.Core.Util;
using JalleRen.Logger;
using System;
using System.Data.SQLite;
using System.IO;

namespace JalleRen.Repository.SQLite
{
    public class SqliteClassroom : SQLiteFacade
    {
        private static SqliteClassroom _SQLiteFacade = null;

        public static SqliteClassroom Instance
        {
            get
            {
                // Double-checked locking: the outer check skips locking once created, and the
                // inner check stops two racing threads from both opening connections.
                if (_SQLiteFacade == null)
                {
                    lock (lockObj)
                    {
                        if (_SQLiteFacade == null)
                        {
                            _SQLiteFacade = new SqliteClassroom();
                        }
                    }
                }
                return _SQLiteFacade;
            }
        }

        private SqliteClassroom() : base(null)
        {
            try
            {
                string folder = FileUtil.PersonalDirectory + @"\mivevo\db";
                // The folder must exist first, since SQLite creates a missing database file but
                // not its parent folders.
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                DbConnection = new SQLiteConnection("data source= " + folder + @"\iclass_classroom.db");
                DbConnection.Open();
            }
            catch (Exception e)
            {
                // Failures are only logged, so Instance still returns an object whose connection
                // may be unopened.
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }
        }

        private static readonly object lockObj = new object();
    }
}
