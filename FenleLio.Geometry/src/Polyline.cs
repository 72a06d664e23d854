using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;

using protobuf = ProtoBuf;

namespace FenleLio.Geometry
{
  /// <summary>
  /// An ordered collection of vertices defining a parameterized <see cref="ICurve"/>.
  /// </summary>
  /// <remarks>
  /// <para>
  /// A polyline may define an open curve or a closed curve. Its vertices are of type
  /// <see cref="Point3DVal"/>. To close an open polyline, call the <see cref="Close"/>
  /// method.
  /// </para>
  /// <para>
  /// <see cref="ICurve"/> objects are parameterized to define position and direction on the curve.
  /// Each parameterization type supports a different way to interpret the parameter, such as
  /// as index (an integer sequence), arclen, or an arbitrary arrangement of monotonically increasing
  /// parameters.
  /// </para>
  /// </remarks>
  [Serializable]
  [protobuf.ProtoContractAttribute(UseProtoMembersOnly = true, ImplicitFields = protobuf.ImplicitFields.AllPublic, SkipConstructor = false)]
  public class Polyline : GeometryImpl, IPolyline
  {
    bool _propagateVertexEvents;
    List<Point3DVal> _vertexList;
    List<double> _parameterList;
    ParameterizationType _parameterizationType;

    ////////////////////////////////////////////////////////////////
    // Constructors
    ////////////////////////////////////////////////////////////////

    /// <summary>
    /// Initializes an empty <see cref="Polyline"/> with a parameterization type of
    /// <see cref="ParameterizationType.Index"/>.
    /// This constructor is provided for Deserialization and is of
    /// debatable efficacy.
    /// </summary>
    public Polyline()
    {
      _propagateVertexEvents = true;
      _vertexList = new List<Point3DVal>();
      _parameterizationType = ParameterizationType.Index;
      _parameterList = new List<double>();
    }


    /// <summary>
    /// Initializes a new instance of a <see cref="Polyline"/> from a vertex list.
    /// The parameterization type is <see cref="ParameterizationType.Index"/> and the
    /// parameter space is derived as one-dimensional.  Another way to describe this
    /// is that the inter-vertex spacing is defined by a distance of one unit.
    /// </summary>
    /// <param name="vertices">A collection of <see cref="Point3DVal"/> objects outlining the polyline.</param>
    public Polyline( IEnumerable<Point3DVal> vertices )
    {
      if ( vertices == null )
      {
        throw new ArgumentNullException( "The vertices parameter cannot not be null." );
      }
      _propagateVertexEvents = true;
      _vertexList = new List<Point3DVal>( vertices );
      _parameterizationType = ParameterizationType.Index;
      _parameterList = new List<double>();
      UpdateParameterList();
    }

    /// <summary>
    /// Initializes a new, empty instance of a <see cref="Polyline"/>.
    /// The vertex parameterization is specified explicitly.
    /// </summary>
    /// <param name="parameterizationType">
    /// A variation defined by the <see cref="ParameterizationType"/> enumeration.
    /// </param>
    public Polyline( ParameterizationType parameterizationType )
    {
      _propagateVertexEvents = true;
      _vertexList = new List<Point3DVal>();
      _parameterizationType = parameterizationType;
      _parameterList = new List<double>();
    }

