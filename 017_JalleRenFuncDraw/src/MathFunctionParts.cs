/*
 * Token list plus a read cursor shared by the recursive parser calls, which advance Current as
 * they consume tokens.
 */
using System.Collections.Generic;

namespace JalleRen.FuncDraw
{
    internal class MathFunctionParts
    {
        /// <summary>
        /// 函数表达式的每一部分
        /// </summary>
        public List<string> Parts { get; set; }
        /// <summary>
        /// 遍历到第几个部分了
        /// </summary>
        public int Current { get; set; }
    }
}
