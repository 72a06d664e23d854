using System;
using System.Linq;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math.Blossoming;
namespace FenleLio.Math
{
	/// <summary>
	/// This is an N-parameter B-spline object.  Mostly for providing a single home
	/// for all of the error checking and fit routines that are described in
	/// the NURBS Book.
	/// </summary>
	[NoAutoRoundTripTest]
	public partial class BSplineNp<T> : AttributedPersistableBase, IEnumerable<T>, IList<T>, global::System.IEquatable< BSplineNp<T> >
		where T : IControlPoint<T>, IPersistable, new()
	{
		/// <summary>
		/// Create new instance.
		/// </summary>
		public BSplineNp()
		{
			// The default spline has a single parametric dimension built on a default knot vector.
			int dims = 1;
			AllocateDimensionBasedArrays( dims );

			// Starts at 1 because it is a running product of per-dimension control point counts,
			// e.g. counts 4 and 3 give 12 points.
			int totalControlPoints = 1;
			KnotVector knotVector = new KnotVector();
			for( int i = 0; i < dims; i++ )
			{
				_basisFunctions[i] = new BasisFunction( knotVector );
				_controlPointCounts[i] = knotVector.ControlPointCount;
				totalControlPoints *= knotVector.ControlPointCount;
			}

			// Assigning through the property hooks the change event, so edits to any control point
			// raise this object's state-changed notification.
			ControlPoints = new PersistableEventList<T>( totalControlPoints );
			for( int i = 0; i < totalControlPoints; i++ )
			{
				_controlPoints.Add( new T() );
			}
		}
		protected void AllocateDimensionBasedArrays( int dimensions )
		{
			// Every array sized by the dimension count is replaced together, so after this call
			// the basis functions and counts must be filled before evaluation.
			_dimensions = dimensions;
			_basisFunctions = new BasisFunction[dimensions];
			_controlPointCounts = new int[dimensions];
			_spans = new int[dimensions];
			_spanIndices = new int[dimensions];
		}
		/// <summary>
		/// Create N dimensional spline with specified dimensions.
		/// </summary>
		public BSplineNp( int dimensions )
		{
			AllocateDimensionBasedArrays( dimensions );

			KnotVector knotVector = new KnotVector();
			int totalControlPoints = 1;
			for( int i = 0; i < dimensions; i++ )
			{
				_basisFunctions[i] = new BasisFunction( knotVector );
				_controlPointCounts[i] = knotVector.ControlPointCount;
				totalControlPoints *= knotVector.ControlPointCount;
			}

			ControlPoints = new PersistableEventList<T>( totalControlPoints );
			for( int i = 0; i < totalControlPoints; i++ )
			{
				_controlPoints.Add( new T() );
			}
		}
		/// <summary>
		/// Create N dimensional spline with specified dimensions and degree.
		/// </summary>
		public BSplineNp(int dimensions, int degree)
		{
			AllocateDimensionBasedArrays( dimensions );
			int totalControlPoints = 1;

			KnotVector knotVector = new KnotVector( degree );
			for (int i = 0; i < dimensions; i++)
			{
				_basisFunctions[i] = new BasisFunction( knotVector );
				_controlPointCounts[i] = knotVector.ControlPointCount;
				totalControlPoints *= knotVector.ControlPointCount;
			}

			ControlPoints = new PersistableEventList<T>( totalControlPoints );
			for( int i = 0; i < totalControlPoints; i++ )
			{
				_controlPoints.Add( new T() );
			}
		}
		/// <summary>
		/// Create a spline with the specified KnotVectors.
		/// </summary>
		public BSplineNp( int dimensions, IList<KnotVector> knotVectors )
		{
			AllocateDimensionBasedArrays( dimensions );
			int totalControlPoints = 1;

			for( int i = 0; i < dimensions; i++ )
			{
				_basisFunctions[i] = new BasisFunction( knotVectors[i] );
				_controlPointCounts[i] = knotVectors[i].ControlPointCount;
				totalControlPoints *= knotVectors[i].ControlPointCount;
			}

			ControlPoints = new PersistableEventList<T>( totalControlPoints );
			for( int i = 0; i < totalControlPoints; i++ )
			{
				_controlPoints.Add( new T() );
			}
		}
		/// <summary>
		/// Create spline with the specified degrees.  Control point counts and internal knots
		/// are set to defaults.
		/// </summary>
		public BSplineNp(int dimensions, int[] degrees)
		{
			AllocateDimensionBasedArrays( dimensions );
			int totalControlPoints = 1;

			for( int i = 0; i < dimensions; i++ )
			{
				KnotVector knotVector = new KnotVector( degrees[i] );
				_basisFunctions[i] = new BasisFunction( knotVector );
				_controlPointCounts[i] = knotVector.ControlPointCount;
				totalControlPoints *= knotVector.ControlPointCount;
			}

			ControlPoints = new PersistableEventList<T>( totalControlPoints );
			for( int i = 0; i < totalControlPoints; i++ )
			{
				_controlPoints.Add( new T() );
			}
		}
		/// <summary>
		/// Create spline with the specified degrees and term (control point) counts.
		/// Internal knots set to default.
		/// </summary>
		public BSplineNp(int dimensions, int[] degrees, int[] controlPointCounts)
		{
			// Rank is always 1 for an int[] parameter; the length check is the one that can fail.
			if (degrees.Rank != 1 || degrees.Length != dimensions)
			{
				throw new ArgumentException( "Length of degrees array must match dimensions parameter" );
			}

			if (controlPointCounts.Rank != 1 || controlPointCounts.Length != dimensions)
			{
				throw new ArgumentException( "Length of controlPointCounts array must match dimensions parameter" );
			}

			AllocateDimensionBasedArrays( dimensions );
			int totalControlPoints = 1;

			for( int i = 0; i < dimensions; i++ )
			{
				// A dimension of degree p needs at least p + 1 control points, e.g. a cubic needs
				// 4.
				if (degrees[i] >= controlPointCounts[i])
				{
					throw new ArgumentException("Number of control points must be at least equal to the degree + 1");
				}

				KnotVector knotVector = new KnotVector( degrees[i], controlPointCounts[i] );
				_basisFunctions[i] = new BasisFunction( knotVector );
				_controlPointCounts[i] = knotVector.ControlPointCount;
				totalControlPoints *= knotVector.ControlPointCount;
			}

			ControlPoints = new PersistableEventList<T>( totalControlPoints );
			for( int i = 0; i < totalControlPoints; i++ )
			{
				_controlPoints.Add( new T() );
			}
		}


		protected PersistableEventList<T> ControlPoints
		{
			get { return _controlPoints; }
			set 
			{
				// Unhooks the old list before hooking the new one, so a replaced list no longer
				// forwards its change events here.
				if( _controlPoints != value )
				{
					if( _controlPoints != null )
					{
						_controlPoints.PersistableStateChanged -= _controlPoints_PersistableStateChanged;
					}
					_controlPoints = value;
					if( _controlPoints != null )
					{
						_controlPoints.PersistableStateChanged += _controlPoints_PersistableStateChanged;
					}
				}
			}
		}

		private void _controlPoints_PersistableStateChanged(object sender, EventArgs e)
		{
			RaiseNotifyPersistableStateChanged();
		}

		public int Dimensions
		{
			get { return _dimensions; }
		}
		/// <summary>
		/// Zero offset index
		/// </summary>
		public KnotVector GetKnotVector( int dimension )
		{
			return _basisFunctions[dimension].KnotVector;
		}
		/// <summary>
		/// Zero offset index
		/// </summary>
		public void SetKnotVector(int dimension, KnotVector knotVector)
		{
			if (dimension >= _dimensions || dimension < 0)
			{
				throw new ArgumentOutOfRangeException("Dimension argument is out of range.");
			}

			if (knotVector == null)
			{
				throw new ArgumentNullException("KnotVector argument cannot be null.");
			}

			// Only the knot values may change; keeping degree and knot count fixed keeps the
			// control point count and the packed layout valid.
			if (knotVector.Degree != _basisFunctions[dimension].KnotVector.Degree || knotVector.KnotListCount != _basisFunctions[dimension].KnotVector.KnotListCount )
			{
				throw new ArgumentException("KnotVector argument must have same degree and length as original knot vector.");
			}

			_basisFunctions[dimension] = new BasisFunction( knotVector );
		}
		/// <summary>
		/// Zero offset index
		/// </summary>
		public int GetControlPointCount( int dimension )
		{
			return _controlPointCounts[dimension];
		}
		/// <summary>
		/// Indices must be zero offset into the control control points.
		/// </summary>
		public T GetControlPoint( int[] indices )
		{
			return _controlPoints[this.ComputePackedIndex( indices )];
		}
		/// <summary>
		/// u must be within the range of the knot vector, or ArgumentOutOfRangeException is thrown.
		/// </summary>
		public virtual T Evaluate( double[] u )
		{
			if( u.Length != _dimensions )
			{
				throw new ArgumentException( "Length of parameter vector, u, must match the number of parametric dimensions." );
			}

			// Only Order (degree + 1) control points per dimension affect a point, so the loop
			// visits the product of the orders, e.g. 4 x 4 = 16 for a bicubic surface.
			int totalIndices = 1;

			for (int i = 0; i < _dimensions; i++ )
			{
				var bf = _basisFunctions[i];
				int span = bf.Compute( u[i] );
				_spans[i] = span;
				// First control point index that is nonzero at u in this dimension.
				_spanIndices[i] = span - bf.Degree;
				totalIndices *= bf.Order;
			}

			int[] indices = new int[_dimensions];
			// _spans and _spanIndices are instance fields overwritten on every evaluation, so
			// concurrent calls on one instance interfere.
			_spanIndices.CopyTo(indices, 0);

			T result = new T();
			// The first term initialises the result; later terms are accumulated onto it.
			bool isFirstTerm = true;
			for( int i = 0; i < totalIndices; i++ )
			{
				ComputeIndices( i, indices );
				InnerEvaluate( isFirstTerm, indices, ref result );
				isFirstTerm = false;
			}

			return result;
		}

		/// <summary>
		/// Convert raw index (i) into N indices (indices).  Indices are incremented by their span index.
		/// </summary>
		protected void ComputeIndices(int i, int[] indices)
		{
			ComputeZeroOffsetIndices(i, indices);

			for (int j = 0; j < _dimensions; j++)
			{
				indices[j] += _spanIndices[j];
			}
		}
		/// <summary>
		/// Convert raw index (i) into iN indices (indices), ignoring span.
		/// </summary>
		protected void ComputeZeroOffsetIndices(int i, int[] indices)
		{
			// Splits a flat counter into one index per dimension, last dimension varying fastest;
			// with orders 3 and 4, i = 7 gives indices (1, 3).
			int runningOrder = 1;

			int offset = _dimensions - 1;
			indices[offset] = i % _basisFunctions[offset].Order;
			/* Currently assumes span point in first element */

			for (int j = 1; j < _dimensions; j++)
			{
				int newOffset = offset - 1;
				runningOrder *= _basisFunctions[offset--].Order;
				indices[newOffset] = (i / runningOrder) % _basisFunctions[newOffset].Order;
			}
		}
		/// <summary>
		/// u must be within the range of the knot vector, or ArgumentOutOfRangeException is thrown.
		/// 
		/// Evaluates point starting from the right always.
		/// </summary>
		public virtual T Evaluate( double[] u, out T[] derivatives )
		{
			return Evaluate( u, out derivatives, true );
		}
		/// <summary>
		/// u must be within the range of the knot vector, or ArgumentOutOfRangeException is thrown.
		/// </summary>
		public virtual T Evaluate(double[] u, out T[] derivatives, bool fromRight)
		{
			if( u.Length != _dimensions )
			{
				throw new ArgumentException( "Length of parameter vector, u, must match the number of parametric dimensions." );
			}
			int totalIndices = 1;
			
			for (int i = 0; i < _dimensions; i++ )
			{
				BasisFunction basisFunction = _basisFunctions[i];
				int span = basisFunction.Compute(u[i], fromRight, true);
				_spans[i] = span;
				_spanIndices[i] = span - basisFunction.Degree;
				totalIndices *= basisFunction.Order;
			}

			int[] indices = new int[_dimensions];
			_spanIndices.CopyTo(indices, 0);

			// One slot per combination of derivative orders, up to the degree in each dimension,
			// packed as ComputePackedDerivativesIndex describes; slot 0 is the value itself.
			derivatives = new T[totalIndices];
			bool isFirstTerm = true;
			for( int i = 0; i < totalIndices; i++ )
			{
				ComputeIndices( i, indices );
				InnerEvaluateWithDerivatives( isFirstTerm, indices, ref derivatives );
				isFirstTerm = false;
			}

			return derivatives[0];
		}
		public int ComputePackedIndex( int[] indices )
		{
			return ComputePackedIndex( _dimensions, _controlPointCounts, indices );
		}
		public int ComputePackedDerivativesIndex( int[] iDerivs )
		{
			int[] degrees = new int[_dimensions];
			for (int i = 0; i < _dimensions; i++)
			{
				degrees[i] = _basisFunctions[i].Degree;
			}
			return ComputePackedDerivativeIndex( _dimensions, degrees, iDerivs );
		}

		public T ComputeJacobian( double[] u, out IMatrix jacobian )
		{
			bool isControlPoint = false;

			T[] derivatives;
			Evaluate( u, out derivatives );

			// The Jacobian has one row per range value and one column per parametric dimension.
			int rangeCount = derivatives[0].GetRangeValues().Count;

			if (derivatives[0] is Blossoming.IControlPoint<T>)
			{
				isControlPoint = true;
			}

			var result = new Matrix( rangeCount, _dimensions ); 
			
			int[] derivIndices = new int[_dimensions];
			for( int iParam = 0; iParam < _dimensions; iParam++ )
			{
				for (int iDim = 0; iDim < _dimensions; iDim++)
				{
					// Selects the first derivative along parameter iParam only.
					derivIndices[iDim] = (iDim == iParam) ? 1 : 0;
				}

				T derivative = derivatives[ComputePackedDerivativesIndex( derivIndices )];

				IList<double> values;
				if( isControlPoint )
				{
                    Blossoming.IControlPoint<T> value = (Blossoming.IControlPoint<T>)derivatives[0];
					double derivWeight, weight;
					var derivCoords = ((Blossoming.IControlPoint<T>)derivative).GetRangeValues( out weight ) ;
					var coords = value.GetRangeValues(out derivWeight);

					values = new List<double>( rangeCount );
					// A zero weight is replaced by 1 so the quotient below does not divide by
					// zero.
					derivWeight = MathUtil.IsZero( derivWeight ) ? 1 : derivWeight; 
					for( int i = 0; i <= rangeCount - 1; i++ )
					{
						// Note that this: [sequence]^(h-1) [derivSequence]^(h-1) = [sequence]^h [derivSequence]^(h-1) - [sequence]^h [derivSequence]^h  *  w_1 / w_1^2
						// can simply by derived by solving for [derivSequence]^(h-1) by dividing by [derivSequence]^(h-1)w_1,
						// and then multiplying all terms by w_1 to clear out the denominator.  Thus derivationally
						// it is not the same as [sequence]^(h-1) = [sequence]^h  *w_1 /w_1^2 and then multiplying by w_1.
						values.Add( (derivCoords[i] - (coords[i] * weight / derivWeight)) / derivWeight );
	}
				}
				else
				{
					values = derivative.GetRangeValues();
				}

				for (int iRange = 0; iRange < rangeCount; iRange++)
				{
					result[iRange, iParam] = values[iRange];
				}
			}

			jacobian = result;

			return derivatives[0];
		}



		static private int ComputePackedIndex(int dimensions, int[] controlPointCounts, int[] indices)
		{
			if (indices.Length != dimensions)
			{
				throw new ArgumentException( "Length of indices array needs to match number of parameter dimensions.");
			}

			// Row-major packing with the last dimension varying fastest; with counts 5 and 4,
			// indices (2, 3) pack to 2 * 4 + 3 = 11.
			int dimOffset = dimensions - 1;

			int runningTerms = 1;
			int packedIndex = indices[dimOffset];
			
			while (dimOffset > 0)
			{
				runningTerms *= controlPointCounts[dimOffset--];
				packedIndex += indices[dimOffset] * runningTerms;
			}

			return packedIndex;
		}
		static private int ComputePackedDerivativeIndex(int dimensions, int[] degrees, int[] iDerivs)
		{
			if (degrees.Length != dimensions || iDerivs.Length != dimensions)
			{
				throw new ArgumentException("Length of degrees and iDeriv arrays need to match number of parameter dimensions.");
			}

			// Stride of each dimension in the derivatives array is the product of the later
			// dimensions' orders; with degrees 2 and 3, (1, 0) maps to 4 and (0, 1) to 1.
			int[] offsets = new int[dimensions];
			offsets[dimensions - 1] = 1;
			for (int i = dimensions - 2; i >= 0; i--)
			{
				offsets[i] = offsets[i + 1] * (degrees[i + 1] + 1);
			}

			int result = 0;
			for (int i = 0; i < dimensions; i++)
			{
				result += iDerivs[i] * offsets[i];
			}

			return result;
		}
		public virtual T this[int index]
		{
			get { return _controlPoints[index]; }
			set { _controlPoints[index] = value; }
		}
		/// <summary>
		/// This routine works only with scalar values for T.  The requirement
		/// is that T must have a scalar operation that can be applied: S T SC_MULT
		/// Also an ADD function of the form T ADD.  In addition a simple var T = 0 needs
		/// to be applied in the control point loop for the result.  Not sure how to
		/// check for this in c#, so for now no error checking.
		/// </summary>
		public void Fit(IList<T> functionValues)
		{
			int nPts = _controlPoints.Count;

			if (nPts != functionValues.Count)
			{
				throw new ArgumentException("Number of parameteric (u) values does not match the number of functional values.");
			}

			// Square collocation matrix: one row per Greville abscissa combination, one column per
			// control point.
			Matrix normalSquaredMatrix = new Matrix(nPts, nPts, 1);

			double[][] greville = new double[_dimensions][];
			for (int iDim = 0; iDim < _dimensions; iDim++)
			{
				var abscissae = _basisFunctions[iDim].KnotVector.ComputeGrevilleAbscissae();
				greville[iDim] = new double[abscissae.Count];
				for (int i = 0; i < abscissae.Count; i++)
				{
					greville[iDim][i] = abscissae[i];
				}
			}

			/* Compute n^2 matrix; N_i_j(u_k) */
			for (int iRow = 0; iRow < nPts; iRow++)
			{
				int[] rowIndices = ComputeDimensionIndices( iRow );

				for (int iCurrentDim = 0; iCurrentDim < _dimensions; iCurrentDim++)
				{
					double u = greville[iCurrentDim][rowIndices[iCurrentDim]];
					// Recomputes the basis only when u differs from the last computed value, since
					// rows sharing an abscissa in a dimension reuse it.
					if (u != _basisFunctions[iCurrentDim].LastU)
					{
						_basisFunctions[iCurrentDim].Compute(u);
					}
				}

				for (int iCol = 0; iCol < nPts; iCol++)
				{
					// Each entry is the product of the one-dimensional basis values of the
					// column's control point at the row's abscissae.
					normalSquaredMatrix[iRow, iCol] = 1;

					int[] colIndices = ComputeDimensionIndices( iCol );

					for (int iCurrentDim = 0; iCurrentDim < _dimensions; iCurrentDim++)
					{
						normalSquaredMatrix[iRow, iCol] *= _basisFunctions[iCurrentDim].Basis(colIndices[iCurrentDim]);
					}
				}
			}

			// Interpolation solves for control points directly from the inverse; a singular matrix
			// cannot be fitted.
			IMatrix fitMatrix = normalSquaredMatrix.Inverse;

			/* Could make this more effecient by storing out the terms, but for now simple is better,
			 * since this will likely be used infrequently  This is a V = V .+ U.*M, where V is the
			 * points in the current CPPN, and U is the function value to fit. */

			for (int iCp = 0; iCp < nPts; iCp++)
			{
				for (int iFunctionValue = 0; iFunctionValue < nPts; iFunctionValue++)
				{
					T value = functionValues[iFunctionValue].ScalarMultiply(fitMatrix[iCp, iFunctionValue]);
					// The first term overwrites the existing control point so earlier values do
					// not leak into the sum.
					if (iFunctionValue == 0)
					{
						_controlPoints[iCp] = value;
					}
					else
					{
						_controlPoints[iCp] = _controlPoints[iCp].Add(value);
					}

				}
			}
		}
		static private int[] ComputeDimensionIndices( int dimensions, int[] controlPointCounts, int ip )
		{
			int[] dim = new int[dimensions];
			int runningNpts = 1;
			int currDim = dimensions - 1;

			// Inverse of ComputePackedIndex; with counts 5 and 4, ip = 11 gives (2, 3).
			dim[currDim] = ip % controlPointCounts[currDim];

			for (int i = 1; i < dimensions; i++)
			{
				int nextDim = currDim - 1;
				runningNpts *= controlPointCounts[currDim--];
				dim[nextDim] = (ip / runningNpts) % controlPointCounts[nextDim];
			}

			return dim;
		}
		public int[] ComputeDimensionIndices(int ip)
		{
			return ComputeDimensionIndices( _dimensions, _controlPointCounts, ip );
		}

		public virtual IEnumerator<T> GetEnumerator()
		{
			// Enumerates a snapshot, so changes to the control points during enumeration do not
			// affect it.
			var list = new List<T>();
			foreach (var point in _controlPoints)
			{
				list.Add( point );
			}
			return list.GetEnumerator();
		}

		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return _controlPoints.GetEnumerator();
		}

