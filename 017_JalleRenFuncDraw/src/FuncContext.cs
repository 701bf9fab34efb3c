/*
 * Holds shared drawing defaults for function plotting: brushes, an animation colour, line weights,
 * and numeric limits and tolerances that other code reads. The properties are get-only and set
 * once when the class is first used, so each one returns the same instance every time.
 */
using System.Windows.Media;

namespace JalleRen.FuncDraw
{
    public static class FuncContext
    {
        /// <summary>
        /// Built from a hex colour string through BrushBuilder rather than taken from the
        /// predefined brushes.
        /// </summary>
        public static Brush NormalBrush { get; } = BrushBuilder.GetOrCreate("#464646");

        public static Brush HigthlightBrush { get; } = Brushes.CornflowerBlue;

        public static Brush HelpBrush { get; } = Brushes.DarkSeaGreen;

        public static Color AnimationColor { get; } =  Colors.Tomato;
        
        public static double AnimationInterval { get; } = 1.0;
        
        
        public const double LineWeight = 4;

        public const double ActiveLineWeight = 6;

        public const double HitTestThreshold = 10;

        public const double MinInterval = 0.01;

        public const double MaxInterval = 1;

        public const double YTolerance = 0.05;

        public const double ExtendYOffsetStep = 1500;

        public const double MaxYOffset = 1000000;



        public const double Epsilon = 1e-9;



        public const double MaxValidY = 3000;
        
        public const double MinValidY = -1000;

        public const int MaxCrossNum = 400;

        public const int MaxFuncPointNum = 40000;

        public const int DecimalDigit = 2;
    }
}
