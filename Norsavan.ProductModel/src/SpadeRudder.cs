using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel;

/// <summary>
/// SpadeRudder is a derivative of a control surface with a stool described by twho points, the
/// root fwd and root aft.  The c/4 line is a straight line from the root c/4 point to the tip c/4 point.
/// The stool is fixed, that is, its planform area is independent of the c angle (alpha?).
/// </summary>
[TypeConverter(typeof(SortedGlobalizedObjectConverter))]
public class SpadeRudder : ControlSurfaceBase, IControlSurface
{
   #region Fields

   // The stool and blade outline points, set by CreateMesh from the quarter-chord points.
   private Point3DVal _stoolRootFwdPoint;
   private Point3DVal _stoolRootAftPoint;
   private Point3DVal _rootFwdPoint;
   private Point3DVal _rootAftPoint;
   private Point3DVal _tipFwdPoint;
   private Point3DVal _tipAftPoint;
   // True when the meshes must be rebuilt.
   private bool _updateMesh;
   // The triangle through the root, midspan and tip quarter-chord points.
   private Mesh _quarterChrdMesh;

   #endregion Fields

   #region Constructors

   /// <summary>
   /// Creates a default <see cref="SpadeRudder"/>.
   /// </summary>
   public SpadeRudder() : base()
   {
      // All six outline points start at the default point; CreateMesh overwrites them from the
      // quarter-chord points.
      _stoolRootFwdPoint = new Point3DVal();
      _stoolRootAftPoint = new Point3DVal();
      _rootFwdPoint = new Point3DVal();
      _rootAftPoint = new Point3DVal();
      _tipFwdPoint = new Point3DVal();
      _tipAftPoint = new Point3DVal();
      // Marks the mesh as needing a rebuild; the quarter-chord mesh is built on the first
      // CreateMesh call.
      _updateMesh = true;
      _quarterChrdMesh = null;
   }

   /// <summary>
   /// Creates a <see cref="SpadeRudder"/> with the given <see cref="ControlSurfaceTipType"/>.
   /// </summary>
   /// <param name="tipType">The type of tip of the control surface.</param>
   /// <remarks>
   /// <para><strong>Change Log:</strong> 3.1.4</para>
   /// <list type="bullet">
   /// <item>Updated min/max values for control surface parameters.</item>
   /// </list> 
   /// </remarks>
   public SpadeRudder(ControlSurfaceTipType tipType) : base()
   {
      // The tip type is set before the points; the remaining setup is the same as in the default
      // constructor.
      this.TipType = tipType;

      _stoolRootFwdPoint = new Point3DVal();
      _stoolRootAftPoint = new Point3DVal();
      _rootFwdPoint = new Point3DVal();
      _rootAftPoint = new Point3DVal();
      _tipFwdPoint = new Point3DVal();
      _tipAftPoint = new Point3DVal();
      _updateMesh = true;
      _quarterChrdMesh = null;
   }

   /// <summary>
   /// Creates a <see cref="SpadeRudder"/> with the given <see cref="ControlSurfaceTipType"/> and
   /// <see cref="IActuator"/>.
   /// </summary>
   /// <param name="tipType">The type of tip of the control surface.</param>
   /// <param name="actuator">The actuator which controls the control surface.</param>
   ///<remarks>
   /// <para><strong>Change Log:</strong> 3.1.4</para>
   /// <list type="bullet">
   /// <item>Updated min/max values for control surface parameters.</item>
   /// </list> 
   ///</remarks>
   public SpadeRudder(ControlSurfaceTipType tipType, IActuator actuator) : base(actuator)
   {
      // The actuator is handed to the base class; the rest matches the other constructors.
      this.TipType = tipType;

      _stoolRootFwdPoint = new Point3DVal();
      _stoolRootAftPoint = new Point3DVal();
      _rootFwdPoint = new Point3DVal();
      _rootAftPoint = new Point3DVal();
      _tipFwdPoint = new Point3DVal();
      _tipAftPoint = new Point3DVal();
      _updateMesh = true;
      _quarterChrdMesh = null;
   }

