using System;

using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// A 3x3 rotation matrix defined by its Euler angles.
	/// </summary>
	public class EulerRotationMatrix : Matrix
	{
        #region Constructors

        /// <summary>
        /// Default Constructor: This constructor creates a new instance of the
        /// EulerRotationMatrix class.
        /// </summary>
        public EulerRotationMatrix()
            : base(3, 3, 1.0)
        {
            // The default matrix is built with 1.0 and the angles are all zero. This only matches
            // the identity rotation if the base constructor fills the diagonal with 1.0, because
            // SetData is not called here.
            _eulerAngles = new double[3];
        }

        /// <summary>
        /// Custom Constructor: This constructor creates a new instance of the
        /// EulerRotationMatrix class.
        /// </summary>
        /// <param name="phi">
        /// The phi angle of the Euler Rotation.
        /// </param>
        /// <param name="theta">
        /// The theta angle of the Euler Rotation.
        /// </param>
        /// <param name="psi">
        /// The psi angle of the Euler Rotation.
        /// </param>
        public EulerRotationMatrix(double phi, double theta, double psi)
            : base(3, 3)
        {
            this._eulerAngles = new double[3];
            // Angles are in radians because they are passed straight to Math.Sin and Math.Cos.
            SetCanonical(phi, theta, psi);
        }

        /// <summary>
        /// Custom Constructor: This constructor creates a new instance of the
        /// EulerRotationMatrix class.
        /// </summary>
        /// <param name="eulerAngles">
        /// The Euler angles.
        /// </param>
        public EulerRotationMatrix(double[] eulerAngles)
            : base(3, 3)
        {
            this._eulerAngles = new double[3];
            // A null array throws NullReferenceException, and an array whose length is not 3
            // throws IndexOutOfRangeException.
            SetCanonical(eulerAngles);
        }

        #endregion Constructors

        #region Public Property Methods

        /// <summary>
        /// Phi: Gets/sets the phi value of the Euler Angle.
        /// </summary>
        public double Phi
        {
            get { return _eulerAngles[0]; }
            set
            {
                // Each single-angle setter recomputes all nine matrix entries and raises a state
                // change.
                _eulerAngles[0] = value;
                SetData();
            }
        }

        /// <summary>
        /// Theta: Gets/sets the theta value of the Euler Angle.
        /// </summary>
        public double Theta
        {
            get { return _eulerAngles[1]; }
            set
            {
                _eulerAngles[1] = value;
                SetData();
            }
        }

        /// <summary>
        /// Psi: Gets/sets the psi value of the Euler Angle.
        /// </summary>
        public double Psi
        {
            get { return _eulerAngles[2]; }
            set
            {
                _eulerAngles[2] = value;
                SetData();
            }
        }

        /// <summary>
        /// The Inverse method.  Since matrix is always orthonormal, inverse is the 
        /// transpose of the matrix.
        /// </summary>
        public override IMatrix Inverse
        {
            // This holds only while the entries come from SetData. Writing an element directly
            // through the matrix indexer can make the transpose no longer the inverse.
            get { return Transpose(); }
        }

        #endregion Public Property Methods

        #region Public Methods

        /// <summary>
        /// SetCanonical: This method sets the Euler Angles of the rotation matrix.
        /// </summary>
        /// <param name="phi">
        /// The phi angle of the Euler Rotation.
        /// </param>
        /// <param name="theta">
        /// The theta angle of the Euler Rotation.
        /// </param>
        /// <param name="psi">
        /// The psi angle of the Euler Rotation.
        /// </param>
        /// <remarks>
        /// This method sets the values of the EulerRotation so that they are
        /// ordered as phi, theta and psi.
        /// </remarks>
        public void SetCanonical(double phi, double theta, double psi)
        {
            // Each property setter already calls SetData, so one SetCanonical call recomputes the
            // matrix four times and raises four change notifications.
            Phi = phi;
            Theta = theta;
            Psi = psi;
            SetData();
        }

        /// <summary>
        /// SetData: This method computes and sets the values of the EulerRotation.
        /// Note that this method should be calld after any data in the eulerAngles
        /// array is changed. This method is a "helper" method, and may be thought of
        /// as an M-function.
        /// </summary>
        private void SetData()
        {
            double sPhi = System.Math.Sin(Phi);
            double cPhi = System.Math.Cos(Phi);
            double sTheta = System.Math.Sin(Theta);
            double cTheta = System.Math.Cos(Theta);
            double sPsi = System.Math.Sin(Psi);
            double cPsi = System.Math.Cos(Psi);
            // Row 0 holds cPsi·cTheta, sPsi·cTheta and -sTheta. For example, theta = π/2 gives row
            // 0 = (0, 0, -1).
            this[0, 0] = cPsi * cTheta;
            this[0, 1] = sPsi * cTheta;
            this[0, 2] = -sTheta;

            // For example, with phi = theta = psi = 0, rows 1 and 2 reduce to (0, 1, 0) and (0, 0,
            // 1), which gives the identity matrix.
            this[1, 0] = sTheta * sPhi * cPsi - cPhi * sPsi;
            this[1, 1] = sTheta * sPhi * sPsi + cPhi * cPsi;
            this[1, 2] = cTheta * sPhi;

            this[2, 0] = sTheta * cPhi * cPsi + sPhi * sPsi;
            this[2, 1] = sTheta * cPhi * sPsi - sPhi * cPsi;
            this[2, 2] = cTheta * cPhi;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// SetCanonical: This method sets the Euler Angles of the rotation matrix.
        /// </summary>
        /// <param name="eulerAngles">
        /// The Euler angles.
        /// </param>
        /// <remarks>
        /// This method sets the values of the EulerRotation so that the angles are
        /// ordered as phi, theta and psi. Note that this method checks the bounds
        /// of the eulerAngles array and if the array is not of size 3, an
        /// IndexOutOfRangeException is thrown.
        /// </remarks>
        public void SetCanonical(double[] eulerAngles)
        {
            if (eulerAngles.Length != 3)
                throw new IndexOutOfRangeException("Dimension of Euler angle array must be 3");

            for (int i = 0; i < 3; i++)
            {
                _eulerAngles[i] = eulerAngles[i];
            }
            SetData();
        }
        #endregion Public Methods

        #region Data

        /// <summary>
        ///     Euler angle member.
        /// </summary>
        private double[] _eulerAngles;

        #endregion Data

        #region Serialization

        /// <summary>
        ///     This method deserializes the [access] properties of an object using
        ///     the arguement reader.
        /// </summary>
        /// <param name="reader">
        ///     The reader used in the deserialization process.
        /// </param>
        override public void DeserializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            System.Collections.Generic.List<double> angles = new System.Collections.Generic.List<double>();
            // The angles are replaced only when exactly three values are read. The matrix entries
            // are not recomputed here, so they must come from the base members restored earlier.
            if (reader.ReadValueCollection("eulerAngles", angles))
            {
                if (3 == angles.Count)
                    _eulerAngles = angles.ToArray();
            }
        }

        /// <summary>
        ///     This method serializes the [access] properties of an object using
        ///     the arguement writer.
        /// </summary>
        /// <param name="writer">
        ///     The writer used in the serialization process.
        /// </param>
        override public void SerializeSimpleTypeMembers(FenleLio.Framework.IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // The key "eulerAngles" must match the key read in DeserializeSimpleTypeMembers.
            writer.WriteValueCollection("eulerAngles", _eulerAngles);
        }

        #endregion Serialization
    }
}
