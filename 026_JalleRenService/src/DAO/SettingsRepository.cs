/*
 * Reads and writes key/value rows in the settings table of the Classroom SQLite instance. Inserts
 * go through InsertValues, while updates and lookups build SQL text with quote-escaped keys and
 * values.
 */
using JalleRen.Model.Settings;
using JalleRen.Repository.SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.Service.DAO
{
    public class SettingsRepository
    {
        public static void AddSetting(Setting setting)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("Key", setting.Key);
            values.Add("Value", setting.Value);
            // Only the values are passed, in the order Key then Value, and the return value is
            // discarded.
            _ = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).InsertValues("settings", values.Values.ToArray());
        }

        public static void UpdateSetting(Setting setting)
        {
            // The row is matched by Key. A key with no row changes nothing, and no row is added.
            string sql = "UPDATE settings SET Value='" + EscapeSqlLiteral(setting.Value) + "'" + "  WHERE Key='" + EscapeSqlLiteral(setting.Key) + "';";
            SQLiteFacade sqlHelper = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom);
            sqlHelper.ExecuteNoneQuery(sql);
        }

        public static IEnumerable<Setting> GetSettings()
        {
            string sql = "SELECT * FROM settings;";
            return SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteQuery<Setting>(sql);
        }

        public static IEnumerable<Setting> GetSettings(string keywords)
        {
            // This is a substring match. Only quotes are escaped, so % or _ inside keywords still
            // act as wildcards.
            string sql = "SELECT * FROM settings WHERE Key LIKE '%" + EscapeSqlLiteral(keywords) + "%';";
            return SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteQuery<Setting>(sql);
        }

        public static Setting GetSetting(Setting setting)
        {
            string sql = "SELECT * FROM settings WHERE Key='" + EscapeSqlLiteral(setting.Key) + "';";
            IEnumerable<Setting> result = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteQuery<Setting>(sql);
            // This returns null when the query result itself is null, and also when no row has the
            // key.
            if (result == null)
            {
                return null;
            }
            else
            {
                return result.FirstOrDefault();
            }
        }

        /// <summary>
        /// Quotes are doubled so the text stays one SQL literal, and null passes through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