   #endregion Constructors

   #region Properties

   /// <summary>
   /// Calculates <code> StoolHeight * RootChord </code>
   /// </summary>
   [Unit(DerivedDimension.Area)]
   [TypeConverter(typeof(UnitConverter))]
   [DisplayName("Fixed Planform Area")]
   [Category("Control Surface Parameters")]
   [Description("The area of the stool of the spade rudder, Stool Height * Root Chord Length.")]
   [PropertyOrder(100)]
   public override double FixedPlanformArea => StoolHeight * RootChord;

#endregion

   #region miscellaneous

   /// <summary>
   /// Deserialize the content of deriving element problem members.
   /// </summary>
   /// <param name="reader">
   /// An instance of 'IFenleLioSimpleTypeReader', the concrete
   /// implementation of the 'FenleLio' domain-specific reader.
   /// </param>
   public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
   {
      // The outline points read here are overwritten by CreateMesh in PostDeserialize, which
      // rebuilds them from the quarter-chord points.
      base.DeserializeSimpleTypeMembers(reader);

      if (reader.ReadValue("RootFwdPoint", out Point3DVal pt))
      {
         _rootFwdPoint = pt;
      }

      if (reader.ReadValue("RootAftPoint", out pt))
      {
         _rootAftPoint = pt;
      }

      if (reader.ReadValue("TipFwdPoint", out pt))
      {
         _tipFwdPoint = pt;
      }

      if (reader.ReadValue("TipAftPoint", out pt))
      {
         _tipAftPoint = pt;
      }

      if (reader.ReadValue("StoolRootFwdPoint", out pt))
      {
         _stoolRootFwdPoint = pt;
      }

      if (reader.ReadValue("StoolRootAftPoint", out pt))
      {
         _stoolRootAftPoint = pt;
      }
   }

   /// <summary>
   /// Post deserialization operations.
   /// </summary>
   [NoPrePostDeserialize]
   public override void PostDeserialize()
   {
      base.PostDeserialize();
      // The mesh is rebuilt after loading so the faces and analysis mesh match the loaded
      // parameters.
      CreateMesh();
   }

   /// <summary>
   /// Serialize the content of deriving class-specific data.
   /// </summary>
   /// <param name="writer">
   /// An instance of 'IFenleLioSimpleTypeWriter', the concrete
   /// implementation of the 'FenleLio' domain-specific writer.
   /// </param>
   public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
   {
      base.SerializeSimpleTypeMembers(writer);

      writer.WriteValue("RootFwdPoint", _rootFwdPoint);
      writer.WriteValue("RootAftPoint", _rootAftPoint);
      writer.WriteValue("TipFwdPoint", _tipFwdPoint);
      writer.WriteValue("TipAftPoint", _tipAftPoint);
      writer.WriteValue("StoolRootFwdPoint", _stoolRootFwdPoint);
      writer.WriteValue("StoolRootAftPoint", _stoolRootAftPoint);
   }
   #endregion miscellaneous

