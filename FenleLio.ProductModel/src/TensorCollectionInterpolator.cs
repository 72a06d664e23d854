using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Static class of helper methods for interpolating within a tensor collection
	/// </summary>
	public static class TensorCollectionInterpolator
	{

        #region public Methods

        /// <summary>
        /// Interpolates values from a TensorCollection using multilinear interpolation.   
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="tensorValues"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static T InterpolateAssignOperatorValues<T>(TensorCollection<T> collection, IList<IList<double>> tensorValues,
                IList<double> values) where T : ICloneable, IAssignOperators<T>, new()
        {
            return InternalInterpolateValues<T>(collection, tensorValues, values);
         }

        /// <summary>
        /// Interpolates values from a TensorCollection using multilinear interpolation.   
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="tensorValues"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static T InterpolateValues<T>(TensorCollection<T> collection, IList<IList<double>> tensorValues, 
                IList<double> values) where T : ICloneable, IControlPoint<T>, new()
        {
            return InternalInterpolateValues<T>(collection, tensorValues, values);
        }

        private static T InternalInterpolateValues<T>(TensorCollection<T> collection, IList<IList<double>> tensorValues, 
                IList<double> values) where T: ICloneable, new()
        {
            // The lock keeps the collection from changing while it is read and sliced.
            lock (collection.SyncRoot)
            {
                if (tensorValues.Count != collection.Dimensions)
                    throw new ArgumentOutOfRangeException("tensorValues",
                        string.Format("Count must match the collection dimension: tensorValues.Count = {0}, collection.Dimensions = {1}, collection.Size = {2} ",
                        tensorValues.Count, collection.Dimensions, collection.Size));

                if (values.Count != collection.Dimensions)
                    throw new ArgumentOutOfRangeException("values",
                        string.Format("Count must match the collection dimension: values.Count = {0}, collection.Dimensions = {1}",
                        values.Count, collection.Dimensions));

                // Verify that tensorValues increase monotonically and that values are within the range of tensorValues
                foreach (IList<double> tVals in tensorValues)
                {
                    // Each axis needs at least one entry; an empty axis list throws here.
                    double previous = tVals[0];
                    for (int i = 1; i < tVals.Count; i++)
                    {
                        if (tVals[i] <= previous)
                            throw new ArgumentException("The tensorValues[i] must increase monotonically without duplicates.");
                        previous = tVals[i];
                    }
                }

                for (int i = 0; i < values.Count; i++)
                {
                    // Values up to EffZero outside an axis are still accepted; FindRange then
                    // matches them to the end point.
                    if (values[i] < tensorValues[i][0] - MathUtil.EffZero ||
                        values[i] > tensorValues[i][tensorValues[i].Count - 1] + MathUtil.EffZero)
                        throw new ArgumentOutOfRangeException("The value to be interpolated is outside the range of valid tensor values.");
                }

                // Determine the cell and fractional location within that cell in the tensor collection for each value we're interpolating.  We can't do interpolation
                // in one step unless we have a rectilinear distribution of control points in the tensor grid.
                // At the end of this loop indices, and fractions will have all values needed to do the interpolation.  We save the 
                // bounds on the indices and fractions for use later.
                List<IndexRange> indices = new List<IndexRange>();
                List<double> fractions = new List<double>();

                // An exact or near-exact grid hit gives a single index and no fraction entry, so
                // fractions has entries only for axes that fall between two points.
                for (int i = 0; i < values.Count; i++)
                {
                    double fraction;
                    // Store the indices that the values fall within.
                    indices.Add(FindRange(values[i], out fraction, tensorValues[i]));
                    
                    // Store the fractional location that the values fall within
                    if (fraction > 0.0)
                        fractions.Add(fraction);
                }

                
                // Slice the tensor to create a grid that we can interpolate using the information earlier determined
                var sliced = collection.Slice(indices); 

        
                var clonedSlicedCollection = new List<T>(sliced);
                var firstObj = clonedSlicedCollection[0];
                // The clone supplies an instance of the right shape; its values are zeroed below
                // before the sum.
                T Interpolated = (T) firstObj.Clone(); // Clone the first point to get the N-Dim+1 versions of T
                // Size 1 means every value hit a grid point, so the clone of that point is
                // returned as is.
                if (sliced.Size != 1)
                {
                    IControlPoint<T> ICPInterpolated = Interpolated as IControlPoint<T>;
                    IAssignOperators<T> IAOpInterpolated = Interpolated as IAssignOperators<T>;
                    if (ICPInterpolated != null)
                        ICPInterpolated = (IControlPoint<T>) ICPInterpolated.ScalarMultiply(0.0);   // Zero it out
                    else if (IAOpInterpolated != null)
                        IAOpInterpolated.AssignScale(0.0);  // Zero it out
                    
                    // Now interpolate based on cloned information in collection
                    for (int i = 0; i < sliced.Size; i++)
                    {
                        // Interpolate Values
                        var Index = sliced.GetIndices(i);   
                        // Multilinear weight: the product of 1-f for a lower corner and f for an
                        // upper one. In 2-D with f = 0.25 and 0.5 the corner (1,0) gets 0.25 * 0.5
                        // = 0.125, and all weights add up to 1.
                        double Factor = 1.0;
                        for (int j = 0; j < Index.Count; j++)
                            Factor = Factor * LinearBasisFunction(Index[j], fractions[j]); 

                        if (ICPInterpolated != null)
                        {
                            Interpolated = ICPInterpolated.Add(((IControlPoint<T>)clonedSlicedCollection[i]).ScalarMultiply(Factor));
                            ICPInterpolated = (IControlPoint<T>)Interpolated;
                        }
                        else if (IAOpInterpolated != null)
                        {
                            IAOpInterpolated.AssignAddScale(clonedSlicedCollection[i], Factor);
                        }
                    } 
                }
                return Interpolated;
            }

        }

		/// <summary>
		/// Calculates the closest value to the specified value within the tensor
		/// similar to an interpolation operation except the "actual" value is returned
		/// This routine converts to a range on the tensorCollection except for rand [1,1]
		/// Linear basis function. 
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="collection"></param>
		/// <param name="tensorValues"></param>
		/// <param name="values"></param>
		/// <returns></returns>
		public static T ClosestValue<T>(TensorCollection<T> collection, IList<IList<double>> tensorValues, 
			IList<double> values) where T : ICloneable, IControlPoint<T>, new()
		{
			lock (collection.SyncRoot)
			{
				if (tensorValues.Count != collection.Dimensions)
					throw new ArgumentOutOfRangeException("tensorValues", "Count must match the collection dimension.");

				if (values.Count != collection.Dimensions)
					throw new ArgumentOutOfRangeException("values", "Count must match the collection dimension.");

				// Verify that tensorValues increase monotonically and that values are within the range of tensorValues
				foreach (IList<double> tVals in tensorValues)
				{
					double previous = tVals[0];
					for (int i = 1; i < tVals.Count; i++)
					{
						if (tVals[i] <= previous)
							throw new ArgumentException("The tensorValues[i] must increase monotonically without duplicates.");
						previous = tVals[i];
					}
				}
				for (int i = 0; i < values.Count; i++)
				{
					if (values[i] < tensorValues[i][0] - MathUtil.EffZero ||
						values[i] > tensorValues[i][tensorValues[i].Count - 1] + MathUtil.EffZero)
						throw new ArgumentOutOfRangeException("The value to be interpolated is outside the range of valid tensor values.");
				}

				List<int> indices = new List<int>();
				for (int i = 0; i < values.Count; i++)
				{
					double fraction;
					IndexRange idx = FindRange(values[i], out fraction, tensorValues[i]);
					// Below halfway picks the lower grid point, and halfway or above picks the
					// upper one.
					indices.Add(fraction < 0.5 ? idx.LowerBound : idx.UpperBound);
				}
				T value = collection[indices];

				// Scaling by 1.0 returns a new object, so the caller never gets a reference into
				// the collection.
				return value.ScalarMultiply(1.0);  // Return a clone of the value and throw out the temporaries
			}

		}

        #endregion

        #region private Methods

        private static double LinearBasisFunction(int index, double fraction)
		{
			// Only the two corners of a cell, 0 and 1, have a basis function.
			if (index < 0 || index > 1) 
			{
				string msg = String.Format("index = {0}", index);
				throw new ArgumentOutOfRangeException("index", msg);
			}
			if (fraction < 0 || fraction > 1)
				throw new ArgumentOutOfRangeException("fraction");

			if (index == 0)
				return 1 - fraction;
			else
				return fraction;
		}

		/// <summary>
		/// Scans in ascending order; `upper` ends as the last index below the value and `lower` as
		/// the first index above it. The constructor gets them in that order.
		/// </summary>
		private static IndexRange FindRange(double value, out double fraction, IList<double> data)
		{
			int upper = data.Count;
			int lower = 0;

			// Loop through values, looking for the value 
			// if we find it, then just return the index with no fraction
			for (int i = 0; i < data.Count; i++)
			{
				// An exact match or one within IsZero tolerance gives a single index and zero
				// fraction.
				if (value == data[i])
				{
					fraction = 0.0;
					return new IndexRange(i);
				}

				double diffVal = value - data[i];
				if(MathUtil.IsZero(diffVal))
				{
					fraction = 0.0;
					return new IndexRange(i);
				}

				// If value is greater then past value, then use that as upper
				if (diffVal > 0.0)
					upper = i;
				// otherwise stop... as soon as we get less then the value then we need to quit
				if (diffVal < 0.0)
				{
					lower = i;
					break;
				}
			}

			IndexRange idxRange = new IndexRange(upper, lower);
			// Fraction across the cell: for data {0, 2, 4} and value 3, (3-2)/(4-2) = 0.5.
			fraction = (value - data[upper])/(data[lower] - data[upper]);

			return idxRange;
		}
        #endregion
	}
}
