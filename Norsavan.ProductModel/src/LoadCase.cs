using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Group together loads that pertain to stability calcs. Most likely other load cases.
	/// They must position free surface effects so that their state can be determined.
	/// For load cases where the condition can be determined on altered criteria (e.g. for displacement loadcases), 
	/// this too should be specific to a loadcase!
	/// </summary>
	[PersistableEntity ("F4278396-A2C8-4453-893A-09F4203A9CDE", "{D53BEDA3-F26B-4ff9-B374-F905187B94A2}")]
	[PersistableVersion (1, 1, 1)]
	public class LoadCase : PersistableBase, ILoadCase
	{
		/// <summary>
		/// Each *Var field holds one of two quantities, chosen by its flag. When a flag is set, the
		/// field is a load: mass, LCG or TCG. When it is clear, the field is a fixed condition:
		/// sinkage, trim or heel.
		/// </summary>
		private double _vcg;
		private double _heaveVar;
		private bool _bMassSet;
		private double _trimVar;
		private bool _bLCGSet;
		private double _heelVar;
		private bool _bTCGSet;
		private string _name;

		/// <summary>
		/// Empty Constructor
		/// </summary>
		public LoadCase ()
		{
			_vcg = 0.0;
			_heaveVar = 0.0;
			_trimVar = 0.0;
			_heelVar = 0.0;
			_bMassSet = false;
			_bLCGSet = false;
			_bTCGSet = false;
			_name = String.Empty;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="other">Load case to copy from</param>
		public LoadCase (LoadCase other)
		{
			// Only the stored fields are copied. Persistable base state such as the ID is not.
			_vcg = other.VCG;
			_heaveVar = other.HeaveVar;
			_bMassSet = other.BMassSet;
			_trimVar = other.TrimVar;
			_bLCGSet = other.BLcgSet;
			_heelVar = other.HeelVar;
			_bTCGSet = other.BTcgSet;
			_name = other.Name;
		}

        /// <summary>
        /// Constructor from components
        /// </summary>
        public LoadCase(double vcg, double heaveVar, bool bMassSet, double trimVar, bool bLcgSet, double heelVar, bool bTcgSet, string name) {
            _vcg = vcg;
            _heaveVar = heaveVar;
            _bMassSet = bMassSet;
            _trimVar = trimVar;
            _bLCGSet = bLcgSet;
            _heelVar = heelVar;
            _bTCGSet = bTcgSet;
            _name = name;
        }

        /// <summary>
        /// Constructor from the vessel's center of mass and mass.
        /// </summary>
        /// <param name="cg">Vessel's CG</param>
        /// <param name="mass">Vessel's Mass</param>
        /// <param name="name">Name of load case.</param>
        public LoadCase(Point3DVal cg, double mass, string name)
        {
            _vcg = cg.Z;
            // Setting all three flags makes every Var a load, so mass and CG are given and
            // sinkage, trim and heel stay free.
            _heaveVar = mass;
            _bMassSet = true;
            _bLCGSet = true;
            _trimVar = cg.X;
            _bTCGSet = true;
            _heelVar = cg.Y;
            _name = name;
        }



		#region ILoadCase Members

		/// <summary>
		/// Add a load to the load case. Not supported by this type of load case.
		/// </summary>
		/// <param name="load">The new load.</param>
		/// <returns><c>true</c> if successfull, <c>false</c> if not.</returns>
		public bool AddLoad (ILoad load)
		{
			// This load case holds no load objects, so adding or removing loads always throws
			// instead of returning false.
			throw new Exception ("Loads cannot be added to this type of load case");
		}

		/// <summary>
		/// Remove a load from the load case. Not supported by this type of load case.
		/// </summary>
		/// <param name="load">The load to remove.</param>
		/// <returns><c>true</c> if successfull, <c>false</c> if not.</returns>
		public bool RemoveLoad (ILoad load)
		{
			throw new Exception ("Loads cannot be removed from this type of load case");
		}

		/// <summary>
		/// Get conditions on degrees of freedom imposed by this load case.
		/// </summary>
		/// <returns>True if fixed, false otherwise</returns>
		public IList<bool> GetDegreesOfFreedom ()
		{
			// The slots follow the state order used in GetInitialStateVector: x, y, heave, heel,
			// trim, yaw. A true value marks that slot as driven by a specified load.
			return new [] { false, false, _bMassSet, _bTCGSet, _bLCGSet, false };
		}

		/// <summary>
		/// Get the total center of mass of all the loads in the load case, assuming the
		/// vessel is level. For now, hull only!
		/// </summary>
		/// <param name="concept">Fundemental properties of vessel.</param>
		/// <returns>Combined load center of mass.</returns>
		public Vector3DVal GetCenterOfMass (IConcept concept)
		{
			Vector3DVal rc = new Vector3DVal ();

			Vector3DVal kmoff = new Vector3DVal (0.0, 0.0, _vcg);
			// Unlike InitialCenterOfMass, an LCG or TCG that is not set falls back to the
			// concept's centre of mass instead of zero.
			Vector3DVal cg = new Vector3DVal (_bLCGSet ? _trimVar : concept.CenterOfMass.X, 0.0, 0.0);

			cg += new Vector3DVal (0.0, _bTCGSet ? _heelVar : concept.CenterOfMass.Y, 0.0);

			rc += kmoff + cg;	// Could add fixed offsets for KG, LCG, TCG

			return rc;
		}

		/// <summary>
		/// Get the initial state vector offset of the load case relative to total mass,
		/// assuming upright and level asssembly. This total mass should comes from the concept,
		/// which may scale the point masses to suit machine geometry.
		/// </summary>
		/// <returns>
		/// The initial state offset of load case. This consists of two parts: (1) For fixed "degrees of freedom"
		/// it is the offset of the load problem pertaining to the center of mass of the system; (2) for
		/// variable degrees of freedom, it is the offset pertaining to the fixed coordinate system. Note
		/// that it does not need to know the loads in the load case, as calculation is based on the total
		/// center of mass and the known "direction" of the load case.
		/// </returns>
		public IList<double> GetInitialStateVector ()
		{
			return GetInitialStateVector (new Vector3DVal (InitialCenterOfMass));
		}

		/// <summary>
		/// Get the offset in state defined by this load case (i.e. as specifed by its components).
		/// </summary>
		/// <param name="centerOfMass">Location of center of mass.</param>
		/// <returns>Offset in state as a function of the specified center of mass.</returns>
		public IList<double> GetInitialStateVector (Point3DVal centerOfMass)
		{
			return GetInitialStateVector (new Vector3DVal (centerOfMass));
		}

		/// <summary>
		/// Get the offset in state defined by this load case (i.e. as specifed by its components).
		/// </summary>
		/// <param name="centerOfMass">Location of center of mass.</param>
		/// <returns>Offset in state as a function of the specified center of mass.</returns>
		public IList<double> GetInitialStateVector (Vector3DVal centerOfMass)
		{
			// Slots 0 and 1 give the CG offset to apply when LCG or TCG are set. Slot 2 gives the
			// heave offset when sinkage is fixed. Slots 3 and 4 give the fixed heel and trim
			// angles. For example, with the mass set and a CG Z of 2.0, slot 2 is 0.0.
			double[] initialState = new [] {
				_bLCGSet ? _trimVar - centerOfMass.X : 0.0,
				_bTCGSet ? _heelVar - centerOfMass.Y : 0.0,
				_bMassSet ? 0.0 : centerOfMass.Z - _heaveVar,
				_bTCGSet ? 0.0 : _heelVar,
				_bLCGSet ? 0.0 : _trimVar,
				0.0
			};
			return initialState;
		}

		/// <summary>
		/// Determines if the load case is fixed.
		/// </summary>
		/// <returns><c>true</c> if load case is fixed; otherwise, <c>false</c>.</returns>
		public bool IsFixed
		{
			get {
				// IsFixed is true only when no flag is set, meaning sinkage, trim and heel are all
				// prescribed.
				return (!_bMassSet && !_bLCGSet && !_bTCGSet);
			} 
		}

		/// <summary>
		/// Determines if the Mass is fixed.
		/// </summary>
		/// <value><c>true</c> if b mass set; otherwise, <c>false</c>.</value>
		public bool BMassSet {
			get {
				return _bMassSet;
			}
		}

		/// <summary>
		/// Determines if Lcg is fixed.
		/// </summary>
		/// <value><c>true</c> if b LCG set; otherwise, <c>false</c>.</value>
		public bool BLcgSet {
			get {
				return _bLCGSet;
			}
		}

		/// <summary>
		/// Determines if Tcg is fixed.
		/// </summary>
		/// <value><c>true</c> if b TCG set; otherwise, <c>false</c>.</value>
		public bool BTcgSet {
			get {
				return _bTCGSet;
			}
		}

		/// <summary>
		/// Reports name of load case
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Variable vertical center of gravity (mm.)
		/// </summary>
		/// <value>The vertical center of gravity position.</value>
		public double VCG {
			get { return _vcg; }
		}

		/// <summary>
		/// Variable heave value depending on set flags (Mass (kg.) or Sinkage (mm.).)
		/// </summary>
		/// <value>The variable heave value.</value>
		public double HeaveVar {
			get { return _heaveVar; }
		}

		/// <summary>
		/// Variable trim value depending on set flags (LCG (mm.) or trim (radians)).
		/// </summary>
		/// <value>The variable trim value.</value>
		public double TrimVar {
			get { return _trimVar; }
		}

		/// <summary>
		/// Variable heel value depending on set flags (TCG (mm.) or heel (radians)).
		/// </summary>
		/// <value>The variable heel value.</value>
		public double HeelVar {
			get { return _heelVar; }
		}

		/// <summary>
		/// Fixed loads (non-fluid).
		/// </summary>
		/// <value>A collection of fixed loads.</value>
		public IEnumerable<ILoad> FixedLoads
		{
			get { return null; }
		}

		/// <summary>
		/// Fluid loads.
		/// </summary>
		/// <value>A collection of fluid loads.</value>
		public IEnumerable<IFluidLoad> FluidLoads
		{
			get { return null; }
		}


		/// <summary>
		/// Get the free surface type
		/// </summary>
		/// <returns>Free surface type</returns>
		public LoadCaseFreeSurfaceType GetFreeSurfaceType()
		{
			return LoadCaseFreeSurfaceType.None;
		}

		/// <summary>
		/// Free surface moment in x an y, scaled by mass.
		/// </summary>
		/// <returns>moments</returns>
		public Vector2DVal GetVirtualFreeSurfaceMoment()
		{
			return new Vector2DVal (0.0, 0.0);
		}

		/// <summary>
		/// Total mass of the loads of the load case, assuming the vessel is
		/// at upright atnd level equilibrium.
		/// </summary>
		/// <returns>Combined mass of loads</returns>
		public double InitialMass {
			// When sinkage is fixed this returns 0. The setter discards its value, so the
			// analysis's assignment does not change it.
			get { return _bMassSet ? _heaveVar : 0.0; }
			set {
			}
		}

		/// <summary>
		/// The total center of mass of all the loads in the load case, assuming the
		/// vessel is level at its free stable trim.
		/// </summary>
		/// <returns>Combined load center of mass.</returns>
		public Point3DVal InitialCenterOfMass {
			get {
				Vector3DVal rc = new Vector3DVal ();

				Vector3DVal kmoff = new Vector3DVal (0.0, 0.0, _vcg);
				// When LCG or TCG is not set, the corresponding coordinate is 0. The setter is a
				// no-op, so the projected CG written by the analysis does not persist here.
				Vector3DVal cg = new Vector3DVal (_bLCGSet ? _trimVar : 0.0, 0.0, 0.0);

				cg += new Vector3DVal (0.0, _bTCGSet ? _heelVar : 0.0, 0.0);

				rc += kmoff + cg;	// Could add fixed offsets for KG, LCG, TCG
				return new Point3DVal (rc);
			}
			set {
			}
		}

		/// <summary>
		/// Apparent mass. In this case simply init mass, as loads are 
		/// fixed relative to body.
		/// </summary>
		/// <param name="placement">Not applicable.</param>
		/// <returns>The initial mass.</returns>
		public double GetMass (IAxis2Placement placement)
		{
			return InitialMass; // Placement does not matter. For now, hull masses only as well.
		}

		/// <summary>
		/// Apparent center of mass. In this case simply the initial cg, as the 
		/// loads are fixed relative to the body.
		/// </summary>
		/// <param name="placement">Not used.</param>
		/// <returns>Apparent mass at CG.</returns>
		public Point3DVal GetCenterOfMass (IAxis2Placement placement)
		{
			return InitialCenterOfMass; // For now, hull loads only. Placement does not matter.
		}

		/// <summary>
		/// Test if heel is fixed.
		/// </summary>
		/// <returns>True if heel is a specified load. False if it is a specified condition, and therefore treated as a constraint rather than a load.</returns>
		public bool HeelIsFixed
		{
			// The fixed-state properties are the inverse of the flags. A set TCG means heel is
			// free, and an unset TCG means HeelVar holds a fixed heel angle.
			get { return !_bTCGSet; }
		}

		/// <summary>
		/// Test if trim is fixed.
		/// </summary>
		/// <returns>True if trim is a specified load. False if it is a specified condition, and therefore treated as a constraint rather than a load.</returns>
		public bool TrimIsFixed
		{
			get { return !_bLCGSet; }
		}

		/// <summary>
		/// Test if sinkage is fixed.
		/// </summary>
		/// <returns>True if sinkage is a specified load. False if it is a specified condition, and therefore treated as a constraint rather than a load.</returns>
		public bool SinkageIsFixed
		{
			get { return !_bMassSet; }
		}

		/// <summary>
		/// Test if total mass is specified.
		/// </summary>
		/// <returns>True if total mass is specified as load. False if not specified.</returns>
		public bool TotalMassIsSpecified
		{
			get { return _bMassSet; }
		}

		/// <summary>
		/// Test if center of mass is fixed.
		/// </summary>
		/// <returns>True if center of mass is a specified load. False if it is a specified condition, and therefore treated as a constraint rather than a load.</returns>
		public bool TotalCenterOfMassIsSpecified
		{
			get { return  _bLCGSet || _bTCGSet; }
		}

		/// <summary>
		/// Test if VCG is spefified.
		/// </summary>
		/// <value><c>true</c> if VCG is specified; otherwise, <c>false</c>.</value>
		public bool HasVCG {
			// This is always true, so the analysis always keeps _vcg as the height of the centre
			// of mass.
			get { return true; }
		}

		/// <summary>
		/// Get initial sinkage of vessel.
		/// </summary>
		/// <returns>The initial sinkage.</returns>
		public double InitialSinkage
		{
			// The sinkage, trim and heel properties return 0 when the matching load flag is set,
			// because the Var then holds a load value and not an attitude.
			get { return _bMassSet ? 0.0 : _heaveVar; }
		}

		/// <summary>
		/// Get initial trim of vessel.
		/// </summary>
		/// <returns>The initial trim.</returns>
		public double InitialTrim
		{
			get { return _bLCGSet ? 0.0 : _trimVar; }
		}

		/// <summary>
		/// Get initial heel of vessel.
		/// </summary>
		/// <returns>The initial heel.</returns>
		public double InitialHeel
		{
			get { return _bTCGSet ? 0.0 : _heelVar; }
		}

		/// <summary>
		/// Initialize load case values.
		/// </summary>
		public void Initialize ()
		{
		}

		/// <summary>
		/// Get free surface moment in m-tonnes/body's longitudinal x and y.
		/// </summary>
		/// <param name="bodyToWorld">Body to world</param>
		/// <returns>Free surface moment</returns>
		public Vector2DVal GetFreeSurfaceMoment (IAxis2Placement bodyToWorld)
		{
			return new Vector2DVal (0.0, 0.0);
		}

		#endregion

		#region IPersistable Members

		/// <summary>
		/// Overridden. Append something to the end of the base class's serialized streams. Similarly,
		/// DeserializeSimpleTypeMembers is overridden to retrieve the extra items.
		/// </summary>
		/// <param name="writer">The writer into which the data for this object is written.</param>
		public override void SerializeSimpleTypeMembers (IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers (writer);
			writer.WriteValue ("Vcg", _vcg);
			writer.WriteValue ("HeaveVar", _heaveVar);
			writer.WriteValue ("BMassSet", _bMassSet);
			writer.WriteValue ("TrimVar", _trimVar);
			writer.WriteValue ("BLCGSet", _bLCGSet);
			writer.WriteValue ("HeelVar", _heelVar);
			writer.WriteValue ("BTCGSet", _bTCGSet);
			writer.WriteValue ("Name", _name);
		}


		/// <summary>
		/// Restore data members from serialized component.
		/// </summary>
		/// <param name="reader">The reader from which the data for this object is read.</param>
		public override void DeserializeSimpleTypeMembers (IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers (reader);

			// The read order matches SerializeSimpleTypeMembers.
			reader.ReadValue ("Vcg", out _vcg);
			reader.ReadValue ("HeaveVar", out _heaveVar);
			reader.ReadValue ("BMassSet", out _bMassSet);
			reader.ReadValue ("TrimVar", out _trimVar);
			reader.ReadValue ("BLCGSet", out _bLCGSet);
			reader.ReadValue ("HeelVar", out _heelVar);
			reader.ReadValue ("BTCGSet", out _bTCGSet);
			reader.ReadValue ("Name", out _name);
		}
		#endregion
	}
}