   ///<inheritdoc/>
   public override double AreaSubmergedRatio(IWaveSystem environment, IAxis2Placement controlSurfaceToWorld, 
      out Point3DVal worldVelocityPoint)
   {
      // Starts at the default point and is replaced below in both branches.
      worldVelocityPoint = new Point3DVal();

      // cartesian coordinates relative to ship
      if (AnalysisMesh == null)
      {
         // This builds both the quarter-chord mesh and the analysis mesh that are used below.
         CreateMesh();
      }

      // now on to determining % submerged...
      AnalysisMesh mesh = new(_quarterChrdMesh!, null);
     
      // entails putting the mesh in the world coordinate system
      mesh.TransformToWorldCoordinates(controlSurfaceToWorld.Value);

      // use the quarter chord mesh for computing area...
      mesh.ComputeAnalysisData(environment, false, true);
      // An infinite Max on any axis is treated as meaning no free-surface crossing was found on
      // the quarter-chord line.
      Extent3d freeSrfExtent = mesh.GetFreeSrfExtent(CoordinateFrame.World);

      if (!double.IsInfinity(freeSrfExtent.Max.X) && !double.IsInfinity(freeSrfExtent.Max.Y) &&
         !double.IsInfinity(freeSrfExtent.Max.Z))
      {
         // Halves the sum of the tip quarter-chord point and the free-surface extent maximum,
         // giving their midpoint. For example, a tip at Z -4 and a surface point at Z 0 give Z -2.
         Point3DVal pt = freeSrfExtent.Max;
         Point3DVal cp = controlSurfaceToWorld.TransformPoint(TipQuarterChordPoint);
         Point3DVal pt2 = new(cp.X + pt.X, cp.Y + pt.Y, cp.Z + pt.Z);
         worldVelocityPoint = pt2.ScalarMultiply(0.5);
      }
      else
      {
         // With no usable crossing, the world position of the midspan quarter-chord point is used
         // instead.
         worldVelocityPoint = controlSurfaceToWorld.TransformPoint(MidspanQuarterChordPoint);
      }

      // compute overall wetted area to find submerged area ratio
      AnalysisMesh.TransformToWorldCoordinates(controlSurfaceToWorld.Value);
      // The full rudder mesh is placed in world coordinates and wetted here, separately from the
      // quarter-chord mesh.
      AnalysisMesh.ComputeAnalysisData(environment, false, true);
      AnalysisMesh.IntegrateWetSurface(CoordinateFrame.World, out double pSubmergedArea, out _, out _);

      // The denominator is the blade area plus the stool area; it is zero if both areas are zero.
      return pSubmergedArea / 
         (PlanformArea + FixedPlanformArea);
   }

   ///<inheritdoc/>
   public override bool CreateMesh()
   {
      // Setting the flag just before testing it means the mesh is always rebuilt, and the final
      // false is never reached.
      _updateMesh = true;

      if (_updateMesh)
      {
         // A single triangle through the root, midspan and tip quarter-chord points, used in
         // AreaSubmergedRatio to find where the free surface crosses.
         _quarterChrdMesh = new Mesh(new Point3DVal[] { RootQuarterChordPoint, MidspanQuarterChordPoint,
            TipQuarterChordPoint }, new List<int>[] { new() { 0, 1, 2 } });

         Mesh? spade = null, stool = null;
         // The stock sits at 25% of the chord, so a quarter of the chord lies forward of the stock
         // and three quarters lie aft.
         double rudderStockPercentOfChord = 0.25;

         CreateSpaceRudderFaces(rudderStockPercentOfChord, out spade, out stool);

         // The toe rotation is about Z and is applied to both meshes so the stool stays joined to
         // the blade.
         if (ToeAngle != 0)
         {
            Transformation trnfrm = new();
            trnfrm.RotateAboutAxis(this.ToeAngle, Vector3DVal.UnitZ);
            spade!.Transform(trnfrm);
            stool!.Transform(trnfrm);
         }

         if (spade == null && stool == null)
         {
            return false;
         }

         // Old faces are cleared before new ones are added, so repeated rebuilds do not pile up
         // faces.
         _brep.Destroy();

         IFace result = _brep.CreateFaceFromSurface(spade);
         IFace parent = _brep.CreateFaceFromSurface(stool);

         // add attributes
         ((IAttributedPersistable)result).AddAttribute(new DynamicTransformInstanceAttribute(FaceDynamicTransformType.Parent));
         ((IAttributedPersistable)parent).AddAttribute(new DynamicTransformInstanceAttribute(FaceDynamicTransformType.Child));

         OnGeometryChanged();
         // The analysis mesh is rebuilt from the new faces, after the geometry-changed
         // notification.
         _analysisMesh = new AnalysisMesh(_brep, null);
         return true;
      }

      return false;
   }

