// Stand-in for the Office core types (office.dll, namespace Microsoft.Office.Core) the PowerPoint
// add-in uses; Office is not to be had here. Values as in Office.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }
}
