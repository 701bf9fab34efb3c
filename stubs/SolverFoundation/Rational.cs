// Stand-in for Microsoft.SolverFoundation.Common.Rational (not served).
// Only the members 017_JalleRenFuncDraw/PowExtension calls; the arithmetic is done by the Fractions package.
using System.Numerics;
using Fractions;

namespace Microsoft.SolverFoundation.Common
{
    /// <summary>
    /// An exact rational number, kept in lowest terms. The default value (0/0) is indeterminate,
    /// so its ToDouble() is NaN.
    /// </summary>
    public struct Rational
    {
        private readonly Fraction _value;

        private Rational(Fraction value)
        {
            _value = value.Reduce();
        }

        public static Rational Zero => new Rational(Fraction.Zero);

        public BigInteger Numerator => _value.Numerator;

        public BigInteger Denominator => _value.Denominator;

        public double ToDouble() => _value.ToDouble();

        public static implicit operator Rational(int value) => new Rational(new Fraction(value));

        /// <summary>Exact: the binary value of the double, not a rounded fraction.</summary>
        public static implicit operator Rational(double value) => new Rational(Fraction.FromDouble(value));

        public static Rational operator +(Rational a, Rational b) => new Rational(a._value + b._value);

        public static Rational operator *(Rational a, Rational b) => new Rational(a._value * b._value);

        public static Rational operator /(Rational a, Rational b) => new Rational(a._value / b._value);
    }
}
