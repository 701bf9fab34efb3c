/*
 * Marker attributes with no members; CheckerFactory picks which ICheckable classes to create by
 * the derived attribute they carry.
 */
using System;

namespace JalleRen.Check.Attributes
{
    public abstract class CheckItemAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AlneTroCheckItemAttribute : CheckItemAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JalleRenServerCheckItemAttribute : CheckItemAttribute
    {
    }
}
