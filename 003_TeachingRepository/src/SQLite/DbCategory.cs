/*
 * Names the two database groups; SqliteInstanceEnum entries give UserDb or SystemDb as text in
 * their third attribute value.
 */
using System.Runtime.CompilerServices;
using Teaching.Core.Configuration;
using Teaching.Core.Util;
using Teaching.Logger;
using Teaching.Repository.File;

namespace Teaching.Repository.SQLite
{
    public enum DbCategory
    {
        /// <summary>
        /// 放置用户数据
        /// </summary>
        UserDb,
        /// <summary>
        /// 放置不敏感课程数据
        /// </summary>
        SystemDb,
    }
}