		public bool Equals( BSplineNp<T> other )
		{
			if( other._dimensions != this._dimensions ){ return false; }
			if( other._controlPointCounts.Length != this._controlPointCounts.Length ) { return false; }
			if( other._controlPoints.Count != this._controlPoints.Count ) { return false; }
			if( other._basisFunctions.Length != this._basisFunctions.Length ) { return false; }

			for (int i = 0; i < _controlPointCounts.Length; i++)
			{
				// Counts are integers, so this amounts to an exact inequality test.
				if (MathUtil.IsNotZero(_controlPointCounts[i] - other._controlPointCounts[i]))
				{
					return false;
				}
			}

			for (int i = 0; i < _controlPoints.Count; i++)
			{
				var thisListOfValues = _controlPoints[i].GetRangeValues();
				var otherListOfValues = other._controlPoints[i].GetRangeValues();

				if (thisListOfValues.Count != otherListOfValues.Count)
				{
					return false;
				}

				for (int j = 0; j < thisListOfValues.Count; j++)
				{
					if (MathUtil.IsNotZero(thisListOfValues[j] - otherListOfValues[j]))
					{
						return false;
					}
				}
			}

			for( int i = 0; i < _basisFunctions.Length; i++ )
			{
				if( _basisFunctions[i].Degree != other._basisFunctions[i].Degree ){ return false; }

				// Knot values are compared within MathUtil's zero tolerance, not exactly.
				var thisList = _basisFunctions[i].KnotVector.CreateKnotList();
				var otherList = other._basisFunctions[i].KnotVector.CreateKnotList();

				if (thisList.Count != otherList.Count)
				{
					return false;
				}

				for (int j = 0; j < thisList.Count; j++)
				{
					if (MathUtil.IsNotZero(thisList[j] - otherList[j]))
					{
						return false;
					}
				}
			}

			return true;
		}
		public override void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
		{
			base.SerializeSimpleTypeMembers( writer );
			writer.WriteValue("dimensions", _dimensions );
			writer.WriteValueCollection<int>("controlPointCounts", _controlPointCounts );
		}
		public override void SerializeCompoundTypeMembers( IFenleLioCompoundTypeWriter writer )
		{
			base.SerializeCompoundTypeMembers( writer );

			List<KnotVector> knotVectors = new List<KnotVector>();
			for (int i = 0; i < _dimensions; i++)
			{
				knotVectors.Add( _basisFunctions[i].KnotVector );
			}

			writer.WriteGenericCollection("KnotVectors", "KnotVector", knotVectors);

			writer.WriteGenericCollection("ControlPoints", "ControlPoint", _controlPoints );
		}
		public override void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
		{
			base.DeserializeSimpleTypeMembers( reader );
			int temp;
			if (reader.ReadValue("dimensions", out temp))
			{
				// Dimensions must be read first; the count loop below and compound deserialisation
				// index the arrays it allocates.
				AllocateDimensionBasedArrays( temp );
			}

			IList<int> temp2 = new List<int>();
			int totalControlPoints = 1;
			if (reader.ReadValueCollection<int>("controlPointCounts", temp2))
			{
				for (int i = 0; i < _dimensions; i++)
				{
					_controlPointCounts[i] = temp2[i];
					totalControlPoints *= temp2[i];
				}
			}
		}
		public override void DeserializeCompoundTypeMembers( IFenleLioCompoundTypeReader reader )
		{
			base.DeserializeCompoundTypeMembers( reader );

			int totalControlPoints = 1;
			List<KnotVector> knotVectors = new List<KnotVector>();
			PersistableEventList<T> points = new PersistableEventList<T>();
			if( reader.ReadGenericCollection( "KnotVectors", "KnotVector", knotVectors ) &&
				reader.ReadGenericCollection( "ControlPoints", "ControlPoint", points ) )
			{
				for (int i = 0; i < _dimensions; i++)
				{
					_basisFunctions[i] = new BasisFunction( knotVectors[i] );
					totalControlPoints *= _controlPointCounts[i];
				}

				// The stored control points must fill the grid given by the saved per-dimension
				// counts.
				if( points.Count != totalControlPoints ){ throw new ArgumentException("Required control point could not be parsed"); }

				// Assigned through the property so the new list's change events are forwarded.
				ControlPoints = points;
			}
		}


