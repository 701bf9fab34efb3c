/*
 * A marker attribute with no members, placed on each operator function class here.
 */
using System;

namespace JalleRen.FuncDraw
{
    internal class FunctionAttribute : Attribute
    {
        public FunctionAttribute()
        {
        }
    }
}
