using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Create, manipulate, and query small sets of data representing load RAOS.
	/// Most loads are forces or moments (torques) on cross sections.
	/// Normalized pressures on panels are computed, however.
	/// </summary>
	public class RAOLoadDataSet : RAODataSet, IEquatable<RAOLoadDataSet>, 
                                    IDifferentiableRAO<RAOLoadDataSet>, ICopyable<RAOLoadDataSet>
	{
		LoadType _loadType;
		int _loadAxis;
		CutType _plane;
		double _planeConstant;

		#region Constructors

        /// <summary>
        /// Creates an instance of RAOLoadDataSet with default values for all fields.
        /// Trying to use a default instance for computation will likely result in a fault.
        /// </summary>
        public RAOLoadDataSet() : base()
		{
			// Axis 0 means the x axis, per the constructor documentation.
			_loadAxis = 0;
			_plane = CutType.Longitudinal;
			_planeConstant = 0.0;
			_loadType = LoadType.Force;
		}

		/// <summary>
		/// Instantiates and RAOLoadDataSet class from the given parameters.
		/// </summary>
		/// <param name="loadType">string giving the load type as defined in RAOLoadDataSet.LoadType</param>
		/// <param name="loadAxis">int 0 for x, 1 for y, 2 for z axis</param>
		/// <param name="plane">string giving the cut plane (axis of revolution) as defined in RAOLoadDataSet.CutType</param>
		/// <param name="planeConstant">double giving the coordinate location of the cut plane</param>
		/// <param name="omegas">List of double</param>
		/// <param name="rao">List of Complex</param>
		public RAOLoadDataSet(LoadType loadType, int loadAxis, CutType plane, double planeConstant,
                              double shipHeading, double shipSpeed,
                              IList<double> omegas, IList<Complex> rao) : base(shipHeading, shipSpeed, omegas, rao)
		{
			_loadType = loadType;
			_loadAxis = loadAxis;
			_plane = plane;
			_planeConstant = planeConstant;
		}

		/// <summary>
		/// Instantiates and RAOLoadDataSet class from the given parameters.
		/// </summary>
		/// <param name="loadType">string giving the load type as defined in RAOLoadDataSet.LoadType</param>
		/// <param name="loadAxis">int 0 for x, 1 for y, 2 for z axis</param>
		/// <param name="plane">string giving the cut plane (axis of revolution) as defined in RAOLoadDataSet.CutType</param>
		/// <param name="planeConstant">double giving the coordinate location of the cut plane</param>
		/// <param name="rao">Dictionary mapping omega (double) to RAO (Complex)</param>
		public RAOLoadDataSet(LoadType loadType, int loadAxis, CutType plane, double planeConstant,
                              double shipHeading, double shipSpeed, IDictionary<double,Complex> rao) : base(shipHeading, shipSpeed, rao)
		{
			_loadType = loadType;
			_loadAxis = loadAxis;
			_plane = plane;
			_planeConstant = planeConstant;
		}

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public RAOLoadDataSet(RAOLoadDataSet other)
        {
            // The copy constructor runs the base default constructor before Copy, so every field
            // ends up set from other.
            Copy(other);
        }

        /// <summary>
        /// Copy this instance from another
        /// </summary>
        /// <param name="other"></param>
        public void Copy(RAOLoadDataSet other)
        {
            // Copies the heading, speed and RAO values held by the base set first; only the four
            // load settings are copied here.
            base.Copy(other);
            _loadAxis = other.LoadAxis;
            _loadType = other.TypeOfLoad;
            _plane = other.TypeOfCut;
            _planeConstant = other.PositionOfCut;
        }

		#endregion

		/// <summary>
		/// Compute the derivative (w.r.t. omega) version of this RAO.
		/// </summary>
		/// <param name="order">Order of the derivative approximation.</param>
		/// <returns>A derivative version of this load dataset</returns>
        private RAOLoadDataSet Derivative(int order)
        {
            IDictionary<double,Complex> raoDict = new Dictionary<double,Complex>();
            // The derivative values replace the empty dictionary created above; the new dictionary
            // from this call is the one used.
            raoDict = ComputeDerivative(order);

            // The derivative set keeps this set's load type, axis, cut plane, cut position,
            // heading and speed, so it compares equal to this set under Equals.
            RAOLoadDataSet derivative = new RAOLoadDataSet(_loadType, _loadAxis, _plane, _planeConstant,
                                              Heading, Speed, raoDict);
            return derivative;
		}


		/// <summary>
		/// Gets the value of _loadType.
		/// </summary>
		public LoadType TypeOfLoad { get { return _loadType; } }

        /// <summary>
        /// Gets the value of _loadAxis.
        /// </summary>
        public int LoadAxis { get { return _loadAxis; } }

		/// <summary>
		/// Gets the value of _plane.
		/// </summary>
		public CutType TypeOfCut { get { return _plane; } }

		/// <summary>
		/// Gets the value of _planeConstant.
		/// </summary>
		public double PositionOfCut { get { return _planeConstant; } }

        /// <summary>
        /// Returns true if this instance is the same as other.
        /// </summary>
        /// <remarks>
        /// This function does not perform a consistency check on the values in RAO.
        /// </remarks>
        /// <param name="other"></param>
        /// <returns></returns>
        public Boolean Equals(RAOLoadDataSet other)
        {
            // A null other is never equal, so callers can pass null without a check.
            if (other is null)
            {
                return false;
            }

            // Equality uses only the settings, never the frequencies or RAO values, so two sets
            // with different data but the same heading, speed, cut and load compare equal.
            if (LoadAxis == other.LoadAxis &&
                        PositionOfCut == other.PositionOfCut &&
                        Heading == other.Heading &&
                        Speed == other.Speed &&
                        TypeOfCut == other.TypeOfCut &&
                        TypeOfLoad == other.TypeOfLoad &&
                        TypeOfMotion == other.TypeOfMotion)
            {
                return true;
            }
            else
            {
                return false;
            }
                
        }

        /// <summary>
        /// Explicit interface members forward to the public methods so both call paths behave the
        /// same.
        /// </summary>
        Boolean IEquatable<RAOLoadDataSet>.Equals(RAOLoadDataSet other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Derivative is private here, so callers reach it only through IDifferentiableRAO, as the
        /// comparer does.
        /// </summary>
        RAOLoadDataSet IDifferentiableRAO<RAOLoadDataSet>.Derivative(int order)
        {
            return Derivative(order);
        }

        void ICopyable<RAOLoadDataSet>.Copy(RAOLoadDataSet other)
        {
            Copy(other);
        }


        public override string ToString()
        {
            // Appends the load settings to the base text; the base part comes first.
            return base.ToString() + " Load Type: " + _loadType.ToString() + " Load Axis: " + _loadAxis.ToString() + " Cut type: " + _plane.ToString() + " Plane Constant: " + _planeConstant.ToString();
        }

	}
}
