/*
 * Reads the FilterPermissionsAttribute on an enum member through reflection, finding the member's
 * field by the name that the value's ToString returns.
 */
using System;
using JalleRen.Core.Model.Authority;

namespace BaseCore.Model.Authority
{
    public static class UserControlEnumExtensions
    {
        public static string GetName(this Enum enumObject)
        {
            var member = enumObject.GetType().GetField(enumObject.ToString()).GetCustomAttributes(typeof(FilterPermissionsAttribute), false);
            if ((member as FilterPermissionsAttribute[]).Length == 0)
            {
                return enumObject.ToString();
            }
            return (member as FilterPermissionsAttribute[])[0].ToString();
        }
        /// <summary>
        /// Returns null for members that lack the attribute, so callers must check before reading
        /// its properties. Values that are not a single named member have no field with that name,
        /// so this lookup does not work for them.
        /// </summary>
        public static FilterPermissionsAttribute GetEnumAttribute(this Enum enumObject)
        {
            var member = enumObject.GetType().GetField(enumObject.ToString()).GetCustomAttributes(typeof(FilterPermissionsAttribute), false);
            if ((member as FilterPermissionsAttribute[]).Length == 0)
            {
                return null;
            }
            return (member as FilterPermissionsAttribute[])[0];
        }
    }
}
