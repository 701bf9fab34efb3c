/*
 * Two sort order codes, numbered 1 and 2 rather than 0.
 */
using System;

namespace PowerPointAddIn.Model.Enum
{
    public enum EnumOrderBy
    {
        ByUploadTime = 1,
        ByBrowseCount = 2
    }
}