   void CreateSpaceRudderFaces(double rudderStockPercentOfChord, out Mesh spade, out Mesh stool)
   {
      spade = new Mesh();
      stool = new Mesh();

      // now adjust the quarter chord mesh points by the rsbuf for form the root fwd point
      this._rootFwdPoint = new Point3DVal(RootQuarterChordPoint.X + rudderStockPercentOfChord * RootChord,
          RootQuarterChordPoint.Y, RootQuarterChordPoint.Z);
      // With a stock fraction of 0.25 and a root chord of 4, the forward point is 1 ahead of the
      // quarter chord and the aft point is 3 behind it.
      this._rootAftPoint = new Point3DVal(RootQuarterChordPoint.X + (rudderStockPercentOfChord - 1) * RootChord,
      RootQuarterChordPoint.Y, RootQuarterChordPoint.Z);

      // do the same for the tip.  This should produce an extruded trapezoid
      this._tipFwdPoint = new Point3DVal(TipQuarterChordPoint.X + rudderStockPercentOfChord * TipChord,
          TipQuarterChordPoint.Y, TipQuarterChordPoint.Z);
      this._tipAftPoint = new Point3DVal(TipQuarterChordPoint.X + (rudderStockPercentOfChord - 1) * TipChord,
      TipQuarterChordPoint.Y, TipQuarterChordPoint.Z);

      // compute the stool root fwd/aft point
      double stkpct = StoolHeight / Span;
      this._stoolRootFwdPoint = new Point3DVal(RootQuarterChordPoint.X + rudderStockPercentOfChord * RootChord, 
         RootQuarterChordPoint.Y + stkpct * (RootQuarterChordPoint.Y - TipQuarterChordPoint.Y),
         RootQuarterChordPoint.Z + stkpct * (RootQuarterChordPoint.Z - TipQuarterChordPoint.Z));
      this._stoolRootAftPoint = new Point3DVal(RootQuarterChordPoint.X + (rudderStockPercentOfChord - 1) * RootChord,
         RootQuarterChordPoint.Y + stkpct * (RootQuarterChordPoint.Y - TipQuarterChordPoint.Y),
         RootQuarterChordPoint.Z + stkpct * (RootQuarterChordPoint.Z - TipQuarterChordPoint.Z));

      // add a vertex at the quarter chord midspan point for all faces
      spade.AddVertex(QuarterChordMidspanPoint);

      // define the spade's geometry
      // root fwd, root aft, tip aft, tip fwd, stool root fwd, stool root aft
      spade.AddVertex(_rootFwdPoint);
      // The face indices below rely on this order: 0 is the midspan point, then 1 root fwd, 2 root
      // aft, 3 tip aft, 4 tip fwd, 5 stool fwd and 6 stool aft.
      spade.AddVertex(_rootAftPoint);
      spade.AddVertex(_tipAftPoint);
      spade.AddVertex(_tipFwdPoint);
      spade.AddVertex(_stoolRootFwdPoint);
      spade.AddVertex(_stoolRootAftPoint);

      // create the triangular faces
      // root
      spade.AddFaceList(new List<int> { 1, 0, 2 });

      // tip
      spade.AddFaceList(new List<int> { 2, 0, 3 });

      // fwd
      spade.AddFaceList(new List<int> { 3, 0, 4 });

      // aft
      spade.AddFaceList(new List<int> { 4, 0, 1 });

      // now for the stool case, assuming a stool height of greater than zero...
      List<List<int>> stoolPatch = new();
      // When the stool height is zero, the stool stays an empty mesh rather than null.
      if (!MathUtil.IsZero(StoolHeight))
      {
         // from the root fwd and tip points, add the appropriate order for 2 faces
         stoolPatch.Add(new() { 5, 1, 6 });

         // The two triangles span the stool fwd and aft points and the root fwd and aft points,
         // sharing the blade's vertex list.
         stoolPatch.Add(new() { 6, 1, 2 });

         // create the stool mesh
         stool = new Mesh(spade.Vertices, stoolPatch);
      }
   }
}
