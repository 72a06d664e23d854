/*
 * Represents a complex number as two doubles, which protobuf-net serializes under member tags 201
 * and 202. It provides the arithmetic, transcendental functions, conversions and text form that
 * the matrix types use element by element. Operators take their operands by value and return new
 * values, with overloads that accept a plain double on either side. Exp and Log are the base of
 * the rest: the trigonometric and hyperbolic functions are written through Exp, Pow as Exp of the
 * exponent times Log, and Sqrt of a complex value through Pow. Formatting writes a+bi or a-bi, and
 * ParseRoundTripString reads that form back with a culture-aware regular expression.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using ProtoBuf;
using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// A complex number.
    /// </summary>
    [ProtoContract(SkipConstructor = false)]
    [ProtoContractSubclassFieldID(9)]
    public struct ComplexVal : IConvertible,IControlPoint<ComplexVal>
    {
        /// <summary>
        /// The protobuf member tags identify each part in serialized data; with different numbers,
        /// previously written data would no longer fill these fields.
        /// </summary>
        [ProtoMember(201)]
        private Double _real;
        [ProtoMember(202)]
        private Double _imaginary;

        /// <summary>
        /// Complex constructor.
        /// </summary>
        /// <param name="real">Real part of number.</param>
        public ComplexVal(Double real)
        {
            // The double overloads of == and != build their comparison value with this
            // constructor, so 3.0 equals only (3, 0).
            _real = real;
            _imaginary = 0.0;
        }

        /// <summary>
        /// Complex constructor.
        /// </summary>
        /// <param name="real">Real part of number.</param>
        /// <param name="imaginary">Imaginary part of number.</param>
        public ComplexVal(Double real, Double imaginary)
        {
            _real = real;
            _imaginary = imaginary;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="rhs">Complex number to copy.</param>
        public ComplexVal(ComplexVal rhs)
        {
            _real = rhs._real;
            _imaginary = rhs._imaginary;
        }

        /// <summary>
        /// Returns the copy boxed as object.
        /// </summary>
        public object Clone()
        {
            return new ComplexVal(this);
        }

        /// <summary>
        /// Get the real part of this complex value.
        /// </summary>
        public Double Real
        {
            get { return _real; }
        }

        /// <summary>
        /// Get the imaginary part of this complex value.
        /// </summary>
        public Double Imaginary
        {
            get { return _imaginary; }
        }

        /// <summary>
        /// Returns the imaginary unit (the square root of -1) as a complex number.
        /// </summary>
        public static ComplexVal I
        {
            get { return new ComplexVal(0, 1); }
        }

        /// <summary>
        /// Returns a new zero on each access; default(ComplexVal) holds the same value.
        /// </summary>
        public static ComplexVal Zero => new ComplexVal(0, 0);

        public static bool operator ==(ComplexVal lhs, ComplexVal rhs)
        {
            // Compares both parts exactly: +0.0 equals -0.0, while a value with a NaN part is not
            // equal even to itself.
            if ((lhs._real == rhs._real) && (lhs._imaginary == rhs._imaginary))
                return true;
            return false;
        }

        public static bool operator ==(ComplexVal lhs, Double rhs)
        {
            return (lhs == new ComplexVal(rhs));
        }

        public static bool operator ==(Double lhs, ComplexVal rhs)
        {
            return (new ComplexVal(lhs) == rhs);
        }

        public static bool operator !=(ComplexVal lhs, ComplexVal rhs)
        {
            return (!(lhs == rhs));
        }

        public static bool operator !=(ComplexVal lhs, Double rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator !=(Double lhs, ComplexVal rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Override Equals.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if obj is equal.</returns>
        public override bool Equals(Object obj)
        {
            // Only a boxed ComplexVal can compare equal here. A boxed double of the same value
            // returns false, even though == with a double can return true.
            if (obj is ComplexVal)
            {
                ComplexVal rhs = (ComplexVal)obj;
                return this == rhs;
            }
            return false;
        }

        public bool Equals(ComplexVal rhs, double tolerance)
        {
            // Each part must differ by strictly less than tolerance. With 0.1, (1, 2) matches
            // (1.05, 2) but not (1.1, 2), and a tolerance of 0 never matches.
            if (System.Math.Abs(_real - rhs._real) < tolerance && System.Math.Abs(_imaginary - rhs._imaginary) < tolerance)
                return true;
            return false;
        }

        /// <summary>
        /// Override hash value.
        /// </summary>
        /// <returns>Integer hash value.</returns>
        public override int GetHashCode()
        {
            // XORs the two parts' hashes, so (a, b) and (b, a) always share a hash.
            return _real.GetHashCode() ^ _imaginary.GetHashCode();
        }

        public static ComplexVal operator +(ComplexVal lhs, ComplexVal rhs)
        {
            // Adjusts a copy of lhs; both operands are passed by value, so neither caller's value
            // changes.
            ComplexVal ret = new ComplexVal(lhs);
            ret._real += rhs._real;
            ret._imaginary += rhs._imaginary;
            return ret;
        }

        public static ComplexVal operator +(ComplexVal lhs, Double rhs)
        {
            return new ComplexVal(lhs._real + rhs, lhs._imaginary);
        }

        public static ComplexVal operator +(Double lhs, ComplexVal rhs)
        {
            return new ComplexVal(lhs + rhs._real, rhs._imaginary);
        }

        public static ComplexVal operator -(ComplexVal lhs, ComplexVal rhs)
        {
            ComplexVal ret = new ComplexVal(lhs);
            ret._real -= rhs._real;
            ret._imaginary -= rhs._imaginary;
            return ret;
        }

        public static ComplexVal operator -(ComplexVal lhs, Double rhs)
        {
            return new ComplexVal(lhs._real - rhs, lhs._imaginary);
        }

        public static ComplexVal operator -(Double lhs, ComplexVal rhs)
        {
            // Negates the imaginary part as well, so 5 - (2+3i) gives 3-3i.
            return new ComplexVal(lhs - rhs._real, -rhs._imaginary);
        }

        public static ComplexVal operator *(ComplexVal lhs, ComplexVal rhs)
        {
            // (a+bi)(c+di) = (ac - bd) + (ad + bc)i. For (1+2i)(3+4i) that is 3 - 8 = -5 and 4 + 6
            // = 10, giving -5+10i.
            return new ComplexVal(lhs)
            {
                _real = lhs._real * rhs._real - lhs._imaginary * rhs._imaginary,
                _imaginary = lhs._real * rhs._imaginary + rhs._real * lhs._imaginary
            };
        }

        public static ComplexVal operator *(ComplexVal lhs, Double rhs)
        {
            return new ComplexVal(lhs._real * rhs, lhs._imaginary * rhs);
        }

        public static ComplexVal operator *(Double lhs, ComplexVal rhs)
        {
            return new ComplexVal(lhs * rhs._real, lhs * rhs._imaginary);
        }

        public static ComplexVal operator /(ComplexVal lhs, ComplexVal rhs)
        {
            // Only an exact zero divisor throws; a tiny nonzero one can overflow to infinity
            // instead.
            if ((rhs._real == 0) && (rhs._imaginary == 0))
                throw new DivideByZeroException("Divide by zero.");
            // Multiplies by the conjugate over |rhs|^2. For (1+2i)/(3+4i) this gives (3 + 8)/25 =
            // 0.44 and (6 - 4)/25 = 0.08, so 0.44+0.08i.
            return new ComplexVal(lhs)
            {
                _real = (lhs._real * rhs._real + lhs._imaginary * rhs._imaginary) / (rhs._real *
                    rhs._real + rhs._imaginary * rhs._imaginary),
                _imaginary = (rhs._real * lhs._imaginary - lhs._real * rhs._imaginary) / (rhs._real * rhs._real + rhs._imaginary * rhs._imaginary)
            };
        }

        public static ComplexVal operator /(ComplexVal lhs, Double rhs)
        {
            // Multiplies by the reciprocal, so a zero rhs gives infinite or NaN parts rather than
            // the DivideByZeroException that the complex overload throws.
            return lhs * (1.0 / rhs);
        }

        public static ComplexVal operator /(Double lhs, ComplexVal rhs)
        {
            // Computes lhs * conj(rhs) / |rhs|^2, taking |rhs|^2 as Abs squared, so 2 / (1+i)
            // gives about 2(1-i)/2 = 1-i. A zero rhs yields NaN parts, not an exception.
            return lhs * ComplexVal.Conjugate(rhs) * (1.0 / (ComplexVal.Abs(rhs) * ComplexVal.Abs(rhs)));
        }

        /// <summary>
        /// Gets the absolute value of the complex number.
        /// </summary>
        /// <param name="lhs">Complex number get absolute value of.</param>
        /// <returns>Absolute value of input.</returns>
        public static Double Abs(ComplexVal lhs)
        {
            return System.Math.Sqrt(lhs._imaginary * lhs._imaginary + lhs._real * lhs._real);
        }

        /// <summary>
        /// Gets the inverse of the input.
        /// </summary>
        /// <param name="lhs">Input complex number.</param>
        /// <returns>Inverse of inpu</returns>
        public static ComplexVal Inverse(ComplexVal lhs)
        {
            // Returns conj(z)/|z|^2, so Inverse(2i) is -0.5i. A zero input divides 0 by 0 and
            // gives NaN parts.
            return new ComplexVal(lhs._real / (lhs._real * lhs._real + lhs._imaginary * lhs._imaginary),
              -lhs._imaginary / (lhs._real * lhs._real + lhs._imaginary * lhs._imaginary));
        }

        /// <summary>
        /// Gets the tangent.
        /// </summary>
        /// <param name="lhs">Input angle.</param>
        /// <returns>Output.</returns>
        public static ComplexVal Tan(ComplexVal lhs)
        {
            // Throws DivideByZeroException only when Cos(lhs) is exactly zero, since that is the
            // only case the complex division checks.
            return ComplexVal.Sin(lhs) / ComplexVal.Cos(lhs);
        }

        /// <param name="lhs">Angle</param>
        public static ComplexVal Cosh(ComplexVal lhs)
        {
            // Uses cosh z = (e^z + e^-z)/2, so Cosh(0) is 1.
            return (ComplexVal.Exp(lhs) + ComplexVal.Exp(-1.0 * lhs)) / 2.0;
        }

        public static ComplexVal Sinh(ComplexVal lhs)
        {
            return (ComplexVal.Exp(lhs) - ComplexVal.Exp(-1.0 * lhs)) / 2.0;
        }

        public static ComplexVal Tanh(ComplexVal lhs)
        {
            // Uses tanh z = (e^2z - 1)/(e^2z + 1), so Tanh(0) is 0.
            return (ComplexVal.Exp(2.0 * lhs) - 1.0) / (ComplexVal.Exp(2.0 * lhs) + 1.0);
        }

        public static ComplexVal Coth(ComplexVal lhs)
        {
            // At zero, e^0 - 1 is exactly zero, so Coth(0) throws DivideByZeroException.
            return (ComplexVal.Exp(2.0 * lhs) + 1.0) / (ComplexVal.Exp(2.0 * lhs) - 1.0);
        }

        public static ComplexVal Sech(ComplexVal lhs)
        {
            return ComplexVal.Inverse(ComplexVal.Cosh(lhs));
        }

        public static ComplexVal Csch(ComplexVal lhs)
        {
            // Goes through Inverse, which does not throw, so Csch(0) yields NaN parts rather than
            // an exception.
            return ComplexVal.Inverse(ComplexVal.Sinh(lhs));
        }

        public static ComplexVal Cot(ComplexVal lhs)
        {
            // Sin(0) comes out exactly zero, so Cot(0) throws DivideByZeroException.
            return ComplexVal.Cos(lhs) / ComplexVal.Sin(lhs);
        }

        public static ComplexVal Sqrt(Double lhs)
        {
            // Negative input gives a pure imaginary root, so Sqrt(-4.0) is exactly 2i; zero and
            // positive values stay real.
            if (lhs >= 0)
            {
                return new ComplexVal(System.Math.Sqrt(lhs));
            }
            else
            {
                return new ComplexVal(0, System.Math.Sqrt(-lhs));
            }
        }

        public static ComplexVal Sqrt(ComplexVal lhs)
        {
            // Goes through Pow on the principal branch. Passing -4 as a complex value gives about
            // 2i with a tiny real part from rounding, and Sqrt of zero comes out as zero because
            // Exp of negative infinity is 0.
            return ComplexVal.Pow(lhs, 0.5);
        }

        public static ComplexVal Exp(ComplexVal lhs)
        {
            // Uses e^(a+bi) = e^a(cos b + i sin b), so Exp(i*pi) is -1 plus a tiny imaginary part
            // from rounding.
            return new ComplexVal(System.Math.Exp(lhs._real) * System.Math.Cos(lhs._imaginary), System.Math.Exp(lhs._real) * System.Math.Sin(lhs._imaginary));
        }

        public static ComplexVal Log(ComplexVal lhs)
        {
            // Returns the principal logarithm ln|z| + i Arg(z). Log(-1) is pi*i, and Log(0) has a
            // real part of negative infinity.
            return new ComplexVal(System.Math.Log(ComplexVal.Abs(lhs)), ComplexVal.Arg(lhs));
        }

        // Using Euler's identity...
        public static ComplexVal Cos(ComplexVal lhs)
        {
            // Uses cos z = (e^iz + e^-iz)/2; for a real z the imaginary parts cancel up to
            // rounding.
            return 0.5 * (ComplexVal.Exp(ComplexVal.I * lhs) + ComplexVal.Exp(-1.0 * ComplexVal.I * lhs));
        }

        public static ComplexVal Sin(ComplexVal lhs)
        {
            // Uses sin z = (e^iz - e^-iz)/(2i); the divisor 2i is never zero, so this division
            // never throws.
            return (ComplexVal.Exp(ComplexVal.I * lhs) - ComplexVal.Exp(-1.0 * ComplexVal.I * lhs)) / (2.0 * ComplexVal.I);
        }

        public static ComplexVal Pow(ComplexVal lhs, ComplexVal rhs)
        {
            // Computes z^w = e^(w log z) on the principal branch, so Pow(i, 2) gives about -1.
            return ComplexVal.Exp(rhs * ComplexVal.Log(lhs));
        }

        public static ComplexVal Pow(Double lhs, ComplexVal rhs)
        {
            // Takes the real logarithm of lhs, which is NaN for a negative base, so the result
            // then has NaN parts.
            return ComplexVal.Exp(rhs * System.Math.Log(lhs));
        }

        public static ComplexVal Pow(ComplexVal lhs, Double rhs)
        {
            // Returns the principal root, so Pow(-8, 1.0/3) gives about 1+1.732i, not -2.
            return ComplexVal.Exp(rhs * ComplexVal.Log(lhs));
        }

        /// <summary>
        /// Gets the conjugate of a complex number.
        /// </summary>
        /// <param name="lhs">Complex number to get conjugate of.</param>
        /// <returns>Input conjugated.</returns>
        public static ComplexVal Conjugate(ComplexVal lhs)
        {
            // Flips the sign of the imaginary part. Conjugate(3+4i) is 3-4i, and z * Conjugate(z)
            // gives |z|^2 = 25 with a zero imaginary part.
            return new ComplexVal(lhs._real, -lhs._imaginary);
        }

        /// <summary>
        /// Gets the conjugate, scaled by scale, of a complex number.
        /// </summary>
        /// <param name="lhs">Complex number to get conjugate of.</param>
        /// <param name="scale">Value to scale conjugate by.</param>
        /// <returns>Input conjugated, scaled.</returns>
        public static ComplexVal Conjugate(ComplexVal lhs, Double scale)
        {
            // Divides both parts by scale and negates the imaginary one, so Conjugate(4+2i, 2) is
            // 2-1i. The /= acts on the by-value parameter, so the caller's value is unchanged.
            return new ComplexVal(lhs._real /= scale, -1.0 * lhs._imaginary / scale);
        }

        public static Double Modulus(ComplexVal lhs)
        {
            // Uses the same formula as Abs.
            return System.Math.Sqrt(lhs._imaginary * lhs._imaginary + lhs._real * lhs._real);
        }

        public static Double Arg(ComplexVal lhs)
        {
            // Atan2 takes the imaginary part first and returns an angle from -pi to pi, so Arg(-1)
            // is pi and Arg(-i) is -pi/2.
            return System.Math.Atan2(lhs._imaginary, lhs._real);
        }

        public static ComplexVal Polar(Double theta)
        {
            // Gives a point on the unit circle, the same as Polar(1, theta).
            return new ComplexVal(System.Math.Cos(theta), System.Math.Sin(theta));
        }

        public static ComplexVal Polar(Double r, Double theta)
        {
            // Polar(2, pi/2) gives about 2i, with a real part near zero from rounding.
            Double real = r * System.Math.Cos(theta);
            Double imag = r * System.Math.Sin(theta);
            return new ComplexVal(real, imag);
        }

        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            // Returns true when either part is nonzero, so NaN counts as true and only an exact
            // zero gives false.
            return (_real != 0 || _imaginary != 0);
        }

        public byte ToByte(IFormatProvider provider)
        {
            // This and every other numeric conversion throw NotSupportedException; ToBoolean,
            // ToType and the ToString overloads are the conversions that succeed.
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(Byte).ToString()));
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(Char).ToString()));
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(DateTime).ToString()));
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(decimal).ToString()));
        }

        public double ToDouble(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(Double).ToString()));
        }

        public Int16 ToInt16(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(Int16).ToString()));
        }

        public Int32 ToInt32(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(Int32).ToString()));
        }

        public Int64 ToInt64(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(Int64).ToString()));
        }

        public SByte ToSByte(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.",
              typeof(SByte).ToString()));
        }

        public Single ToSingle(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(Single).ToString()));
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation using the current culture.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            return ToString("G", Globalization.CurrentCulture);
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation using the specified culture-specific format information.
        /// </summary>
        /// <param name="provider">Format information.</param>
        /// <returns>String representation.</returns>
        public string ToString(IFormatProvider provider)
        {
            return ToString(this, "G", provider);
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {

            // Accepts only a ComplexVal or String target; any other type, double included, throws.
            if (conversionType.Equals(typeof(ComplexVal)))
            {
                return this;
            }
            else if (conversionType.Equals(typeof(String)))
            {
                return this.ToString(provider);
            }
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported",
              conversionType.ToString()));
        }

        public UInt16 ToUInt16(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(UInt16).ToString()));
        }

        public UInt32 ToUInt32(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(UInt32).ToString()));
        }

        public UInt64 ToUInt64(IFormatProvider provider)
        {
            throw new NotSupportedException(String.Format("Conversion to type {0} not supported.",
              typeof(UInt64).ToString()));
        }

        /// <summary>
        /// Multiply this by scale and return the result in the return variable.
        /// </summary>
        /// <param name="scale">Scale factor.</param>
        public ComplexVal ScalarMultiply(double scale)
        {
            // Returns a scaled copy and leaves this value unchanged.
            return this * scale;
        }

        public ComplexVal Add(ComplexVal other)
        {
            return this + other;
        }

        public IList<double> GetRangeValues()
        {
            // Returns the list [real, imaginary], the same pair CMatrixBase writes for each
            // element, so a matrix's range is its elements' ranges laid end to end.
            return new List<double>(new double[] { Real, Imaginary });
        }

        public ComplexVal SetRangeValues(IList<double> range)
        {
            if (range.Count != 2)
                throw new ArgumentOutOfRangeException("Range must have exactly 2 values");
            // Builds a new value from the two entries; this instance's own value plays no part.
            return new ComplexVal(range[0], range[1]);
        }

        public string ToString(string formatString, IFormatProvider provider)
        {
            return ComplexVal.ToString(this, "G", provider);
        }

        public static String ToString(ComplexVal val, string format, IFormatProvider formatProvider)
        {
            // A null provider falls back to Globalization.CurrentCulture. A provider without
            // NumberFormatInfo falls back to invariant signs for the sign checks below, but the
            // parts are still formatted with formatProvider.
            if (formatProvider == null)
                formatProvider = Globalization.CurrentCulture;

            string StrRe = string.Empty;
            string StrIm = string.Empty;
            string ReturnVal;
            System.Globalization.NumberFormatInfo nf =
                formatProvider.GetFormat(typeof(System.Globalization.NumberFormatInfo)) as
                System.Globalization.NumberFormatInfo;

            if (nf == null)
                nf = CultureInfo.InvariantCulture.NumberFormat;

            StrRe = val._real.ToString(format, formatProvider);
            StrIm = val._imaginary.ToString(format, formatProvider);

            if (StrRe.Equals(String.Empty))
            {
                if (StrIm.Equals(String.Empty))
                {
                    ReturnVal = String.Empty;
                }
                else
                {
                    ReturnVal = String.Format("{0}i", StrIm);
                }
            }
            else
            {
                if (StrIm.Equals(String.Empty))
                {
                    ReturnVal = StrRe;
                }
                else
                {
                    // A sign from nf is added only when the formatted imaginary part lacks one.
                    // With invariant culture, (3, 4) gives 3+4i after inserting the plus sign,
                    // while (3, -4) already formats as -4 and yields 3-4i. A zero imaginary part
                    // still prints, as 3+0i.
                    if (val._imaginary >= 0)
                    {
                        // Trimming lets a padded part still be recognized as signed.
                        if (StrIm.Trim().StartsWith(nf.PositiveSign))
                        {
                            ReturnVal = String.Format("{0}{1}i", StrRe, StrIm);
                        }
                        else
                        {
                            ReturnVal = String.Format("{0}{1}{2}i", StrRe, nf.PositiveSign, StrIm);
                        }
                    }
                    else
                    {
                        if (StrIm.Trim().StartsWith(nf.NegativeSign))
                        {
                            ReturnVal = String.Format("{0}{1}i", StrRe, StrIm);
                        }
                        else
                        {
                            ReturnVal = String.Format("{0}{1}{2}i", StrRe, nf.NegativeSign, StrIm);
                        }
                    }
                }
            }
            return (ReturnVal);
        }

        public static ComplexVal ParseRoundTripString(string toParse, IFormatProvider formatProvider)
        {
            if (formatProvider == null)
                formatProvider = Globalization.CurrentCulture;
            // Runs before the try, so null or empty input surfaces as ArgumentNullException rather
            // than the ArgumentException from the catch.
            if (string.IsNullOrEmpty(toParse))
                throw new ArgumentNullException("toParse cannot be null or empty.");
            System.Globalization.NumberFormatInfo nf =
                formatProvider.GetFormat(typeof(System.Globalization.NumberFormatInfo)) as
                System.Globalization.NumberFormatInfo;
            if (nf == null)
                nf = CultureInfo.InvariantCulture.NumberFormat;
            // Rebuilds the pattern on each call from the culture's signs and decimal separator. It
            // accepts a real part with an optional r suffix, an imaginary part ending in i, or a
            // real part followed by a signed imaginary part. Exponents take E or e, an optional
            // sign and up to three digits, with a three-digit exponent starting 0, 1 or 2. The
            // pattern is anchored at both ends, so input with spaces, such as 3 + 4i, fails.
            var regex = new Regex(
                $@"^((?<r>([{nf.NegativeSign + nf.PositiveSign}]?(\d+{Regex.Escape(nf.NumberDecimalSeparator)}?\d*|\d*{Regex.Escape(nf.NumberDecimalSeparator)}?\d+)([Ee][{nf.NegativeSign + nf.PositiveSign}]?[0-2]?\d{{1,2}})?[r]?))|(?<i>([{nf.NegativeSign + nf.PositiveSign}]?((\d+{Regex.Escape(nf.NumberDecimalSeparator)}?\d*|\d*{Regex.Escape(nf.NumberDecimalSeparator)}?\d+)([Ee][{nf.NegativeSign + nf.PositiveSign}]?[0-2]?\d{{1,2}})?)?[i]))|(?<r>([{nf.NegativeSign + nf.PositiveSign}]?(\d+{Regex.Escape(nf.NumberDecimalSeparator)}?\d*|\d*{Regex.Escape(nf.NumberDecimalSeparator)}?\d+)([Ee][{nf.NegativeSign + nf.PositiveSign}]?[0-2]?\d{{1,2}})?[r]?))(?<i>([{nf.NegativeSign + nf.PositiveSign}]((\d+{Regex.Escape(nf.NumberDecimalSeparator)}?\d*|\d*{Regex.Escape(nf.NumberDecimalSeparator)}?\d+)([Ee][{nf.NegativeSign + nf.PositiveSign}]?[0-2]?\d{{1,2}})?)?[i])))$");
            try
            {
                var m = regex.Match(toParse);
                // The a, bi and a+bi forms all yield a value here. Group 16 holds the real part and
                // group 17 the imaginary part with its trailing i; a missing part counts as zero.
                if (m.Groups.Count == 18)
                {
                    // A failed match throws here so the catch can report it together with the
                    // input text.
                    if (!m.Success)
                        throw new FormatException();
                    // The r and i suffixes are trimmed before parsing, so 1.5e3r reads as 1500.
                    string re = m.Groups[16].Value.TrimEnd('r');
                    string im = m.Groups[17].Value.TrimEnd('i');
                    // A bare i, +i or -i has no digits, so a coefficient of 1 is appended. 2-i
                    // becomes re 2 and im -1, giving 2-1i.
                    if (m.Groups[17].Success && (im.Length == 0 || im == nf.PositiveSign || im == nf.NegativeSign))
                        im += "1";
                    return new ComplexVal(re.Length == 0 ? 0.0 : double.Parse(re, formatProvider),
                        im.Length == 0 ? 0.0 : double.Parse(im, formatProvider));
                }
            }
            catch
            {
                // Any exception from the try is replaced by this ArgumentException naming the
                // input.
                throw new ArgumentException(
                    String.Format(Globalization.CurrentCulture,
                    "Input {0} does not conform to the required complex number standard. Input standard is a+bi.",
                    toParse));
            }
            return new ComplexVal();
        }
    }

}
