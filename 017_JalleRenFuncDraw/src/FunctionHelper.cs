/*
 * Public one- and two-argument wrappers over System.Math, which the function classes find by name
 * through reflection; each of those lookups asks for a single double parameter.
 */
using System;

namespace JalleRen.FuncDraw
{
    public static class FunctionHelper
    {
        /// <summary>
        /// Names of the wrappers of the log and ^ operators, given as "XOpt" to FunctionBase.ToMethodName.
        /// </summary>
        public const string LogOpt = nameof(LogOpt);

        public const string PowOpt = nameof(PowOpt);

        public static double Abs(double x)
        {
            return Math.Abs(x);
        }

        public static double Acos(double x)
        {
            return Math.Acos(x);
        }

        public static double Asin(double x)
        {
            return Math.Asin(x);
        }

        public static double Atan(double x)
        {
            return Math.Atan(x);
        }

        public static double Cos(double x)
        {
            return Math.Cos(x);
        }

        public static double Cot(double x)
        {
            // Double division does not throw: Cot(0) is 1/0, which is positive infinity.
            return 1 / Math.Tan(x);
        }

        public static double Csc(double x)
        {
            // Csc(0) likewise returns positive infinity.
            return 1 / Math.Sin(x);
        }

        public static double Ln(double x)
        {
            return Math.Log(x);
        }

        /// <summary>
        /// Logarithm of a in base newBase, so Log(8, 2) is about 3.
        /// </summary>
        public static double Log(double a, double newBase)
        {
            return Math.Log(a, newBase);
        }

        public static double Minus(double x)
        {
            return -1 * x;
        }

        public static double Pow(double x, double a)
        {
            return Math.Pow(x, a);
        }

        /// <summary>
        /// Takes the degree first: Root(3, 8) is 8 to the power 1/3, about 2. A negative x with a
        /// fractional power gives NaN, so Root(2, -4) is NaN.
        /// </summary>
        public static double Root(double a, double x)
        {
            return Math.Pow(x, 1 / a);
        }

        public static double Sec(double x)
        {
            // cos(π/2) is not exactly 0 in doubles, so Sec at that point is very large rather than
            // infinite.
            return 1 / Math.Cos(x);
        }

        public static double Sin(double x)
        {
            return Math.Sin(x);
        }

        public static double Sqrt(double x)
        {
            return Math.Sqrt(x);
        }

        public static double Tan(double x)
        {
            return Math.Tan(x);
        }
    }
}
