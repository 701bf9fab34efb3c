/*
 * Marks classes that the AlneTro checker collects and instantiates.
 */
using System;

namespace Teaching.Check.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AlneTroCheckItemAttribute : CheckItemAttribute
    {

    }
}