    /// <summary>
    /// Initializes a new instance of a <see cref="Polyline"/> from a vertex list.
    /// The vertex parameterization is specified explicitly.
    /// </summary>
    /// <param name="parameterizationType">
    /// A variation defined by the <see cref="ParameterizationType"/> enumeration.
    /// </param>
    /// <param name="vertices">
    /// A collection of vertices outlining the polyline. 
    /// </param>
    /// <param name="parametricValues">
    /// A monotonically increasing list of parameters, one for each vertex, defining the
    /// the <see cref="ICurve"/> when the parameterization is set to <see cref="ParameterizationType.Specified"/>.
    /// </param>
    public Polyline( ParameterizationType parameterizationType, IList<Point3DVal> vertices, IList<double> parametricValues )
    {
      // A Specified parameter list must be strictly increasing and hold one value per vertex. For
      // other types, parametricValues is ignored and may be null.
      if ( vertices == null )
      {
        throw new ArgumentNullException( "The vertices argument must not be null." );
      }
      if ( (parameterizationType == ParameterizationType.Specified) &&
           (parametricValues == null) )
      {
        throw new ArgumentNullException( "The parametric values argument cannot be null when the parameterization type is 'Specified'" );
      }
      if ( (parameterizationType == ParameterizationType.Specified) &&
           (vertices.Count != parametricValues.Count) )
      {
        throw new ArgumentException( "When the parameterization type is 'Specified', there must be the same number of vertices as there are parametric values." );
      }

      if ( ParameterizationType.Specified == parameterizationType )
      {
        for ( int i = 1; i < parametricValues.Count; ++i )
        {
          if ( parametricValues[i] <= parametricValues[i - 1] )
          {
            throw new ArgumentException( "When the parameterization type is 'Specified', the parametric values must be monotonically increasing." );
          }
        }
      }

      _propagateVertexEvents = true;
      _vertexList = new List<Point3DVal>( vertices );
      _parameterizationType = parameterizationType;
      if ( parameterizationType == ParameterizationType.Specified )
      {
        _parameterList = new List<double>( parametricValues );
      }
      else
      {
        _parameterList = new List<double>();
      }
      UpdateParameterList();
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Polyline"/> from another <see cref="IPolyline"/>
    /// instance.
    /// </summary>
    /// <param name="polyline"></param>
    public Polyline( IPolyline polyline )
    {
      _propagateVertexEvents = true;
      _vertexList = new List<Point3DVal>( polyline.Vertices );
      _parameterizationType = polyline.Parameterization;
      _parameterList = new List<double>( polyline.ParametricValues );
    }

    /// <summary>
    /// Rebuilds derived parameters from the vertices. A Specified list belongs to the caller and is
    /// never touched here. Index adds 1 per vertex, and ArcLength adds each segment's length. For
    /// (0,0,0), (3,4,0), (3,4,2), ArcLength gives 0, 5, 7 and Index gives 0, 1, 2. An empty vertex
    /// list leaves an empty parameter list.
    /// </summary>
    void UpdateParameterList()
    {
      if ( _parameterizationType == ParameterizationType.Specified )
      {
        return;
      }

      double s = 0.0;
      _parameterList.Clear();
      if ( _vertexList.Count > 0 )
      {
        _parameterList.Add( s );
      }
      for ( int i = 1; i < _vertexList.Count; ++i )
      {
        switch ( _parameterizationType )
        {
          case ParameterizationType.Index:
            s += 1.0;
            break;
          case ParameterizationType.ArcLength:
            s += (_vertexList[i] - _vertexList[i - 1]).Length;
            break;
        }
        _parameterList.Add( s );
      }
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Reorders the vertices so they follow ascending parameter values, keeping each vertex paired
    /// with its parameter. The parameter values act as dictionary keys, so a duplicate value makes
    /// Dictionary.Add throw ArgumentException. Every parameter index must also be a valid vertex
    /// index.
    /// </summary>
    void SortVertices()
    {
      Dictionary<double, int> dict = new Dictionary<double, int>();
      for ( int i = 0; i < _parameterList.Count; ++i )
      {
        dict.Add( _parameterList[i], i );
      }
      _parameterList.Sort();
      List<Point3DVal> sortedList = new List<Point3DVal>();
      foreach ( double d in _parameterList )
      {
        sortedList.Add( _vertexList[dict[d]] );
      }
      _vertexList = sortedList;
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Builds nVertices points evenly spaced from start to end. An axis on which start and end are
    /// equal is filled with the start value and does not go through LinearSpace.
    /// </summary>
    public static Polyline CreatePolyline( Point3DVal start, Point3DVal end, int nVertices )
    {
      double[] coordX, coordY, coordZ;
      // Exact floating-point equality is intended here, since only an axis whose value does not
      // change takes the constant fill.
      if ( start.X == end.X )
      {
        coordX = new double[nVertices];
        for ( int i = 0; i < coordX.Length; ++i )
        {
          coordX[i] = start.X;
        }
      }
      else
      {
        coordX = MathUtil.LinearSpace( start.X, end.X, nVertices );
      }
      if ( start.Y == end.Y )
      {
        coordY = new double[nVertices];
        for ( int i = 0; i < coordY.Length; ++i )
        {
          coordY[i] = start.Y;
        }
      }
      else
      {
        coordY = MathUtil.LinearSpace( start.Y, end.Y, nVertices );
      }
      if ( start.Z == end.Z )
      {
        coordZ = new double[nVertices];
        for ( int i = 0; i < coordZ.Length; ++i )
        {
          coordZ[i] = start.Z;
        }
      }
      else
      {
        coordZ = MathUtil.LinearSpace( start.Z, end.Z, nVertices );
      }
      IList<Point3DVal> vertices = new List<Point3DVal>();
      for ( var i = 0; i < nVertices; ++i )
      {
        vertices.Add( new Point3DVal( coordX[i], coordY[i], coordZ[i] ) );
      }
      return new Polyline( vertices );
    }

    #region ICurve Members

    public ParameterizationType Parameterization
    {
      get { return _parameterizationType; }
    }

    /// <summary>
    /// The vertices are streamed from the live list. Modifying this polyline while the result is
    /// being enumerated makes the List enumerator throw InvalidOperationException.
    /// </summary>
    public IEnumerable<Point3DVal> Vertices
    {
      get
      {
        foreach ( var v in _vertexList )
        {
          yield return v;
        }
      }
    }

    public int VertexCount
    {
      get { return _vertexList.Count; }
    }

    public Point3DVal this[int index]
    {
      get
      {
        if ( index < 0 || index >= _vertexList.Count )
        {
          throw new IndexOutOfRangeException();
        }
        return _vertexList[index];
      }
      set
      {
        if ( index < 0 || index >= _vertexList.Count )
        {
          throw new IndexOutOfRangeException();
        }
        _vertexList[index] = value;
        OnGeometryChanged();
        RaiseNotifyPersistableStateChanged();
      }
    }

    /// <summary>
    /// An empty polyline throws IndexOutOfRangeException here and at End.
    /// </summary>
    public Point3DVal Start
    {
      get { return this[0]; }
    }

    public Point3DVal End
    {
      get { return this[_vertexList.Count - 1]; }
    }

    public IEnumerable<double> ParametricValues
    {
      get
      {
        foreach ( var s in _parameterList )
        {
          yield return s;
        }
      }
    }


    #endregion

    #region IPolyline Members

    /// <summary>
    /// For Specified, the caller's list replaces the current one and must be strictly increasing
    /// with one value per vertex. For other types, the values are recomputed from the vertices and
    /// the argument is ignored.
    /// </summary>
    public void ChangeParameterization( ParameterizationType parameterizationType,
                                        IList<double> parametricValues )
    {
      if ( (parameterizationType == ParameterizationType.Specified) &&
          (parametricValues == null) )
      {
        throw new ArgumentNullException( "The parametric values argument cannot be null when the parameterization type is 'Specified'" );
      }
      if ( (parameterizationType == ParameterizationType.Specified) &&
           (_vertexList.Count != parametricValues.Count) )
      {
        throw new ArgumentException( "When the parameterization type is 'Specified', there must be the same number of vertices as there are parametric values." );
      }
      if ( ParameterizationType.Specified == parameterizationType )
      {
        for ( int i = 1; i < parametricValues.Count; ++i )
        {
          if ( parametricValues[i] <= parametricValues[i - 1] )
          {
            throw new ArgumentException( "When the parameterization type is 'Specified', the parametric values must be monotonically increasing." );
          }
        }
      }

      _parameterizationType = parameterizationType;
      if ( parameterizationType == ParameterizationType.Specified )
      {
        // Preserve parameter list.
        _parameterList.Clear();
        _parameterList.AddRange( parametricValues );
      }
      UpdateParameterList();
      RaiseNotifyPersistableStateChanged();
    }

    public PersistableTuple<Point3DVal, double> GetVertexParameterTuple( int index )
    {
      if ( index < 0 || index >= _vertexList.Count )
      {
        throw new IndexOutOfRangeException();
      }
      return new PersistableTuple<Point3DVal, double>( _vertexList[index], _parameterList[index] );
    }

    public void AddVertex( Point3DVal vertex )
    {
      if ( _parameterizationType != ParameterizationType.Specified )
      {
        _vertexList.Add( vertex );
        UpdateParameterList();
        OnGeometryChanged();
        RaiseNotifyPersistableStateChanged();
      }
      else
      {
        throw new InvalidOperationException( "To add a vertex to a curve whose parameterization type is 'Specified', use the overloaded version of AddVertex that takes two arguments." );
      }
    }
    public void AddVertexRange( IEnumerable<Point3DVal> collection )
    {
      if ( _parameterizationType != ParameterizationType.Specified )
      {
        _vertexList.AddRange( collection );
        UpdateParameterList();
        OnGeometryChanged();
        RaiseNotifyPersistableStateChanged();
      }
      else
      {
        throw new InvalidOperationException( "To add a vertex to a curve whose parameterization type is 'Specified', use the overloaded version of AddVertex that takes two arguments." );
      }
    }

    /// <summary>
    /// For Specified, the new parameter is appended and then the vertices are re-sorted by
    /// parameter, so s may fall anywhere in the range. A value that is already present makes the
    /// sort throw.
    /// </summary>
    public void AddVertex( Point3DVal vertex, double s )
    {
      _vertexList.Add( vertex );
      if ( _parameterizationType == ParameterizationType.Specified )
      {
        _parameterList.Add( s );
        SortVertices();
      }
      else
      {
        UpdateParameterList();
      }
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Parameters are rebuilt from the vertices, which only applies to Index and ArcLength. A
    /// Specified list is left unchanged.
    /// </summary>
    public void InsertVertexAt( int index, Point3DVal vertex )
    {
      _vertexList.Insert( index, vertex );
      UpdateParameterList();
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Under Specified, the matching parameter is removed alongside the vertex so the two lists
    /// stay paired.
    /// </summary>
    public void RemoveVertexAt( int index )
    {
      _vertexList.RemoveAt( index );
      if ( _parameterizationType == ParameterizationType.Specified )
      {
        _parameterList.RemoveAt( index );
      }
      else
      {
        UpdateParameterList();
      }
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
    }

    public void RemoveVertexRange( int index, int count )
    {
      _vertexList.RemoveRange( index, count );
      if ( _parameterizationType == ParameterizationType.Specified )
      {
        _parameterList.RemoveRange( index, count );
      }
      else
      {
        UpdateParameterList();
      }
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// This is true when one chain's vertex sequence appears as a contiguous run within the other,
    /// matched within EffZero, testing this chain first and then the other chain. Once a match has
    /// started, a mismatch ends the test with false.
    /// </summary>
    public bool AreCoincident( IPolyline other )
    {
      bool result = false;
      IEnumerator<Point3DVal> pitr = other.Vertices.GetEnumerator();
      pitr.MoveNext();
      foreach ( var v in _vertexList )
      {
        if ( ( Point3DVal.AreEqual( pitr.Current, v, MathUtil.EffZero ) ) )
        {
          result = true;
          if ( !pitr.MoveNext() ) break;
        }
        else if ( result )
        {
          return false;
        }
      }
      if ( !result )
      {
        IEnumerator<Point3DVal> vitr = Vertices.GetEnumerator();
        vitr.MoveNext();
        foreach ( var v in other.Vertices )
        {
          if ( ( Point3DVal.AreEqual( vitr.Current, v, MathUtil.EffZero ) ) )
          {
            result = true;
            if ( !vitr.MoveNext() ) break;
          }
          else if ( result )
          {
            return false;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Keeps the parts of the chain on the non-positive side of the plane and returns each kept run
    /// as a separate Index polyline. Runs with fewer than two vertices are dropped. Distances
    /// within MathUtil zero are snapped to 0 so that vertices lying on the plane compare as sign 0.
    /// </summary>
    public IList<IPolyline> TrimToPlane( IPlane plane )
    {
      var trimmed = new List<IPolyline>();

      List<Point3DVal> vertices = new List<Point3DVal>();
      double d0 = plane.DistanceTo( Start );
      if ( MathUtil.IsZero( d0 ) )
      {
        d0 = 0.0;
      }
      Point3DVal p0 = Start;
      Point3DVal cutPoint;
      foreach ( Point3DVal p in Vertices )
      {
        var d = plane.DistanceTo( p );
        if ( MathUtil.IsZero( d ) )
        {
          d = 0.0;
        }

        // A vertex on the plane that is reached from the kept side, or from the plane, is added
        // directly, and no cut point is computed.
        if ( System.Math.Sign( d ) == 0 && System.Math.Sign( d0 ) <= 0 )
        {
          vertices.Add( p );
        }
        // If the previous and current value have different signs and the
        // previous one is not zero, then compute the intersection with the plane.
        else if ( ( System.Math.Sign( d ) != System.Math.Sign( d0 ) ) && ( System.Math.Sign( d0 ) != 0 ) )
        {
          Line line = new Line( p0, p );
          line.FindIntersection( plane, out cutPoint );
          vertices.Add( cutPoint );
          // The crossing runs from the kept side into the positive side, so the cut point closes
          // the current run.
          if ( vertices.Count > 1 && d0 <= 0.0 )
          {
            trimmed.Add( new Polyline( vertices ) );
            vertices.Clear();
          }
        }
        // Negative vertices extend the current run. A positive vertex ends it, and a run that has
        // only one point is discarded.
        if ( d < 0.0 )
        {
          vertices.Add( p );
        }
        else if ( d > 0.0 && vertices.Count > 0 )
        {
          if ( vertices.Count > 1 )
          {
            trimmed.Add( new Polyline( vertices ) );
          }
          vertices.Clear();
        }
        d0 = d;
        p0 = p;
      }

      // Add whatever's left.
      if ( vertices.Count > 1 )
      {
        trimmed.Add( new Polyline( vertices ) );
      }

      // Check if the IPolyline items at the end of the curve should be
      // re-joined.
      if ( trimmed.Count > 1 )
      {
        // Walks from the back so that removing trimmed[l] does not shift the indices still to be
        // visited. When Join succeeds, trimmed[l] has been merged into trimmed[l - 1].
        for ( var l = trimmed.Count - 1; l > 0; l-- )
        {
          // Are they joinable?
          if (trimmed[l - 1].Join(trimmed[l], MathUtil.EffZero))
          {
            trimmed.Remove( trimmed[l] );
          }
        }
      }
      return trimmed;
    }

    /// <summary>
    /// Returns each point where a segment crosses the plane, together with its curve parameter.
    /// Distances are not snapped to zero here, so the sign test sees tiny residuals as they are. A
    /// vertex lying exactly on the plane produces a crossing on both of its segments.
    /// </summary>
    public IList<PersistableTuple<Point3DVal, double>> FindIntersections( IPlane plane )
    {
      List<PersistableTuple<Point3DVal, double>> result = new List<PersistableTuple<Point3DVal, double>>();
      double d0 = plane.DistanceTo( Start );
      Point3DVal p0 = Start;
      Point3DVal cutPoint;
      double t = 0.0; bool atLocus;
      for ( int i = 1; i < _vertexList.Count; ++i )
      {
        Point3DVal p = _vertexList[i];
        var d = plane.DistanceTo( p );

        // If the previous and current value have different signs, there is
        // an intersection of the plane and the line segment between p0 and p.
        if ( System.Math.Sign( d ) != System.Math.Sign( d0 ) )
        {
          Line line = new Line( p0, p );
          line.FindIntersection( plane, out cutPoint, out atLocus, out t );
          // The segment fraction t is scaled into the curve's parameter space. Index needs no
          // scaling because its spacing is 1. With Specified parameters 10 and 14 and t = 0.25,
          // the result is 10 + 0.25 * 4 = 11.
          switch ( _parameterizationType )
          {
            case ParameterizationType.ArcLength:
              t *= line.Length;
              break;
            case ParameterizationType.Specified:
              t *= ( _parameterList[i]-_parameterList[i-1] );
              break;
          }
          result.Add( new PersistableTuple<Point3DVal, double>( cutPoint, t + _parameterList[i-1] ) );
        }
        d0 = d;
        
        p0 = p;
      }

      return result;
    }

    /// <summary>
    /// Cuts the chain into pieces that alternate sides of the plane. Each cut point ends one piece
    /// and starts the next, so neighbouring pieces share it. The result is built as Index
    /// polylines.
    /// </summary>
    public IList<IPolyline> SplitByPlane( IPlane plane )
    {
      var splitted = new List<IPolyline>();

      List<Point3DVal> vertices = new List<Point3DVal>();
      double d0 = plane.DistanceTo( Start );
      if ( MathUtil.IsZero( d0 ) )
      {
        d0 = 0.0;
      }
      Point3DVal p0 = Start;
      Point3DVal cutPoint;
      foreach ( Point3DVal p in Vertices )
      {
        var d = plane.DistanceTo( p );
        if ( MathUtil.IsZero( d ) )
        {
          d = 0.0;
        }

        // If the previous and current value have the same sign,
        // add current value to vertex list.
        if ( System.Math.Sign( d ) == System.Math.Sign( d0 ) )
        {
          vertices.Add( p );
        }
        else
        {
          Line line = new Line( p0, p );
          line.FindIntersection( plane, out cutPoint );
          vertices.Add( cutPoint );

          // Add the polyline from the previous vertices that
          // participated in the signed side of the intersection.
          if ( vertices.Count > 1 )
          {
            splitted.Add( new Polyline( vertices ) );
          }
          vertices.Clear();

          // Create a new polyline and add both the piercing point
          // and the new point into it.
          vertices.Add( cutPoint );
          vertices.Add( p );
        }

        d0 = d;
        p0 = p;
      }
      if ( vertices.Count > 1 )
      {
        splitted.Add( new Polyline( vertices ) );
      }
      return splitted;
    }

    #endregion

    #region IGeometry Members
    /// <summary>
    /// Changes the vertices in place and keeps the parameterization type. The Index and ArcLength
    /// parameter lists are not recomputed here.
    /// </summary>
    public override void Place( IAxis2Placement axis2Placement )
    {
      if ( axis2Placement == null )
      {
        throw new ArgumentNullException( "The placement parameter cannot be null" );
      }
      for ( int i = 0; i < _vertexList.Count; ++i )
      {
        _vertexList[i] *= axis2Placement.Value;
      }
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
    }

    public override bool CanTransform( ITransformation transformation )
    {
      return true;
    }

    public override void Transform( ITransformation transformation )
    {
      if ( transformation == null )
      {
        throw new ArgumentNullException( "The transformation parameter cannot be null" );
      }
      for ( int i = 0; i < _vertexList.Count; ++i )
      {
        _vertexList[i] = transformation.TransformPoint( _vertexList[i] );
      }
      UpdateParameterList();
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
    }

    public override IGeometry GetPlacedGeometry( IAxis2Placement axis2Placement )
    {
      if ( axis2Placement == null )
      {
        throw new ArgumentNullException( "The placement parameter cannot be null" );
      }
      // The copy is built from vertices only, so it always has Index parameterization, whatever
      // this instance uses.
      return new Polyline( axis2Placement.TransformPoints( Vertices ) );
    }

    public override IGeometry GetTransformedGeometry( ITransformation transformation )
    {
      if ( transformation == null )
      {
        throw new ArgumentNullException( "The transformation parameter cannot be null" );
      }
      return new Polyline( transformation.TransformPoints( Vertices ) );
    }


    #endregion

    #region Extents Property
    public IExtent3d Extents
    {
      get
      {
        IExtent3d extents = new Extent3d();
        foreach ( Point3DVal point in _vertexList )
        {
          extents.IncludePoint( point );
        }
        return extents;
      }
    }
    #endregion

    #region Transform and Place Methods
    public void Transform( ITransformation transformation, out IPolyline transformedPolyline )
    {
      transformedPolyline = new Polyline( transformation.TransformPoints( Vertices ) );
    }

    public void Place( IAxis2Placement placement, out IPolyline placedPolyline )
    {
      placedPolyline = new Polyline( placement.TransformPoints( Vertices ) );
    }
    #endregion Transform and Place Methods

    #region Serialization

    /// <summary>
    /// The parameter list is read only when present, because the writer stores it only for
    /// Specified. The vertices are restored in the compound pass, which then rebuilds derived
    /// parameters.
    /// </summary>
    public override void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
    {
      base.DeserializeSimpleTypeMembers( reader );
      bool propagateEvents;
      if ( reader.ReadValue( "propagateVertexEvents", out propagateEvents ) )
      {
        _propagateVertexEvents = propagateEvents;
      }
      // Parameterization type.
      ParameterizationType type;
      if ( reader.ReadValue( "parameterizationType", out type ) )
      {
        _parameterizationType = type;
      }
      reader.ReadValueCollection( "parameterList", _parameterList );
    }

    public override void DeserializeCompoundTypeMembers( IFenleLioCompoundTypeReader reader )
    {
      base.DeserializeCompoundTypeMembers( reader );
      List<Point3DVal> vertices = new List<Point3DVal>();
      if ( SerializationHelper.ReadGenericRoundTrippableTypeCollection<Point3DVal>( reader, "VertexList", vertices ) )
      {
        _vertexList.Clear();
        _vertexList.AddRange( vertices );
      }
      UpdateParameterList();
    }

    public override void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
    {
      base.SerializeSimpleTypeMembers( writer );
      writer.WriteValue( "propagateVertexEvents", _propagateVertexEvents );
      writer.WriteValue<ParameterizationType>( "parameterizationType", _parameterizationType );
      // Index and ArcLength parameters are derived from the vertices, so only a Specified list
      // needs to be stored.
      if ( _parameterizationType == ParameterizationType.Specified )
      {
        writer.WriteValueCollection( "parameterList", _parameterList );
      }
    }

    public override void SerializeCompoundTypeMembers( IFenleLioCompoundTypeWriter writer )
    {
      base.SerializeCompoundTypeMembers( writer );
      SerializationHelper.WriteGenericRoundTrippableTypeCollection<Point3DVal>( writer, "VertexList", _vertexList );
    }
    #endregion


    /// <summary>
    /// A list with fewer than two parameters gives a default Extent1d, so a single vertex has no
    /// span.
    /// </summary>
    public Extent1d Range
    {
      get
      {
        int n = _parameterList.Count - 1;
        if ( n > 0 )
        {
          return new Extent1d( _parameterList[0], _parameterList[n] );
        }
        return new Extent1d();
      }
    }

    /// <summary>
    /// Appends the other chain when this End meets its Start. Otherwise it prepends the other chain
    /// when this Start meets its End. The shared vertex is kept once. When tol is null, the lifted
    /// comparison "&lt;= null" is false, so nothing joins and the result is false. Any exception is
    /// swallowed and reported as false.
    /// </summary>
    public bool Join( IPolyline polyline, double? tol = null )
    {
      try
      {
        if ( End.DistanceTo( polyline.Start ) <= tol )
        {
          _propagateVertexEvents = true;
          for ( int ii = 1; ii < polyline.VertexCount; ++ii )
          {
            _vertexList.Add( polyline[ii] );
          }
          UpdateParameterList();
        }
        else if ( Start.DistanceTo( polyline.End ) <= tol )
        {
          _propagateVertexEvents = true;
          // Walks backwards and inserts each vertex at index 0, which leaves the prepended
          // vertices in their original order. It skips the other chain's last vertex because it
          // coincides with this Start.
          for ( int ii = polyline.VertexCount - 2; ii >= 0; --ii )
          {
            _vertexList.Insert( 0, polyline[ii] );
          }
          UpdateParameterList();
        }
        else return false;
        return true;
      }
      catch ( Exception )
      {
      }
      return false;
    }

    /// <summary>
    /// Like <see cref="Join"/>, but a null tol means <see cref="GeometryTolerances.AbsoluteDistanceTolerance"/>,
    /// the other chain's end vertex replaces the matching vertex of this one, and vertices that
    /// repeat their neighbour within tol are not added.
    /// </summary>
    public bool Merge( IPolyline polyline, double? tol = null )
    {
      if ( polyline == null || polyline.VertexCount == 0 || _vertexList.Count == 0 )
      {
        return false;
      }
      double tolerance = tol ?? GeometryTolerances.AbsoluteDistanceTolerance;
      List<Point3DVal> others = new List<Point3DVal>( polyline.Vertices );
      if ( End.DistanceTo( polyline.Start ) <= tolerance )
      {
        _vertexList[_vertexList.Count - 1] = others[0];
        for ( int ii = 1; ii < others.Count; ++ii )
        {
          if ( _vertexList[_vertexList.Count - 1].DistanceTo( others[ii] ) > tolerance )
          {
            _vertexList.Add( others[ii] );
          }
        }
      }
      else if ( Start.DistanceTo( polyline.End ) <= tolerance )
      {
        _vertexList[0] = others[others.Count - 1];
        for ( int ii = others.Count - 2; ii >= 0; --ii )
        {
          if ( _vertexList[0].DistanceTo( others[ii] ) > tolerance )
          {
            _vertexList.Insert( 0, others[ii] );
          }
        }
      }
      else
      {
        return false;
      }
      UpdateParameterList();
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
      return true;
    }

    /// <summary>
    /// Crossings of this chain's segments with a line or with another polyline's segments; a
    /// crossing shared by neighbouring segments is listed once. Other curves are not handled.
    /// </summary>
    public bool IntersectCurve( ICurve curve, out IList<Point3DVal> intersections )
    {
      intersections = new List<Point3DVal>();
      List<Line> others = new List<Line>();
      if ( curve is ILine )
      {
        others.Add( new Line( curve as ILine ) );
      }
      else if ( curve is IPolyline )
      {
        IPolyline other = curve as IPolyline;
        for ( int ii = 1; ii < other.VertexCount; ++ii )
        {
          others.Add( new Line( other[ii - 1], other[ii] ) );
        }
      }
      else
      {
        throw new NotImplementedException( "This method is not yet implemented for anything other than line and polyline intersections." );
      }
      for ( int ii = 1; ii < _vertexList.Count; ++ii )
      {
        Line segment = new Line( _vertexList[ii - 1], _vertexList[ii] );
        foreach ( Line otherSegment in others )
        {
          Point3DVal pt;
          bool inThis, inOther;
          if ( segment.FindIntersection( otherSegment, out pt, out inThis, out inOther ) && inThis && inOther &&
               !intersections.Any( q => Point3DVal.AreEqual( q, pt, MathUtil.EffZero ) ) )
          {
            intersections.Add( pt );
          }
        }
      }
      return intersections.Count > 0;
    }

    /// <summary>
    /// Finds the segment whose parameter interval contains s, allowing MathUtil zero tolerance at
    /// both ends, and blends linearly within it. For prev = 1, next = 2 and s = 1.5, the blend is
    /// 0.5. The first matching segment wins, so s at an interior vertex evaluates on the earlier
    /// segment. It returns false when s is outside Range.
    /// </summary>
    public bool Evaluate( double s, out Point3DVal pointOnCurve )
    {
      pointOnCurve = new Point3DVal();
      if ( !Range.ContainsValue( s ) ) return false;
      for ( int ii = 1; ii < _vertexList.Count; ++ii )
      {
        var prev = _parameterList[ii - 1];
        var next = _parameterList[ii];
        if ( ( s > prev || MathUtil.IsZero( s - prev ) ) && ( s < next || MathUtil.IsZero( s - next ) ) )
        {
          double blendParm = ( s - prev ) / ( next - prev ); // Normalize the range.
          pointOnCurve = Point3DVal.Blend( _vertexList[ii - 1], _vertexList[ii], blendParm );
          return true;
        }
      }
      return false;
    }

    public IPlane BestFitPlane
    {
      get { return CurveUtility.GetBestFitPlane( _vertexList ); }
    }

    public bool IsClosed
    {
      get
      {
        // A list with fewer than two vertices counts as closed. Otherwise the first and last
        // vertices must coincide within EffZero.
        return _vertexList.Count < 2 || Point3DVal.AreEqual( _vertexList[0], _vertexList[_vertexList.Count - 1], MathUtil.EffZero );
      }
    }

    public bool IsPlanar
    {
      get
      {
        // Any three points lie in a plane, so only four or more vertices need the best-fit test.
        if ( _vertexList.Count < 4 )
        {
          return true;
        }

        try
        {
          IPlane plane = BestFitPlane;
          if ( plane == null )
          {
            return false;
          }
          foreach ( var v in _vertexList )
          {
            if ( plane.DistanceTo( v ) > GeometryTolerances.AbsoluteDistanceTolerance )
            {
              return false;
            }
          }
          return true;
        }
        catch ( Exception e )
        {
          System.Console.WriteLine( e.Message );
        }
        return false;
      }
    }

    /// <summary>
    /// Gives the area, a placement at the centroid aligned with the principal axes, and the
    /// principal second moments, with X &gt;= Y. It needs a closed chain of at least three
    /// vertices. Failures are logged and reported as false.
    /// </summary>
    public bool AreaProperties( out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment )
    {
      area = 0.0;
      placement = new Axis2Placement();
      secondAreaMoment = new Vector2DVal();

      // Can't compute the enclosed area of a curve that has
      // fewer than three vertices.
      if ( _vertexList.Count < 3 )
      {
        return false;
      }
      try
      {
        // Can't compute the enclosed area of a curve that is open.
        // Open curves have an implicit closing edge from the start
        // to the end with weird properties.
        if ( !IsClosed )
        {
          return false;
        }

        // Compute zero moment to obtain area and centroid.
        // Create an axis2placement on the surface to send in.
        IPlane plane = BestFitPlane;
        placement = plane.GetPlacement();
        TrapezoidalIntegrator integrator = Integrate( placement, 1 );
        if ( integrator != null )
        {
          area = integrator.Area;

          // Recenter the 2D placement on the centroid.
          if ( !area.IsZero() )
          {
            // MomentY is the first moment about the y axis, so dividing it by the area gives the
            // centroid's x coordinate. MomentX / area gives y.
            Vector3DVal delta = new Vector3DVal( integrator.MomentY / area, integrator.MomentX / area, 0.0 );
            Vector3DVal shift = placement.TransformVector( delta );
            placement.Translate( shift );
          }

          // Now compute the first and second moments.
          integrator = Integrate( placement, 2 );
          secondAreaMoment = new Vector2DVal( integrator.InertiaXX, integrator.InertiaYY );

          // Compute second move about principal rotated axes.  The concept is this:
          // Let 
          //  s = Ixx + Iyy;
          //  d = Ixx - Iyy;
          // Since the slices are in the x-y plane these are always positive and
          // 0 <= Ixx <= s 
          // 0 <= Ixx <= s
          // Max(Ixx,Iyy) >= s / 2
          // The principal axes are as follows:
          // x' = x * cos(theta) - y * sin(theta)
          // y' = x * sin(theta) + y * cos(theta)
          // You can verify that Ixy' = Sum(x' * y') is
          // 0.5*d*sin(2 * theta) + Ixy * cos(2 * theta)
          // In order to find the max, we need to maximize f(x) = a0 * cos(x) - b0 * sin(x).
          // The maximum is tan(x) = a0 / b0 or -b0 / a0.
          // If we let (a0,b0) = (0.5*d,Ixy) and coincidentally x = 2*theta then the choice
          // of x max or x min determines if Ixx' = max(Ixx,Iyy) or Ixx' = min(Ixx,Iyy).
          // Any decent modern multivariable calc text discusses this.
          var s = secondAreaMoment.X + secondAreaMoment.Y;
          var d = secondAreaMoment.X - secondAreaMoment.Y;
          // This is the rotation that makes the product of inertia zero. With Ixx = Iyy and Ixy =
          // 0, atan2 returns 0 and no rotation is applied.
          var angle = -0.5 * System.Math.Atan2( 2 * integrator.InertiaXY, d );
          if ( !angle.IsZero() )
          {
            placement.RotateAboutAxisAtPoint( angle, placement.Origin, placement.ZAxis );
            secondAreaMoment = new Vector2DVal( 0.5 * ( s + d * System.Math.Cos( 2 * angle ) ) - integrator.InertiaXY * System.Math.Sin( 2 * angle ),
                                                0.5 * ( s - d * System.Math.Cos( 2 * angle ) ) + integrator.InertiaXY * System.Math.Sin( 2 * angle ) );
          }

          // A negative area means the vertices run clockwise as seen in this placement. Flipping
          // the x axis and negating area and moments gives positive values in a mirrored frame.
          if ( area < 0.0 )
          {
            // Mirror arcs.
            placement.SetCanonical( placement.Origin, placement.XAxis.ScalarMultiply( -1.0 ), placement.YAxis );
            secondAreaMoment = secondAreaMoment.ScalarMultiply( -1.0 );
            // Change sign of area.
            area = -area;
          }

          // The larger principal moment is put on X. A 90-degree turn about Z swaps the axes to
          // match.
          if ( secondAreaMoment.X < secondAreaMoment.Y )
          {
            secondAreaMoment = new Vector2DVal( secondAreaMoment.Y, secondAreaMoment.X );
            placement.RotateAboutAxisAtPoint( System.Math.PI / 2, placement.Origin, placement.ZAxis );
          }
          return true;
        }
      }
      catch ( Exception e )
      {
        System.Console.WriteLine( e.Message );
      }
      return false;
    }

    public bool AreaProperties( IAxis2Placement placement, out double area )
    {
       area = 0.0;

      // Can't compute the enclosed area of a curve that is open.
      // Open curves have an implicit closing edge from the start
      // to the end with weird properties.
      try
      {
        if (!IsClosed)
        {
          return false;
        }
        // Passing maxMoment 0 computes only the area, so the placement is used as given and is not
        // recentered.
        TrapezoidalIntegrator integrator = Integrate( placement, 0 );
        if ( integrator != null )
        {
          area = integrator.Area;
          return true;
        }
      }
      catch (Exception e)
      {
        System.Console.WriteLine(e.Message);
      }
      return false;
    }

    public bool AreaProperties( IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment )
    {
      area = 0.0;
      firstAreaMoment = new Vector2DVal();

      // Can't compute the enclosed area of a curve that is open.
      // Open curves have an implicit closing edge from the start
      // to the end with weird properties.
      try
      {
        if ( !IsClosed )
        {
          return false;
        }
        TrapezoidalIntegrator integrator = Integrate( placement, 1 );
        if ( integrator != null )
        {
          area = integrator.Area;
          firstAreaMoment = new Vector2DVal( integrator.MomentX, integrator.MomentY );
          return true;
        }
      }
      catch ( Exception e )
      {
        System.Console.WriteLine( e.Message );
      }
      return false;
    }

    public bool AreaProperties( IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment, out Vector3DVal secondAreaMoment )
    {
      area = 0.0;
      firstAreaMoment = new Vector2DVal();
      secondAreaMoment = new Vector3DVal();

      // Can't compute the enclosed area of a curve that is open.
      // Open curves have an implicit closing edge from the start
      // to the end with weird properties.
      try
      {
        if ( !IsClosed )
        {
          return false;
        }
        TrapezoidalIntegrator integrator = Integrate( placement, 2 );
        if ( integrator != null )
        {
          area = integrator.Area;
          firstAreaMoment = new Vector2DVal( integrator.MomentX, integrator.MomentY );
          secondAreaMoment = new Vector3DVal( integrator.InertiaXX, integrator.InertiaYY, integrator.InertiaXY );
          return true;
        }
      }
      catch ( Exception e )
      {
        System.Console.WriteLine( e.Message );
      }
      return false;
    }

    /// <summary>
    /// Projects each vertex onto the placement's XY plane, expresses it in placement coordinates,
    /// and traces the resulting 2D polygon. The first point starts the trace and each later point
    /// adds one step. The area sign follows the traversal direction.
    /// </summary>
    TrapezoidalIntegrator Integrate( IAxis2Placement placement, uint maxMoment )
    {
      var integrator = new TrapezoidalIntegrator( maxMoment );
      int count = 0;
      var inverse = placement.Inverse;
      Plane plane = new Plane( placement.Origin, placement.ZAxis );
      foreach ( Point3DVal point in _vertexList )
      {
        Point3DVal planePoint = inverse.TransformPoint( plane.ClosestPointTo( point ) );
        if ( count++ == 0 )
        {
          integrator.Reset( planePoint.X, planePoint.Y ); // Starting point.
        }
        else
        {
          integrator.Step( planePoint.X, planePoint.Y );
        }
      }
      return integrator;
    }

    public void ReverseOrder()
    {
      // A Specified parameter list is not reordered. Its values stay in their positions and stay
      // increasing. Derived parameters are rebuilt from the reversed vertices.
      _vertexList = new List<Point3DVal>( Enumerable.Reverse( _vertexList ) );
      UpdateParameterList();
      OnGeometryChanged();
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Appends a copy of the first vertex when the chain is open and has at least two vertices. It
    /// returns false when nothing was added.
    /// </summary>
    public bool Close()
    {
      if ( !IsClosed && _vertexList.Count > 1 )
      {
        if ( Parameterization == ParameterizationType.Specified )
        {
          // Add one segment of average spacing beyond the end of the range.
          double delta = Range.Span / ( _vertexList.Count - 1 );
          AddVertex( _vertexList[0], Range.Max + delta );
        }
        else
        {
          AddVertex( _vertexList[0] );
        }
        OnGeometryChanged();
        RaiseNotifyPersistableStateChanged();
        return true;
      }
      return false;
    }
  }
}
