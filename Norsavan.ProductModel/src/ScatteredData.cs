/*
 * Merges point clouds that carry named scalar and vector channels. The constructor stores the
 * points and counts them once, and Add registers each channel under a name. BuildCollection
 * concatenates the points and each channel across all inputs, taking the channel names from the
 * first input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class ScatteredData : IScatteredData
    {
        int _count;
        IEnumerable<Point3DVal> _points;
        IDictionary<string, IEnumerable<double>> _scalars;
        IDictionary<string, IEnumerable<Vector3DVal>> _vectors;

        public ScatteredData(IEnumerable<Point3DVal>points)
        {
            _points = points;
            // The count is taken once here by enumerating the points, so DisplayCount does not
            // follow any later change to that sequence.
            _count = points.Count();
            _scalars = new Dictionary<string, IEnumerable<double>>();
            _vectors = new Dictionary<string, IEnumerable<Vector3DVal>>();
        }

        public void Add(string description, IEnumerable<double>data)
        {
            // Dictionary.Add throws ArgumentException if a channel with this description is
            // already present.
            _scalars.Add(description, data);
        }

        public void Add(string description, IEnumerable<Vector3DVal> data)
        {
            _vectors.Add(description, data);
        }

        #region ----- Implementation of IScatteredData
        public int DisplayCount
        {
            get { return _count; }
        }

        public IEnumerable<Point3DVal> DisplayPoints
        {
            get { return _points; }
        }

        public IDictionary<string, IEnumerable<double>> DisplayScalars
        {
            get { return _scalars; }
        }

        public IDictionary<string, IEnumerable<Vector3DVal>> DisplayVectors
        {
            get { return _vectors; }
        }
        #endregion

        public static IScatteredData BuildCollection(IEnumerable<IScatteredData>dataCollection)
        {
            //--- Simple concatenation
            IEnumerable<Point3DVal> points = new List<Point3DVal>();
            foreach (var o in dataCollection)
            {
                // Concat is deferred, so inputs of 4, 5 and 6 points are only read, as 15 points,
                // when the constructor counts them.
                points = points.Concat(o.DisplayPoints);
            }
            // With an empty dataCollection, the First() calls below throw
            // InvalidOperationException.
            var result = new ScatteredData(points);

            //--- Vectors
            foreach (var s in dataCollection.First().DisplayVectors.Keys)
            {
                IEnumerable<Vector3DVal> data = new List<Vector3DVal>();
                foreach (var o in dataCollection)
                {
                    // Every input must contain each vector key of the first input, or the indexer
                    // throws KeyNotFoundException.
                    data = data.Concat(o.DisplayVectors[s]);
                }
                result.Add(s, data);
            }

            //--- Scalars
            foreach (var s in dataCollection.First().DisplayScalars.Keys)
            {
                IEnumerable<double> data = new List<double>();
                foreach (var o in dataCollection)
                {
                    // Scalar keys follow the same rule, and keys found only in later inputs are
                    // dropped.
                    data = data.Concat(o.DisplayScalars[s]);
                }
                result.Add(s, data);
            }

            return result;
        }
    }
}
