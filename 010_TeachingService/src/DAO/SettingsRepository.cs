/*
 * Reads and writes key/value settings in the SQLite settings table through the shared SqlHelper
 * instance. Each key or value is spliced into SQL text after EscapeSql doubles its single quotes.
 */
using System.Linq;
using System.Collections.Generic;
using Teaching.Model.Settings;
using Teaching.Repository.SQLite;
using Teaching.Core.Helpers;

namespace Teaching.Service.DAO
{
    public class SettingsRepository
    {
        public static void AddSetting(Setting setting)
        {
            Dictionary<string, string> item = new Dictionary<string, string>();

            item.Add("Key", setting.Key);
            item.Add("Value", setting.Value);

            // Only the values are passed, positionally as Key then Value, so their order must line
            // up with the table's columns.
            SqlHelper.GetInstance().InsertValues("settings", item.Values.ToArray());
        }

        public static void UpdateSetting(Setting setting)
        {
            var sql = "UPDATE settings SET Value='"+EscapeSql(setting.Value)+"'  WHERE Key='"+EscapeSql(setting.Key)+"';";

            SqlHelper.GetInstance().ExecuteNoneQuery(sql);
        }

        public static IEnumerable<Setting> GetSettings()
        {
            var sql = "SELECT * FROM settings;";
            var settings = SqlHelper.GetInstance().ExecuteQuery<Setting>(sql);

            return settings;
        }

        public static IEnumerable<Setting> GetSettings(string keywords)
        {
            // Matches any key that contains keywords. Only quotes are escaped, so % and _ in
            // keywords still act as LIKE wildcards. A null keywords gives '%%', which matches
            // every non-null key.
            var sql = "SELECT * FROM settings WHERE Key LIKE '%"+EscapeSql(keywords)+"%';";
            var settings = SqlHelper.GetInstance().ExecuteQuery<Setting>(sql);

            return settings;
        }

        public static Setting GetSetting(Setting setting)
        {
            var sql = "SELECT * FROM settings WHERE Key='" + EscapeSql(setting.Key) + "';";
            var settings = SqlHelper.GetInstance().ExecuteQuery<Setting>(sql);

            // When several rows share the key, the first row returned wins.
            if (null == settings) return null;
            return settings.FirstOrDefault();
        }

        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
