/*
 * Raises x to the power a, giving a real result for negative bases with fractional exponents. It
 * approximates the exponent as a fraction and uses the parity of the numerator and denominator to
 * decide the sign or NaN. The last fraction found is kept in _rational and reused when the next
 * exponent is within tolerance of it.
 */
using System;
using System.Numerics;
using Microsoft.SolverFoundation.Common;

namespace JalleRen.FuncDraw
{
    public class PowExtension
    {
        private Rational _rational;

        public double Pow(double x, double a)
        {
            // Abs is needed because a % 1 is negative for negative a; for example, -2.00005 leaves
            // -0.00005 and goes straight to Math.Pow.
            if (x >= 0 || Math.Abs(a % 1) <= 0.0001)
            {
                return Math.Pow(x, a);
            }

            //负数的分数次幂没有意义
            var rational = ConvertRotional(a);

            var iRNumerator = rational.Numerator;
            var iRDenominator = rational.Denominator;

            // For example, (-8)^(1/2) has an odd numerator and an even denominator and returns
            // NaN.
            if (iRNumerator % 2 != 0 && iRDenominator % 2 == 0)
            {
                return double.NaN;
            }

            // For example, (-8)^(1/3) takes the magnitude 2 and negates it to -2; an even
            // numerator, as in 2/3, keeps the magnitude 4 positive.
            if (iRNumerator % 2 != 0 && iRDenominator % 2 == 1)
            {
                return -1 * Complex.Pow(x, a).Magnitude;
            }
            return Complex.Pow(x, a).Magnitude;
        }

        private Rational ConvertRotional(double n, double tolerance = 0.00001)
        {
            //计算前先检查有没有合适的换算结果
            if (Math.Abs(_rational.ToDouble() - n) < tolerance)
            {
                return _rational;
            }

            var iFlag = 1;
            if (n < 0)
            {
                iFlag = -1;
                n *= -1;
            }

            // The integer part r and the sign are split off, so the loop below only searches the
            // fractional part.
            var r = Math.Floor(n);
            n = n % 1;
            if (n < tolerance)
            {
                return (Rational.Zero + r) * iFlag;
            }

            var d = 1 / tolerance;
            var rt = new Rational();
            // Each denominator i is tried with numerator round(i × n). d starts at 1/tolerance, so
            // the first candidate is always kept. For n = 0.5, i = 1 keeps 0/1, then i = 2 hits
            // 1/2 exactly and returns r + 1/2.
            for (var i = 1; i < 10000000; i++)
            {
                var iTmp = Convert.ToDouble(i);
                var iNTmp = iTmp * n;
                var valueTemp = Math.Round(iNTmp);
                var dDTmp = Math.Abs(valueTemp - iNTmp);
                if (dDTmp < d)
                {
                    rt = valueTemp;
                    rt /= iTmp;
                    rt += r;
                    rt *= iFlag;
                    d = dDTmp;
                    if (dDTmp < tolerance)
                    {
                        _rational = rt;
                        return rt;
                    }
                }
            }
            //没有合适的换算结果
            _rational = rt;
            return rt;
        }
 
    }
}
