// Stand-in for Deveel.Math's BigDecimal over System.Numerics.BigInteger (unscaled value and scale).
using System;
using System.Globalization;
using System.Numerics;

namespace Deveel.Math
{
    public enum RoundingMode { Down, HalfUp }

    /// <summary>Exact decimal: the value is unscaled / 10^scale.</summary>
    public class BigDecimal
    {
        private readonly BigInteger unscaled;
        private readonly int scale;

        private BigDecimal(BigInteger unscaled, int scale)
        {
            this.unscaled = unscaled;
            this.scale = scale;
        }

        public static BigDecimal Zero { get; } = new BigDecimal(BigInteger.Zero, 0);

        public static implicit operator BigDecimal(int value) { return new BigDecimal(value, 0); }

        public static implicit operator BigDecimal(long value) { return new BigDecimal(value, 0); }

        /// <summary>Reads an optional sign, digits and an optional fraction ("-12.3400"); throws FormatException otherwise.</summary>
        public static BigDecimal Parse(string s)
        {
            if (s == null) throw new ArgumentNullException(nameof(s));
            s = s.Trim();
            int dot = s.IndexOf('.');
            string digits = dot < 0 ? s : s.Remove(dot, 1);
            int body = digits.Length > 0 && (digits[0] == '-' || digits[0] == '+') ? 1 : 0;
            // Exponent forms such as "1E3" and a bare point such as ".5" or "5." are refused here,
            // though Java's BigDecimal string form, which Deveel.Math follows, accepts them.
            if (digits.Length == body || (dot >= 0 && (dot == body || dot == s.Length - 1))) throw new FormatException("Invalid number: " + s);
            for (int i = body; i < digits.Length; i++)
                if (digits[i] < '0' || digits[i] > '9') throw new FormatException("Invalid number: " + s);
            return new BigDecimal(BigInteger.Parse(digits, CultureInfo.InvariantCulture), dot < 0 ? 0 : s.Length - dot - 1);
        }

        private static BigInteger Pow10(int n) { return BigInteger.Pow(10, n); }

        private BigInteger ScaledTo(int s) { return unscaled * Pow10(s - scale); }

        public BigDecimal Add(BigDecimal d)
        {
            int s = System.Math.Max(scale, d.scale);
            return new BigDecimal(ScaledTo(s) + d.ScaledTo(s), s);
        }

        public BigDecimal Subtract(BigDecimal d)
        {
            int s = System.Math.Max(scale, d.scale);
            return new BigDecimal(ScaledTo(s) - d.ScaledTo(s), s);
        }

        public BigDecimal Multiply(BigDecimal d)
        {
            return new BigDecimal(unscaled * d.unscaled, scale + d.scale);
        }

        /// <summary>
        /// Exact quotient at scale this.scale - d.scale plus the fewest digits it needs (at least 0) when it
        /// terminates; otherwise cut (Down) at max(this.scale - d.scale, 0) + 32 decimals. Zero divisor throws.
        /// </summary>
        public BigDecimal Divide(BigDecimal d)
        {
            if (d.unscaled.IsZero) throw new DivideByZeroException();
            BigInteger den = BigInteger.Abs(d.unscaled) / BigInteger.GreatestCommonDivisor(unscaled, d.unscaled);
            int twos = 0, fives = 0;
            while (den.IsEven) { den /= 2; twos++; }
            while ((den % 5).IsZero) { den /= 5; fives++; }
            // A quotient that does not terminate is cut at 32 extra decimals here; Deveel.Math,
            // following Java's BigDecimal, throws ArithmeticException for it instead.
            int s = den.IsOne ? System.Math.Max(scale - d.scale + System.Math.Max(twos, fives), 0) : System.Math.Max(scale - d.scale, 0) + 32;
            // unscaled * 10^-scale / (d.unscaled * 10^-d.scale) = unscaled * 10^(s - scale + d.scale) / d.unscaled * 10^-s
            BigInteger num = unscaled * Pow10(s - scale + d.scale);
            return new BigDecimal(BigInteger.Divide(num, d.unscaled), s);
        }

        public BigDecimal SetScale(int newScale, RoundingMode mode)
        {
            if (newScale >= scale) return new BigDecimal(ScaledTo(newScale), newScale);
            BigInteger p = Pow10(scale - newScale);
            BigInteger q = BigInteger.DivRem(unscaled, p, out BigInteger r);
            if (mode == RoundingMode.HalfUp && BigInteger.Abs(r) * 2 >= p) q += unscaled.Sign;
            return new BigDecimal(q, newScale);
        }

        public int CompareTo(BigDecimal d)
        {
            int s = System.Math.Max(scale, d.scale);
            return ScaledTo(s).CompareTo(d.ScaledTo(s));
        }

        public BigDecimal Max(BigDecimal d) { return CompareTo(d) >= 0 ? this : d; }

        public BigDecimal Min(BigDecimal d) { return CompareTo(d) <= 0 ? this : d; }

        /// <summary>Digits without exponent, with exactly scale decimals ("-0.50").</summary>
        public string ToPlainString()
        {
            string digits = BigInteger.Abs(unscaled).ToString();
            if (scale > 0)
            {
                digits = digits.PadLeft(scale + 1, '0');
                digits = digits.Insert(digits.Length - scale, ".");
            }
            return unscaled.Sign < 0 ? "-" + digits : digits;
        }

        public override string ToString() { return ToPlainString(); }
    }
}
