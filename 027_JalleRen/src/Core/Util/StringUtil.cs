/*
 * Returns true as soon as any character has a code of 128 or more, so any non-ASCII character
 * counts, not only Chinese; an empty string returns false.
 */
using System;

namespace JalleRen.Core.Util
{
    public class StringUtil
    {
        public static bool IsChinese(string str)
        {
            bool result1 = false;
            for (int i = 0; i < str.Length; i++)
                if (Convert.ToInt32(Convert.ToChar(str.Substring(i, 1))) < Convert.ToInt32(Convert.ToChar(128)))
                    result1 = false;//没检查一次清除之前的检查
                else
                    return true;
            return result1;
        }
    }
}
