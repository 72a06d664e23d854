using System;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Quaternion Number 
    /// Keeps track of it's own variables and magnitude
    /// </summary>
    public class Quaternion : GeometryImpl, IQuaternion
    {
        /// <summary> The W value of the quaternion</summary>
        private double _w;

        /// <summary> The X component value of the quaternion</summary>
        private double _x;

        /// <summary> The Y component value of the quaternion</summary>
        private double _y;

        /// <summary> The Z component value of the quaternion</summary>
        private double _z;

        #region Constructors

        /// <summary> 
        /// default constructor creates a Quaternion with no value
        /// </summary>
        public Quaternion()
        {
            _w = 0.0;
            _x = 0.0;
            _y = 0.0;
            _z = 0.0;
        }

        /// <summary>
        /// Creates a new Quaternion 
        /// </summary>
        /// <param name="w">The magnitude of the Quaternion</param>
        /// <param name="x">The magnitude of the i vector/dimension</param>
        /// <param name="y">The magnitude of the j vector/dimension</param>
        /// <param name="z">The magnitude of the k vector/dimension</param>
        public Quaternion(double w, double x, double y, double z)
        {
            _w = w;
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Creates a new Quaternion 
        /// </summary>
        /// <param name="point">The vector to convert to a Quaternion</param>
        /// <remarks>The W component (real number) is 0; the vector is the I, J, K vector</remarks>
        public Quaternion(IVector3d point)
        {
            _w = 0;
            _x = point.X;
            _y = point.Y;
            _z = point.Z;
        }

        /// <summary>
        /// Creates a new Quaternion 
        /// </summary>
        /// <param name="w">The magnitude of the Quaternion</param>
        /// <param name="vector">The vector the i, j, k magnitude describes.</param>
        public Quaternion(double w, IVector3d vector)
        {
            _w = w;
            _x = vector.X;
            _y = vector.Y;
            _z = vector.Z;
        }

        /// <summary>
        /// Creates a new Quaternion storing a rotation
        /// </summary>
        /// <param name="axis">The axis to turn about</param>
        /// <param name="angle">The angle to turn in rad </param>
        public Quaternion(IVector3d axis, double angle)
        {
            // Unitize is called on the caller's axis, so the vector passed in is left unit length
            // after this constructor. A zero axis gives a zero vector part whatever the angle.
            double sin = Math.Sin(angle * 0.5);
            // make sure the axis is unitized:
            axis.Unitize();

            // Half-angle form: a turn of pi about (0,0,1) gives w = cos(pi/2) = 0 and z =
            // sin(pi/2) = 1.
            this._w = Math.Cos(angle * 0.5);
            this._x = axis.X * sin;
            this._y = axis.Y * sin;
            this._z = axis.Z * sin;
        }

        /// <summary>
        /// Creates a new quaternion by 
        /// copying an existing one
        /// </summary>
        /// <param name="other">Existing quaternion to copy</param>
        public Quaternion(IQuaternion other)
        {
            this._w = other.W;
            this._x = other.X;
            this._y = other.Y;
            this._z = other.Z;
        }
        #endregion

        #region Sets and Accessors
        /// <summary> Gets or sets the value of the Quaternion's W component </summary>
        public double W
        {
            get { return _w; }
            set
            {
                // Every component setter raises both the geometry change and the persistable state
                // change; code that sets several components raises them once per component.
                _w = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary> Gets or sets the value of the Quaternion's X component </summary>
        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary> Gets or sets the value of the Quaternion's Y component </summary>
        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary> Gets or sets the value of the Quaternion's Z component </summary>
        public double Z
        {
            get { return _z; }
            set
            {
                _z = value;
                OnGeometryChanged();
                RaiseNotifyPersistableStateChanged();
            }
        }
        /// <summary>
        /// sets the values of all four components at once.
        /// </summary>
        /// <param name="w">W component</param>
        /// <param name="x">X component</param>
        /// <param name="y">Y component</param>
        /// <param name="z">Z component</param>
        public void SetCanonical(double w, double x, double y, double z)
        {
            // All four components are set before the notifications, so listeners see one
            // consistent value instead of three partial updates.
            _w = w;
            _x = x;
            _y = y;
            _z = z;
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        #endregion

        #region Operators

        /// <summary>
        /// Reads current contents and sets the quaternion to
        /// a unit quaternion (magnitude = 1)
        /// </summary>
        public void Unitize()
        {
            // get the magnitude
            double magSq = DotProduct(this);

            // If the magnitude is 0, assume identity quaternion
            if (MathUtil.IsZero(magSq))
            {
                // A zero quaternion has no direction to scale, so it is replaced by the identity
                // (1,0,0,0) instead of dividing by zero.
                _w = 1;
                _x = 0;
                _y = 0;
                _z = 0;
            }
            else
            {
                // otherwise, get the magnitude
                double mag = Magnitude();
                // The division is skipped when the squared magnitude is already within EffZero of
                // 1, but change notifications are still raised below.
                if (Math.Abs(magSq - 1) > MathUtil.EffZero)
                {
                    _w /= mag;
                    _x /= mag;
                    _y /= mag;
                    _z /= mag;
                }
                // else, it's already unit
            }
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Calculates and returns the Quaternion's magnitude (distance from origin)
        /// </summary>
        /// <returns>Magnitude of Quaternion</returns>
        public double Magnitude()
        {
            return Math.Sqrt(DotProduct(this));
        }

        /// <summary>
        /// Calculates and returns the inverse of the quaternion
        /// </summary>
        /// <returns>New quaternion that is the inverse</returns>
        public IQuaternion Inverse()
        {
            IQuaternion returnMe = new Quaternion(this);
            // Only a non-unit copy is normalized; for a unit quaternion the conjugate is the
            // inverse, so this returns the inverse of the normalized value, not 1/q for general
            // magnitudes.
            if (!MathUtil.IsZero(Math.Abs(returnMe.Magnitude() - 1)))
            {
                returnMe.Unitize();
            }
            return returnMe.Conjugate();
        }

        /// <summary>
        /// Calculates and returns the conjugate of the quaternion
        /// </summary>
        /// <returns>New quaternion that is the conjugate</returns>
        public IQuaternion Conjugate()
        {
            // Returns a new instance; this quaternion is left unchanged.
            return new Quaternion(this._w, -this._x, -this._y, -this._z);
        }

        /// <summary>
        /// DotProduct function
        /// Multiplys two quaternions
        /// Used in calculating magnitude and inverse
        /// </summary>
        /// <param name="other">Quaternion to multiply by</param>
        /// <returns>The dot product</returns>
        public double DotProduct(IQuaternion other)
        {
            return _w * other.W + _x * other.X + _y * other.Y + _z * other.Z;
        }
        /// <summary>
        /// Pow function
        /// Raises the quaternion to a given power
        /// </summary>
        /// <param name="pow">Power to be raised by</param>
        /// <returns>Quaternion raised to the power given</returns>
        public IQuaternion Pow(double pow)
        {
            // Works on a copy, so this quaternion is not changed. Log assumes a unit quaternion,
            // so the power is only meaningful for unit input.
            return new Quaternion(this)
                .Log() // log(q)
                .ScalarMultiply(pow) // p*log(q)
                .Exp(); // exp(p*log(q))
        }

        /// <summary>
        /// Log Function
        /// Returns the log of the Quaterinion
        /// </summary>
        /// <returns>IQuaternion</returns>
        public IQuaternion Log()
        {
            Quaternion ans = new Quaternion();
            // The real part of the result is always set to zero here; the length of this
            // quaternion does not enter the result.
            ans._w = 0;
            // Acos of w is only defined for w in [-1, 1], so this assumes a unit quaternion; a w
            // outside that range gives NaN in every result component.
            double theta = Math.Acos(this._w);
            double Vsin = Math.Sin(theta);
            // if it isn't 0, accurately compute
            if (MathUtil.IsZero(Vsin) == false)
            {
                // find result vector, normalize it into ans.
                ans._x = this._x / Vsin * theta;
                ans._y = this._y / Vsin * theta;
                ans._z = this._z / Vsin * theta;
            }
            else // it is 0...approximate using taylors series
            {
                // When sin(theta) is near zero, theta/sin(theta) tends to 1, so the vector part is
                // copied unchanged.
                ans._x = this._x;
                ans._y = this._y;
                ans._z = this._z;
            }
            return ans;
        }
        /// <summary>
        /// Exp function
        /// Returns to the exponent of the Quaterinion
        /// </summary>
        /// <returns>IQuaternion</returns>
        public IQuaternion Exp()
        {
            Quaternion ans = new Quaternion();
            // theta is the length of the vector part; the real part w of this quaternion is not
            // read, so the result always has unit magnitude.
            double theta = Math.Sqrt(this._x * this._x + this._y * this._y + this._z * this._z);
            double sin_t = Math.Sin(theta);
            ans._w = Math.Cos(theta);
            if (MathUtil.IsZero(theta) == false)
            {
                // compute if mag of non-real .ne.0
                ans._x = this._x / theta * sin_t;
                ans._y = this._y / theta * sin_t;
                ans._z = this._z / theta * sin_t;
            }
            else // approximate via taylor series : ignore x^2 etc and add mag of non real
            {
                ans._x = this._x;
                ans._y = this._y;
                ans._z = this._z;
            }
            return ans;
        }

        /// <summary>
        /// For a quaternion Q, the angle-axis rotation as cos(angle) + axis * sin(angle).
        /// This function computes the equivalent angle-axis representation that uses
        /// exactly the same representation of the rotation, but is expressed differently.  Also returns the angle in radians
        /// </summary>
        /// <returns> angle-axis rotation as cos(angle) + axis * sin(angle)</returns>
        public IQuaternion AxisAngle()
        {
            Quaternion ans = new Quaternion(this);
            // Only w above 1 triggers normalization; w below -1 still reaches Acos and gives NaN.
            if (ans.W > 1)
            {
                // if w>1 acos and sqrt will produce errors, this cant happen if Quaternion is normalised
                ans.Unitize();
            }
            // The rotation angle is twice the half angle stored in w: w = 0 gives angle pi.
            double angle = 2 * Math.Acos(ans.W);
            double den = Math.Sqrt(1.0 - ans.W * ans.W);
            double resX = 0.0;
            double resY = 0.0;
            double resZ = 0.0;
            // A zero den means w is plus or minus 1 and there is no rotation, so the vector part,
            // near zero, is returned as it is instead of dividing by zero.
            if (MathUtil.IsZero(den))
            {
                resX = ans.X;
                resY = ans.Y;
                resZ = ans.Z;
            }
            else
            {
                // we use unitary Quaternion's so this should always be the case
                resX = ans.X / den;
                resY = ans.Y / den;
                resZ = ans.Z / den;
            }
            // The W slot of the result holds the angle in radians, not a cosine, so the result is
            // a packed angle and axis pair rather than a rotation quaternion.
            return new Quaternion(angle, resX, resY, resZ);
        }//end of axis angle
        #endregion

        #region Statics


        public static IQuaternion FromEuler(double pitch, double yaw, double roll)
        {
            // Each sine and cosine uses half the angle, so the output is unit length.
            double SP = Math.Sin(pitch * 0.5);
            double SY = Math.Sin(yaw * 0.5);
            double SR = Math.Sin(roll * 0.5);
            double CP = Math.Cos(pitch * 0.5);
            double CY = Math.Cos(yaw * 0.5);
            double CR = Math.Cos(roll * 0.5);
            double x = SR * CP * CY - CR * SP * SY;
            double y = CR * SP * CY + SR * CP * SY;
            double z = CR * CP * SY - SR * SP * CY;
            return new Quaternion(CR * CP * CY + SR * SP * SY, x, y, z);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the matrix equivelant of the current quaternion.
        /// </summary>
        /// <returns>Matrix</returns>
        public ITransformation Matrix()
        {
            // Works on a normalized copy so the matrix is a pure rotation and this instance keeps
            // its values and raises no change events.
            Quaternion current = new Quaternion(this);
            current.Unitize();

            double qx2 = current.X * current.X;
            double qxqy = current.X * current.Y;
            double qxqz = current.X * current.Z;
            double qxqw = current.X * current.W;
            double qy2 = current.Y * current.Y;
            double qyqz = current.Y * current.Z;
            double qyqw = current.Y * current.W;
            double qz2 = current.Z * current.Z;
            double qzqw = current.Z * current.W;


            // Rotation terms from the unit components; the last row and column are the homogeneous
            // part, with no translation.
            ITransformation returnMe = new Transformation(new double[,] {
                { 1.0- 2.0*(qy2+qz2),2.0*(qxqy+qzqw),2.0*(qxqz-qyqw),0 },
                {2.0*(qxqy-qzqw),1.0-2.0*(qx2 + qz2),2.0*(qyqz+qxqw), 0},
                {2.0*(qxqz+qyqw),2.0*(qyqz-qxqw),1.0-2.0*(qx2 + qy2),0},
                {0,0,0,1}
            });
            return returnMe;
        }

        /// <summary>
        /// multiply the quaternion by a scalar, return a new copy
        /// </summary>
        /// <param name="scale">value to multiply by</param>
        /// <returns>new Quaternion with the values</returns>
        public IQuaternion ScalarMultiply(double scale)
        {
            // Scaling by zero gives the zero quaternion, which Unitize later turns into the
            // identity.
            return new Quaternion(_w * scale, _x * scale, _y * scale, _z * scale);
        }
        /// <summary>
        /// multiply the quaternion  by another quaternion
        ///  [w1 v1]   [w2 v2]   [w1w2-v1v2 w1v2+w2v1+v1xv2]
        /// </summary>
        /// <param name="other">quaternion to multiply by</param>
        /// <returns>new Quaternion with the values</returns>
        public IQuaternion Multiply(IQuaternion other)
        {
            // Hamilton product: w = w1w2 - v1.v2 and v = w1v2 + w2v1 + v1 x v2. The cross product
            // makes the order matter, so a.Multiply(b) and b.Multiply(a) generally differ.
            IVector3d v1 = new Vector3d(_x, _y, _z);
            IVector3d v2 = new Vector3d(other.X, other.Y, other.Z);
            IVector3d v = new Vector3d(v2.ScalarMultiply(_w));
            v = (IVector3d)v.Add(v1.ScalarMultiply(other.W));
            v = (IVector3d)v.Add(v1.CrossProduct(v2));
            // The inline sum is the dot product v1.v2.
            return new Quaternion(_w * other.W - (v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z),v);
        }

        /// <summary>
        /// adds the two inputs
        /// </summary>
        /// <param name="other">quaternion to add to this one</param>
        /// <returns>new quaternion with the sum</returns>
        public IQuaternion Add(IQuaternion other)
        {
            return new Quaternion(_w + other.W, _x + other.X, _y + other.Y, _z + other.Z);
        }
        /// <summary>
        /// subracts the the input from this one
        /// </summary>
        /// <param name="other">quaternion to subtract from this one</param>
        /// <returns>new quaternion with the difference</returns>
       public IQuaternion Subtract(IQuaternion other)
        {
            return new Quaternion(_w - other.W, _x - other.X, _y - other.Y, _z - other.Z);
        }
        #endregion

        #region IGeometry Members

        /// <summary>
        /// Rigid transformations only: the rotation this quaternion stands for is carried along,
        /// which turns the vector part (X, Y, Z) and keeps W.
        /// </summary>
        public override bool CanTransform(ITransformation transformation)
        {
            return transformation != null && transformation.IsRigidBody;
        }

        /// <summary>
        /// Turns the vector part by the placement's axes; W is kept.
        /// </summary>
        public override void Place(IAxis2Placement axis2Placement)
        {
            if (axis2Placement == null)
                throw new ArgumentNullException("axis2Placement");
            Vector3DVal v = axis2Placement.TransformVector(new Vector3DVal(_x, _y, _z));
            SetCanonical(_w, v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Turns the vector part by the transformation (no translation); W is kept.
        /// </summary>
        public override void Transform(ITransformation transformation)
        {
            if (transformation == null)
                throw new ArgumentNullException("transformation");
            Vector3DVal v = transformation.TransformVector(new Vector3DVal(_x, _y, _z));
            SetCanonical(_w, v.X, v.Y, v.Z);
        }

        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            Quaternion placed = new Quaternion(this);
            placed.Place(axis2Placement);
            return placed;
        }

        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            Quaternion transformed = new Quaternion(this);
            transformed.Transform(transformation);
            return transformed;
        }

        #endregion

        #region ISerializeFenleLio Members

        /// <summary>
        /// Deserialize just the basic data type members of the class.
        /// The default implementation is a no-op, and derived classes should override it.
        /// </summary>
        /// <param name="reader">The reader into which the data is serialized.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // Fields with no stored value keep what they held before. Values are written straight
            // to the fields, so no change notifications are raised while loading.
            base.DeserializeSimpleTypeMembers(reader);
            double val;
            if (reader.ReadValue("W", out val))
            {
                _w = val;
            }
            if (reader.ReadValue("X", out val))
            {
                _x = val;
            }
            if (reader.ReadValue("Y", out val))
            {
                _y = val;
            }
            if (reader.ReadValue("Z", out val))
            {
                _z = val;
            }
        }

        /// <summary>
        /// Serialize just the simple members
        /// </summary>
        /// <param name="writer">The writer to serialize to.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The names W, X, Y and Z must match the keys read in DeserializeSimpleTypeMembers.
            writer.WriteValue("W", _w);
            writer.WriteValue("X", _x);
            writer.WriteValue("Y", _y);
            writer.WriteValue("Z", _z);
        }
        #endregion
    }
}