		[NoAutoInitialize]
		protected BasisFunction[] _basisFunctions;
		protected PersistableEventList<T> _controlPoints;
		[NoAutoInitialize]
		protected int[] _controlPointCounts;
		[NoAutoInitialize]
		protected int _dimensions;

		[NoAutoInitialize]
		protected int[] _spans;
		[NoAutoInitialize]
		protected int[] _spanIndices;


		public int IndexOf( T item )
		{
			return _controlPoints.IndexOf( item );
		}
		public void Insert( int index, T item )
		{
			throw new NotSupportedException();
		}
		public void RemoveAt( int index )
		{
			throw new NotSupportedException();
		}


		public void Add( T item )
		{
			throw new NotSupportedException();
		}
		public void Clear()
		{
			throw new NotSupportedException();
		}
		public bool Contains( T item )
		{
			return _controlPoints.Contains( item );
		}
		public void CopyTo( T[] array, int arrayIndex )
		{
			_controlPoints.CopyTo( array, arrayIndex );
		}
		public int Count
		{
			get { return _controlPoints.Count; }
		}
		public bool IsReadOnly
		{
			// The point count is fixed by the knot vectors, so structural changes throw; the
			// indexer still replaces points.
			get { return true; }
		}
		public bool Remove( T item )
		{
			throw new NotSupportedException();
		}

	}
}
