using System;
using System.Globalization;
using FenleLio.Framework;
using ProtoBuf;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A class representing a complex number.
    /// </summary>
    [ProtoContract]
    [ProtoContractSubclassFieldID(8)]
    public sealed class Complex : LightWeightPersistableBase, IFormattable, IConvertible, IControlPoint<Complex>, IAssignOperators<Complex>, ISimpleRoundTrip
    {
        /// <summary>
        /// The constituent complex value.
        /// </summary>
        [ProtoMember(201)]private ComplexVal _val;
        /// <summary>
        /// Default constructor that does nothing, giving a value of 0.0.
        /// </summary>
        public Complex()
        {

        }
        /// <summary>
        /// Creats a complex with a real specified.
        /// </summary>
        /// <param name="real">A <see cref="System.Double"/> value.</param>
        public Complex(double real)
        {
            // The imaginary part is left to ComplexVal's single-argument constructor.
            _val = new ComplexVal(real);
        }
        /// <summary>
        /// Creates a complex with both the real and imaginary parts specified.
        /// </summary>
        /// <param name="real">A <see cref="System.Double"/> value.</param>
        /// <param name="imaginary">A <see cref="System.Double"/> value for the imaginary part.</param>
        public Complex(double real, double imaginary)
        {
            _val = new ComplexVal(real, imaginary);
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="rhs">A <see cref="Complex"/> value.</param>
        public Complex(Complex rhs)
        {
            // The cast to object is needed because the overloaded == on Complex throws on null
            // instead of comparing.
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // ComplexVal is assigned by value, so the copy does not share state with rhs.
            _val = rhs._val;
        }
        /// <summary>
        /// Creates a complex from a <see cref="ComplexVal"/>.
        /// </summary>
        /// <param name="rhs">A <see cref="ComplexVal"/> value.</param>
        public Complex(ComplexVal rhs)
        {
            _val = rhs;
        }
        /// <summary>
        /// Creates a dnamically allocated copy fro this object. 
        /// </summary>
        /// <returns>A copy of the object. </returns>
        public override object Clone()
        {
            // Clone goes through the copy constructor, so the clone holds its own ComplexVal.
            return new Complex(this);
        }
        /// <summary>
        /// Conversion operator from PersistableComplex to the underlying ComplexVal.
        /// This allows easy assignment of PersitableComplexs to ComplexVars.
        /// 
        /// Recall that this method COPIES the the constituent variable so you need to
        /// be careful that you are not expecting changes to any variable resulting
        /// from the conversion to trickle back into the assignor.  Always make
        /// certain that the parameter is translated explicitly...
        /// </summary>
        /// <param name="m">A reference to an <see cref="Complex"/> value.</param>
        /// <returns>A copy of the internal variable.</returns>
        public static implicit operator ComplexVal(Complex m)
        {
            // The returned value is a copy; later changes to it do not reach this object, and a
            // null argument throws on the field access.
            return m._val;
        }
        /// <summary>
        /// The real part of the complex.
        /// </summary>
        public double Real
        {
            get
            {
                return _val.Real;
            }
            set
            {
                // A new ComplexVal is built rather than one field being set, keeping the imaginary
                // part unchanged.
                _val = new ComplexVal(value, _val.Imaginary);
                // Every mutator raises this notice after the value is stored, so listeners always
                // see the new value.
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// The imaginary part of this complex value.
        /// </summary>
        public double Imaginary
        {
            get
            {
                return _val.Imaginary;
            }
            set
            {
                // The real part is carried over from the current value.
                _val = new ComplexVal(_val.Real, value);
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// Returns a <see cref="Complex"/> value for the Real unit
        /// in imaginary numbers, a.k.a. i, a.k.a. j.
        /// </summary>
        public static Complex I
        {
            get
            {
                // A new instance is returned on each call, so callers can change it without
                // affecting other users.
                return new Complex(ComplexVal.I);
            }
        }
        /// <summary>
        /// Zero.
        /// </summary>
        public static Complex Zero
        {
            get
            {
                // A new instance on each call, for the same reason as I.
                return new Complex(ComplexVal.Zero);
            }
        }
        /// <summary>
        /// Parses a string to a complex value.
        /// </summary>
        /// <param name="arg">String to parse.</param>
        /// <param name="formatProvider">The culture info to parse with.</param>
        /// <returns>Parsed value.</returns>
        public static Complex Parse(string arg, System.IFormatProvider formatProvider)
        {
            // Parsing uses the round-trip format, not the display format produced by ToString.
            return new Complex(ComplexVal.ParseRoundTripString(arg, formatProvider));
        }
        /// <summary>
        /// You should probably never use this function.
        /// 
        /// This is an expedient method that directly sets the canonical
        /// value of this object.  Do NOT ue this unless you verify that the
        /// polar coordinates are properly synchronized BEFORE you call this
        /// method.
        /// </summary>
        /// <param name="real">Real part.</param>
        /// <param name="imaginary">Imaginary part.</param>
        public void SetCanonical(double real, double imaginary)
        {
            // Equivalent to assigning both parts at once, with a single change notice instead of
            // two.
            _val = new ComplexVal(real, imaginary);
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// You should probably never use this function.
        /// 
        /// This is an expedient method that directly sets the canonical
        /// value of this object.  Do NOT ue this unless you verify that the
        /// polar coordinates are properly synchronized BEFORE you call this
        /// method.
        /// </summary>
        /// <param name="value">Complex value to set.</param>
        public void SetCanonical(Complex value)
        {
            // A null argument throws on the field access; no explicit check is made here.
            _val = value._val;
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// You should probably never use this function.
        /// 
        /// This is an expedient method that directly sets the polar
        /// value of this object.  Do NOT ue this unless you
        /// verify that the canonical coordinates are properly
        /// synchronized BEFORE you call this method.
        /// </summary>
        /// <param name="r">Radius.</param>
        /// <param name="theta">Angle.</param>
        public void SetPolarCanonical(double r, double theta)
        {
            // The stored form is what ComplexVal.Polar returns for r and theta.
            _val = ComplexVal.Polar(r, theta);
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// An accessor for the raw, unaltered complex value.
        /// 
        /// Careful with how you use this property.  This
        /// struct is meant only for access to intrinsic operators.
        /// </summary>
        public ComplexVal Value
        {
            get
            {
                // A copy of the struct is returned, so edits to the result do not change this
                // object.
                return _val;
            }
            set
            {
                // Assigning the whole struct is the only way through this property to change the
                // value and notify.
                _val = value;
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// Returns a string representation of this intem.
        /// </summary>
        /// <returns>String format of object.</returns>
        public override string ToString()
        {
            return _val.ToString();
        }
        /// <summary>
        /// Returns a string reresentation of this item using the supplied
        /// format and the current culture.
        /// </summary>
        /// <param name="format">A complex formatting string.</param>
        /// <returns>Formatted string.</returns>
        public string ToString(string format)
        {
            // The current culture is used, so the output may differ between machines and is not
            // meant for round-tripping.
            return _val.ToString(format,
                                 Globalization.CurrentCulture);
        }
        /// <summary>
        /// Returns a string reresentation of this item using the supplied format and
        /// culture specification.
        /// </summary>
        /// <param name="format">Format string.</param>
        /// <param name="formatProvider">Culture info.</param>
        /// <returns>Formatted string.</returns>
        public string ToString(string format, System.IFormatProvider formatProvider)
        {
            return _val.ToString(format, formatProvider);
        }
        /// <summary>
        /// Compares two PersistableComplex objects.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>True if both are equal to machine precision.</returns>
        public static bool operator ==(Complex lhs, Complex rhs)
        {
            // Null operands throw instead of giving false, so comparing with null through ==
            // always throws.
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // Equality is decided by ComplexVal's == operator.
            return lhs._val == rhs._val;
        }
        /// <summary>
        /// Compares a <see cref="Complex"/> to a <see cref="System.Double"/>.
        /// </summary>
        /// <param name="lhs">A complex number.</param>
        /// <param name="rhs">A real number.</param>
        /// <returns>True, if equal.</returns>
        public static bool operator ==(Complex lhs, double rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // The real number is compared as a complex value with the imaginary part from
            // ComplexVal's single-argument constructor.
            return lhs._val == new ComplexVal(rhs);
        }
        /// <summary>
        /// Compares a <see cref="System.Double"/> to a <see cref="Complex"/>.
        /// </summary>
        /// <param name="lhs">A real number</param>
        /// <param name="rhs">A complex number</param>
        /// <returns>True, if equal.</returns>
        public static bool operator ==(double lhs, Complex rhs)
        {
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // Mirror of the Complex == double overload, with the operands swapped.
            return new ComplexVal(lhs) == rhs._val;
        }
        /// <summary>
        /// Use the method to compare two values for inequality.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand sde.</param>
        /// <returns>True if they are different within machine precision.</returns>
        public static bool operator !=(Complex lhs, Complex rhs)
        {
            // As with ==, null on either side throws rather than returning true.
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            return lhs._val != rhs._val;
        }
        /// <summary>
        /// Use the method to compare two values for inequality.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand sde.</param>
        /// <returns>True if they are different within machine precision.</returns>
        public static bool operator !=(Complex lhs, double rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // Relies on ComplexVal having a != that takes a double.
            return lhs._val != rhs;
        }
        /// <summary>
        /// Use the method to compare two values for inequality.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand sde.</param>
        /// <returns>True if they are different within machine precision.</returns>
        public static bool operator !=(double lhs, Complex rhs)
        {
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // Relies on ComplexVal having a != that takes a double on the left.
            return lhs != rhs._val;
        }
        /// <summary>
        /// Tests the object for equality with another object.
        /// </summary>
        /// <param name="obj">The object to test.</param>
        /// <returns>True, if equal.</returns>
        public override bool Equals(object obj)
        {
            // Unlike the usual Equals contract, a null argument throws instead of returning false.
            if (null == obj)
            {
                throw new ArgumentNullException("obj cannot be null.");
            }

            // Non-Complex objects return false; the same ComplexVal comparison as == is used.
            return (obj is Complex) && (_val == ((Complex)obj)._val);
        }
        /// <summary>
        /// Tests the object for equality with another object given a tolerance.
        /// A <see cref="Complex"/> is considered to be equal to another if both
        /// values are equal within the margin of the specifiec tolerance.
        /// </summary>
        /// <param name="rhs">Complex to compare.</param>
        /// <param name="tolerance">The tolerance to apply.</param>
        /// <returns>True, if equal.</returns>
        public bool Equals(Complex rhs, double tolerance)
        {
            // The cast to object avoids the overloaded == on Complex, which throws on null.
            if (null == (object)rhs)
            {
                throw new System.ArgumentNullException("argument cannot be null.");
            }

            // A zero tolerance is accepted; only negative values are rejected.
            if (tolerance < 0)
            {
                throw new System.ArgumentException("tolerance cannot be negative.");
            }
            
            return _val.Equals(rhs._val, tolerance);
        }
        /// <summary>
        /// Returns a reasonable hash code for this object.
        /// </summary>
        /// <returns>Hash Code.</returns>
        public override int GetHashCode()
        {
            // Two objects equal under == share a hash code only if ComplexVal's hash agrees with
            // its own ==.
            return _val.GetHashCode();
        }
        /// <summary>
        /// Addition operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs + rhs.</returns>
        public static Complex operator +(Complex lhs, Complex rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // Every operator returns a new Complex and leaves both operands unchanged.
            return new Complex(lhs._val + rhs._val);
        }
        /// <summary>
        /// Addition operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs + rhs.</returns>
        public static Complex operator +(Complex lhs, double rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // The double is added through ComplexVal's mixed-type operator.
            return new Complex(lhs._val + rhs);
        }
        /// <summary>
        /// Addition operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs + rhs.</returns>
        public static Complex operator +(double lhs, Complex rhs)
        {
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // The order of operands is kept so the ComplexVal overload for double on the left is
            // used.
            return new Complex(lhs + rhs._val);
        }
        /// <summary>
        /// Subtraction operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs - rhs.</returns>
        public static Complex operator -(Complex lhs, Complex rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // Operands are left unchanged; the result is a new instance.
            return new Complex(lhs._val - rhs._val);
        }
        /// <summary>
        /// Subtraction operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs - rhs.</returns>
        public static Complex operator -(Complex lhs, double rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // Subtracts a real number through ComplexVal's mixed-type operator.
            return new Complex(lhs._val - rhs);
        }
        /// <summary>
        /// Subtraction operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs - rhs.</returns>
        public static Complex operator -(double lhs, Complex rhs)
        {
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // The double stays on the left, so the result is lhs minus rhs, not the reverse.
            return new Complex(lhs - rhs._val);
        }
        /// <summary>
        /// Multplication operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs * rhs.</returns>
        public static Complex operator *(Complex lhs, Complex rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // Complex multiplication is delegated to ComplexVal.
            return new Complex(lhs._val * rhs._val);
        }
        /// <summary>
        /// Multplication operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs * rhs.</returns>
        public static Complex operator *(Complex lhs, double rhs)
        {
            if (null == (object)lhs)
            {
                // This check is on the left operand, although its message names the right hand
                // side.
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            return new Complex(lhs._val * rhs);
        }
        /// <summary>
        /// Multplication operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs * rhs.</returns>
        public static Complex operator *(double lhs, Complex rhs)
        {
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // The scalar stays on the left for the matching ComplexVal overload.
            return new Complex(lhs * rhs._val);
        }
        /// <summary>
        /// Division operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs / rhs.</returns>
        /// <exception cref="System.DivideByZeroException">
        /// If both the real and the imaginary form the right hand side are zero.
        /// </exception>
        public static Complex operator /(Complex lhs, Complex rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // Divide-by-zero behaviour comes from ComplexVal's operator; nothing is checked here.
            return new Complex(lhs._val / rhs._val);
        }
        /// <summary>
        /// Division operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs / rhs.</returns>
        /// <exception cref="System.DivideByZeroException">
        /// If both the real and the imaginary form the right hand side are zero.
        /// </exception>
        public static Complex operator /(Complex lhs, double rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // A zero divisor is not checked here, so the result depends on ComplexVal.
            return new Complex(lhs._val / rhs);
        }
        /// <summary>
        /// Division operator.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        /// <returns>lhs / rhs.</returns>
        /// <exception cref="System.DivideByZeroException">
        /// If both the real and the imaginary form the right hand side are zero.
        /// </exception>
        public static Complex operator /(double lhs, Complex rhs)
        {
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // The real number stays as numerator.
            return new Complex(lhs / rhs._val);
        }
        /// <summary>
        /// Assigns the contents of rhs plus this and assigns the result to this.
        /// </summary>
        /// <param name="rhs">
        /// <see cref="Complex"/> rhs.
        /// </param>
        public void AssignAdd(Complex rhs)
        {
            // No null check: a null rhs throws on field access before anything is stored.
            _val += rhs._val;
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Assigns the contents of rhs plus this and assigns the result to this.
        /// </summary>
        /// <param name="lhs">
        /// <see cref="Complex"/> left hand side.
        /// </param>
        /// <param name="rhs">
        /// <see cref="Complex"/> right hand side.
        /// </param>
        public void AssignAdd(Complex lhs, Complex rhs)
        {
            // lhs or rhs may be this object, because both are read before _val is stored.
            _val = lhs._val + rhs._val;
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Assigns the contents of rhs minus this and assigns the result to this.
        /// </summary>
        /// <param name="rhs">
        /// <see cref="Complex"/> rhs.
        /// </param>
        public void AssignSub(Complex rhs)
        {
            // Subtracts rhs from this, in that order.
            _val -= rhs._val;
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Assigns the contents of lhs minus rhs and assigns the result to this.
        /// </summary>
        /// <param name="lhs">
        /// <see cref="Complex"/> lhs.
        /// </param>
        /// <param name="rhs">
        /// <see cref="Complex"/> rhs.
        /// </param>
        public void AssignSub(Complex lhs, Complex rhs)
        {
            // Aliasing with this object is harmless for the same reason as in AssignAdd.
            _val = lhs._val - rhs._val;
            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// <see cref="Complex"/> function that "subtracts a mulitply".
        /// </summary>
        /// <param name="c1"><see cref="Complex"/> number.</param>
        /// <param name="c2"><see cref="Complex"/> number.</param>
        public void AssignSubMul(Complex c1, Complex c2)
        {
            // Both operands are read into locals first, so c1 or c2 may be this object.
            ComplexVal v1 = c1.Value, v2 = c2.Value;
            // Subtracts c1*c2 from this: (a+bi)(c+di) = (ac-bd) + (ad+bc)i. With this = 10+10i, c1
            // = 1+2i, c2 = 3+4i: 10-(3-8) = 15, 10-(4+6) = 0.
            SetCanonical(_val.Real - (v1.Real * v2.Real - v1.Imaginary * v2.Imaginary), _val.Imaginary - (v1.Real * v2.Imaginary + v2.Real * v1.Imaginary));
        }
        /// <summary>
        /// <see cref="Complex"/> function that "adds a mulitply".
        /// </summary>
        /// <param name="c1"><see cref="Complex"/> number.</param>
        /// <param name="c2"><see cref="Complex"/> number.</param>
        public void AssignAddMul(Complex c1, Complex c2)
        {
            ComplexVal v1 = c1.Value, v2 = c2.Value;
            // Goes through the four-double overload so the product is formed from the parts alone.
            AssignAddMul(v1.Real, v1.Imaginary, v2.Real, v2.Imaginary);
        }
        /// <summary>
        /// <see cref="Complex"/> function that "adds a mulitply". The
        /// arguments are the constituent real and imaginary parts of
        /// the left and right hand side complex numbers.
        /// </summary>
        /// <param name="r1"><see cref="Math.Complex.Real"/> for the lhs.</param>
        /// <param name="i1"><see cref="Math.Complex.Imaginary"/> for the lhs.</param>
        /// <param name="r2"><see cref="Math.Complex.Real"/> fot the rhs.</param>
        /// <param name="i2"><see cref="Math.Complex.Imaginary"/> fot the rhs.</param>
        public void AssignAddMul(double r1, double i1, double r2, double i2)
        {
            // Adds r1*r2-i1*i2 to the real part and r1*i2+r2*i1 to the imaginary part, the
            // expanded complex product.
            SetCanonical(_val.Real + (r1 * r2 - i1 * i2), _val.Imaginary + (r1 * i2 + r2 * i1));
        }
        /// <summary>
        /// <see cref="Complex"/> function that adds a real scale of a complex
        /// number rhs to this
        /// </summary>
        /// <param name="r">Real.</param>
        /// <param name="c">Complex</param>
        public void AssignAddMul(double r, Complex c)
        {
            // Copied to a local so c may be this object; with c as this and r = 1 the value
            // doubles.
            ComplexVal cv = c.Value;
            // Each part is scaled by the same real r, so no cross terms arise.
            SetCanonical(_val.Real + r * cv.Real, _val.Imaginary + r * cv.Imaginary);
        }
        /// <summary>
        /// Adds a scaal of the complex other into this.
        /// </summary>
        /// <param name="other">A <see cref="Complex"/> value to add.</param>
        /// <param name="scale">A scalar <see cref="System.Double"/> value.</param>
        public void AssignAddScale(Complex other, double scale)
        {
            // The arguments are swapped to fit the (double, Complex) overload.
            this.AssignAddMul(scale, other);
        }
        /// <summary>
        /// <see cref="Complex"/> function that multiplies a rhs onto the current value in place.
        /// </summary>
        /// <param name="rhs">A reference to a <see cref="Complex"/> value.</param>
        public void AssignMul(Complex rhs)
        {
            // Copied first because the current value is also read while the new value is built.
            ComplexVal v = rhs.Value;
            // Both new parts are computed from the old _val before SetCanonical stores them, so
            // rhs may be this object (squaring).
            SetCanonical(_val.Real * v.Real - _val.Imaginary * v.Imaginary, _val.Real * v.Imaginary + v.Real * _val.Imaginary);
        }
        /// <summary>
        /// <see cref="Complex"/> function that multiplies a scaler onto the current value in place.
        /// </summary>
        /// <param name="scale">A scaling <see cref="System.Double"/> value.</param>
        public void AssignMul(double scale)
        {
            // Scales both parts; a scale of zero gives zero.
            SetCanonical(scale * _val.Real, scale * _val.Imaginary);
        }
        /// <summary>
        /// Scale this complex number by the given value.
        /// </summary>
        /// <param name="scale">A <see cref="System.Double"/> value.</param>
        public void AssignScale(double scale)
        {
            // Same as AssignMul(double).
            this.AssignMul(scale);
        }
        /// <summary>
        /// <see cref="Complex"/> function that multiplies a lhs and rhs and places the value in this.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <param name="rhs">Right hand side.</param>
        public void AssignMul(Complex lhs, Complex rhs)
        {
            // The product is formed before assignment, so lhs or rhs may be this object.
            _val = lhs._val * rhs._val; RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// <see cref="Complex"/> function that divides a rhs into the current value in place.
        /// </summary>
        /// <param name="rhs">A reference to a <see cref="Complex"/> value.</param>
        /// <exception cref="System.DivideByZeroException">
        /// If both the real and the imaginary form the right hand side are zero.
        /// </exception>
        public void AssignDiv(Complex rhs)
        {
            // Copied first so rhs may be this object; this divided by itself then gives 1.
            ComplexVal v = rhs.Value;
            // Only an exact zero is rejected; very small divisors still divide and may overflow.
            if (v.Real == 0 && v.Imaginary == 0)
            {
                throw new DivideByZeroException("Divide by zero.");
            }

            // a/b = a*conj(b)/|b|^2. With this = 1+2i and rhs = 3+4i: real (3+8)/25 = 0.44,
            // imaginary (6-4)/25 = 0.08.
            SetCanonical((_val.Real * v.Real + _val.Imaginary * v.Imaginary) / (v.Real * v.Real + v.Imaginary * v.Imaginary),
                         (v.Real * _val.Imaginary - _val.Real * v.Imaginary) / (v.Real * v.Real + v.Imaginary * v.Imaginary));
        }
        /// <summary>
        /// <see cref="Complex"/> function that divides lhs by rhs into the current value in place.
        /// </summary>
        /// <param name="lhs">A reference to a <see cref="Complex"/> value.</param>
        /// <param name="rhs">A reference to a <see cref="Complex"/> value.</param>
        /// <exception cref="System.DivideByZeroException">
        /// If both the real and the imaginary form the right hand side are zero.
        /// </exception>
        public void AssignDiv(Complex lhs, Complex rhs)
        {
            // If rhs is this object, it is overwritten with lhs here first, so the result is 1,
            // not lhs divided by the old value.
            SetCanonical(lhs);
            // The divide-by-zero check runs after the value has already been set to lhs, so a
            // throw leaves this holding lhs.
            AssignDiv(rhs);
        }
        //
        // Intrinsic Complex Functions.
        //
        /// <summary>
        /// The absolute value.
        /// </summary>
        /// <param name="lhs">Operand.</param>
        /// <returns>Absolute value.</returns>
        public static double Abs(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // The magnitude is computed by ComplexVal.
            return ComplexVal.Abs(lhs._val);
        }
        /// <summary>
        /// The arithmetic inverse of this object.  -1 * this.
        /// </summary>
        /// <param name="lhs">Operand.</param>
        /// <returns>Inverse.</returns>
        public static Complex Inverse(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // Inverse here means the additive inverse, -1 times the value, not 1/value.
            return new Complex(ComplexVal.Inverse(lhs._val));
        }
        /// <summary>
        /// Tangent.
        /// </summary>
        /// <param name="lhs">Operand.</param>
        /// <returns>Tan(Theta).</returns>
        public static Complex Tan(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // All function wrappers below delegate to ComplexVal and differ only in their null
            // check.
            return new Complex(ComplexVal.Tan(lhs._val));
        }
        /// <summary>
        /// Hyperbolic cosine.
        /// </summary>
        /// <param name="lhs">Operand.</param>
        /// <returns>Hyperbolic Cosine.</returns>
        public static Complex Cosh(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Cosh(lhs._val));
        }
        /// <summary>
        /// Hyperbolic sine.
        /// </summary>
        /// <param name="lhs">Operand.</param>
        /// <returns>Hyperbolic Sine.</returns>
        public static Complex Sinh(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Sinh(lhs._val));
        }
        /// <summary>
        /// Hyperbolic tangent.
        /// </summary>
        /// <param name="lhs">Operand.</param>
        /// <returns>Hyperbolic Tangent.</returns>
        public static Complex Tanh(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Tanh(lhs._val));
        }
        /// <summary>
        /// Returns the hyperbolic cotangent of this complex number.
        /// </summary>
        /// <param name="lhs">Operand.</param>
        /// <returns>Hyperbolic Cotangent.</returns>
        public static Complex Coth(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Coth(lhs._val));
        }
        /// <summary>
        /// Returns the hyperbolic secant of this complex number.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Hyperbolic Secant.</returns>
        public static Complex Sech(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Sech(lhs._val));
        }
        /// <summary>
        /// Returns the hyperbolic consecant of this complex number.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Hyperbolic Cosecant.</returns>
        public static Complex Csch(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Csch(lhs._val));
        }
        /// <summary>
        /// Returns the cotangent of this complex number.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Cotangent.</returns>
        public static Complex Cot(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Cot(lhs._val));
        }
        /// <summary>
        /// Square root.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Square root.</returns>
        public static Complex Sqrt(double lhs)
        {
            // A real argument goes to ComplexVal's double overload, whose result is complex.
            return new Complex(ComplexVal.Sqrt(lhs));
        }
        /// <summary>
        /// Square root.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Square root.</returns>
        public static Complex Sqrt(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // The principal branch is whatever ComplexVal.Sqrt returns.
            return new Complex(ComplexVal.Sqrt(lhs._val));
        }
        /// <summary>
        /// Natural exponential.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Natural exponential.</returns>
        public static Complex Exp(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Exp(lhs._val));
        }
        /// <summary>
        /// Logarithm. Natural log.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Logarithm base e.</returns>
        public static Complex Log(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // The result at zero depends on ComplexVal.Log.
            return new Complex(ComplexVal.Log(lhs._val));
        }
        /// <summary>
        /// Cosine.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Cosine.</returns>
        public static Complex Cos(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Cos(lhs._val));
        }
        /// <summary>
        /// Sine.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Sine.</returns>
        public static Complex Sin(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            return new Complex(ComplexVal.Sin(lhs._val));
        }

        /// <summary>
        /// Complex power fucntion.
        /// </summary>
        /// <param name="lhs">Argument.</param>
        /// <param name="rhs">Exponent.</param>
        /// <returns>Log power. lhs ** rhs.</returns>
        public static Complex Pow(Complex lhs, Complex rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // The branch for non-integer exponents follows ComplexVal.Pow.
            return new Complex(ComplexVal.Pow(lhs._val, rhs._val));
        }
        /// <summary>
        /// Complex power fucntion.
        /// </summary>
        /// <param name="lhs">Argument.</param>
        /// <param name="rhs">Exponent.</param>
        /// <returns>Log power. lhs ** rhs.</returns>
        public static Complex Pow(double lhs, Complex rhs)
        {
            if (null == (object)rhs)
            {
                throw new ArgumentNullException("Right hand side cannot be null.");
            }

            // A real base with a complex exponent.
            return new Complex(ComplexVal.Pow(lhs, rhs._val));
        }
        /// <summary>
        /// Complex power fucntion.
        /// </summary>
        /// <param name="lhs">Argument.</param>
        /// <param name="rhs">Exponent.</param>
        /// <returns>Log power. lhs ** rhs.</returns>
        public static Complex Pow(Complex lhs, double rhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }
            // A complex base with a real exponent.
            return new Complex(ComplexVal.Pow(lhs._val, rhs));
        }
        /// <summary>
        /// Complex conjugate. Negates the imaginary part.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Complex conjugate.</returns>
        public static Complex Conjugate(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // Returns a new instance; the instance method Conjugate() changes the object in place
            // instead.
            return new Complex(ComplexVal.Conjugate(lhs._val));
        }
        /// <summary>
        /// The complex conjugate of this object.
        /// </summary>
        public void Conjugate()
        {
            // Going through Value, not _val, raises the change notice.
            Value = ComplexVal.Conjugate(this._val);
        }
        /// <summary>
        /// The complex conjugate of this object * a scale.
        /// </summary>
        /// <param name="scale">A <see cref="System.Double"/> value.</param>
        public void Conjugate(double scale)
        {
            // The scale is applied by ComplexVal.Conjugate; the FFT inverse path relies on this to
            // apply the length normalisation.
            Value = ComplexVal.Conjugate(this._val, scale);
        }
        /// <summary>
        /// Complex modulus.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Modulus</returns>
        public static double Modulus(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // Delegates to ComplexVal.Modulus, which may differ from Abs.
            return ComplexVal.Modulus(lhs._val);
        }
        /// <summary>
        /// Complex angle.
        /// </summary>
        /// <param name="lhs">Left hand side.</param>
        /// <returns>Radians.</returns>
        public static double Arg(Complex lhs)
        {
            if (null == (object)lhs)
            {
                throw new ArgumentNullException("Left hand side cannot be null.");
            }

            // The angle is in radians.
            return ComplexVal.Arg(lhs._val);
        }
        /// <summary>
        /// Polar transform.
        /// </summary>
        /// <param name="r">Radius.</param>
        /// <param name="theta">Angle.</param>
        /// <returns>Complex radius * e**i*theta</returns>
        public static Complex Polar(double r, double theta)
        {
            // Builds a new Complex from r and theta.
            return new Complex(ComplexVal.Polar(r, theta));
        }
        /// <summary>
        /// Deserializes the simple type members of the class.
        /// Reads the complex value from its round-trip string.
        /// </summary>
        /// <param name="reader">The reader used for deserialization.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // Base members are read first, matching the order in which they are written on
            // serialise.
            base.DeserializeSimpleTypeMembers(reader);

            string serialVal;
            // A missing "value" entry leaves the current value untouched.
            if (reader.ReadValue("value", out serialVal))
            {
                // The invariant culture matches the writer, so decimal separators round-trip
                // across cultures.
                _val = ComplexVal.ParseRoundTripString(serialVal, CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Serializes the simple type members of the class.
        /// Writes the complex value as a round-trip string.
        /// </summary>
        /// <param name="writer">The writer used for serialization.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Both parts are written as one string in "R" format so the doubles read back exactly.
            writer.WriteValue("value", ComplexVal.ToString(_val, "R", CultureInfo.InvariantCulture));
        }
        #region IConvertible Members

        /// <summary>
        /// Returns the Object type code for this element.
        /// </summary>
        /// <returns>The typecode.</returns>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>True if the contained value not 0.</returns>
        public bool ToBoolean(IFormatProvider provider)
        {
            // Non-zero if either part is non-zero; NaN parts also count as true.
            return ((_val.Real != 0) || (_val.Imaginary != 0));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>byte representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public byte ToByte(IFormatProvider provider)
        {
            // Numeric conversions are refused because a complex value has no single number to
            // give; only bool, string and Complex are supported.
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(byte).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>char representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public char ToChar(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(char).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns><see cref="System.DateTime"/> representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(DateTime).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns><see cref="System.Decimal"/> representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public decimal ToDecimal(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(decimal).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns><see cref="System.Double"/> representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public double ToDouble(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(double).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>Int16((Int16)real, (Int16)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public short ToInt16(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(short).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>Int32((Int32)real, (Int32)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public int ToInt32(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(int).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>Int64((Int64)real, (Int64)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public long ToInt64(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(long).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>SByte((SByte)real, (SByte)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(sbyte).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>Single((Single)real, (Single)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public float ToSingle(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(float).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>String(real, imaginary) representation of the contained value.</returns>
        public string ToString(IFormatProvider provider)
        {
            // "G" gives the general display format, not the "R" round-trip form.
            return _val.ToString("G", provider);
        }
        /// <summary>
        /// The conversion function we currently support.
        /// </summary>
        /// <param name="conversionType">The Type you want this object instance converted to.</param>
        /// <param name="provider">The format specification.</param>
        /// <returns>String(real, imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType.Equals(typeof(Complex)))
            {
                // The same instance is returned, not a copy.
                return this;
            }
            else if (conversionType.Equals(typeof(string)))
            {
                // The IConvertible ToString overload is used so that the provider applies.
                return ToString(provider);
            }
            else
            {
                // Every other target type throws, matching the individual To* methods.
                throw new NotSupportedException(string.Format("Conversion to type {0} not supported", conversionType.ToString()));
            }
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>UInt16((UInt16)real, (UInt16)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public UInt16 ToUInt16(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(UInt16).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>UInt32((UInt32)real, (UInt32)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public UInt32 ToUInt32(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(UInt32).ToString()));
        }
        /// <summary>
        /// Input value of comeplx number for this class...
        /// </summary>
        /// <param name="provider">The format specification.</param>
        /// <returns>UInt64((UInt64)real, (UInt64)imaginary) representation of the contained value.</returns>
        /// <exception cref="System.NotSupportedException">If you ask to convert to
        /// this type.</exception>
        public UInt64 ToUInt64(IFormatProvider provider)
        {
            throw new NotSupportedException(string.Format("Conversion to type {0} not supported.", typeof(UInt64).ToString()));
        }

        #endregion
        #region IControlPoint<Complex> Members
        /// <summary>
        /// <see cref="IControlPoint{ElementType}"/> method.
        /// </summary>
        /// <param name="scale">A <see cref="System.Double"/> scale value.</param>
        /// <returns><see cref="Complex"/> operator this * scale.</returns>
        public Complex ScalarMultiply(double scale)
        {
            // A new instance; this object is unchanged.
            return this * scale;
        }
        /// <summary>
        /// <see cref="IControlPoint{ElementType}"/> method.
        /// </summary>
        /// <param name="other">Another <see cref="Complex"/> item.</param>
        /// <returns><see cref="Complex"/> operator this + other.</returns>
        public Complex Add(Complex other)
        {
            // A null other throws through operator +.
            return this + other;
        }
        /// <summary>
        /// <see cref="IControlPoint{ElementType}"/> method.
        /// </summary>
        /// <returns><see cref="IList{Double}"/> containing XY coordinates.</returns>
        public IList<double> GetRangeValues()
        {
            // Order is real then imaginary, the same order SetRangeValues expects.
            return new List<double>(new double[] { this.Real, this.Imaginary });
        }
        /// <summary>
        /// <see cref="IControlPoint{ElementType}"/>
        /// </summary>
        /// <param name="range">Two values: the real and the imaginary part.</param>
        /// <returns><see cref="Complex"/> created from the value.</returns>
        /// <exception cref="ArgumentOutOfRangeException"> if the list is not two items long.</exception>
        public Complex SetRangeValues(IList<double> range)
        {
            // Exactly two values are required, the real part then the imaginary part.
            if (2 != range.Count)
            {
                throw new ArgumentOutOfRangeException("range");
            }

            // A new instance is returned; this object is not modified.
            return new Complex(range[0], range[1]);
        }
        #endregion
        #region ISimpleRoundTrip functions
        /// <summary>
        /// <see cref="ISimpleRoundTrip"/> interface.
        /// </summary>
        /// <returns>String equivalent.</returns>
        public string ToSimpleRoundTripString()
        {
            // Invariant culture and "R" keep the text independent of locale and exact for doubles.
            return PrependISimpleRoundTripData(ComplexVal.ToString(_val, "R", CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// <see cref="ISimpleRoundTrip"/> interface.
        /// </summary>
        /// <param name="toParse">String to parse.  Must have been generated by
        /// a call to <see cref="ToSimpleRoundTripString()"/> on an instance of this
        /// class.</param>
        /// <returns>True, if successful.</returns>
        public bool TryParseSimpleRoundTripString(string toParse)
        {
            // The invariant culture matches the writer, so the text parses back under any culture.
            _val = ComplexVal.ParseRoundTripString(PreProcessISimpleRoundTripData(toParse), CultureInfo.InvariantCulture);
            // Failures surface as exceptions from the parser, so this method only ever returns
            // true.
            return true;
        }
        #endregion
    }
}
