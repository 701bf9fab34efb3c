/*
 * Common base for the marker attributes that limits what the factory searches for.
 */
using System;

namespace Teaching.Check.Attributes
{
    public abstract class CheckItemAttribute : Attribute
    {
    }
}
