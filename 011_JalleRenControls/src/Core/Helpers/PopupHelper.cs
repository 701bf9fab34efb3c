using System.Windows;
using System.Windows.Controls.Primitives;

namespace JalleRen.Controls.Core.Helpers
{
    public static class PopupHelper
    {
        /// <summary>
        /// With the tablet setting "right-handed" (SystemParameters.MenuDropAlignment true) WPF
        /// mirrors Left and Right placements, so they are swapped here to land on the side asked
        /// for. Other modes are returned as they are.
        /// </summary>
        public static PlacementMode AmendPlacementMode(PlacementMode placementMode)
        {
            if (!SystemParameters.MenuDropAlignment)
            {
                return placementMode;
            }
            switch (placementMode)
            {
                case PlacementMode.Left:
                    return PlacementMode.Right;
                case PlacementMode.Right:
                    return PlacementMode.Left;
                default:
                    return placementMode;
            }
        }
    }
}
