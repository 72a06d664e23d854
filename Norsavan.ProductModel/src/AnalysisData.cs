/*
 * Holds one analysis sample: a depth, a pressure, an orbital velocity vector and a classification,
 * each readable and writable through a property with no validation or change notification.
 */
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class AnalysisData
    {
        private double _depth;
        private double _pressure;
        private Vector3DVal _orbitalVelocity;
        private AnalysisClassification _classification;

        /// <summary>
        /// Depth and pressure start at zero and the velocity at a default Vector3DVal; the
        /// classification keeps the default value of its type.
        /// </summary>
        public AnalysisData()
        {
            _depth = 0;
            _pressure = 0;
            _orbitalVelocity = new Vector3DVal();
        }

        public AnalysisData(double depth, double pressure, Vector3DVal orbitalVelocity)
        {
            _depth = depth;
            _pressure = pressure;
            _orbitalVelocity = orbitalVelocity;
        }

        public double Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        public double Pressure
        {
            get { return _pressure; }
            set { _pressure = value; }
        }

        public Vector3DVal OrbitalVelocity
        {
            get { return _orbitalVelocity; }
            set { _orbitalVelocity = value; }
        }

        public AnalysisClassification Classification
        {
            get { return _classification; }
            set { _classification = value; }
        }
    }
}
