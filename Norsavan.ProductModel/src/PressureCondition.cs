using System;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Collections.Generic;


namespace Norsavan.ProductModel
{
	/// <summary>
	/// Frequency-domain pressure on one or more hulls; it integrates panel pressures into the total
	/// force and the moment about the CG.
	/// </summary>
	public class PressureCondition : IPressureCondition
	{
        protected double _rho;
        protected double _gravity;
        protected double _velocity;
        protected double _heading;
        protected double _frequency;
        protected int _numberHulls;
	    protected IList<ICellCenteredDataMesh<Complex>> _hulls;
        protected Point3DVal? _cg;

        /// <summary>
        /// Cached results: changing the hulls clears both, and changing the CG clears only the
        /// moment.
        /// </summary>
        protected Vector3DVal? _totalForce;
        protected Vector3DVal? _totalMoment;
        private int _cachedChannel;

        public PressureCondition()
        {

        }

        public PressureCondition(double rho, double gravity, int numberHulls, double velocity, double heading, double frequency)
        {
            _rho = rho;
            _gravity = gravity;
            _numberHulls = numberHulls;

            _velocity = velocity;
            _heading = heading;
            _frequency = frequency;

            _hulls = new ICellCenteredDataMesh<Complex>[numberHulls];
            _cg = null;
            _totalForce = null;
            _totalMoment = null;
        }

        public double Velocity
        {
            get { return _velocity; }
        }
        public double WaveHeading
        {
            get { return _heading; }
        }
        public double WaveFrequency
        {
            get { return _frequency; }
        }

        public IList<ICellCenteredDataMesh<Complex>> Hulls
        {
            get { return _hulls; }
            set
            {
                _hulls = value;
                _totalForce = null;
                _totalMoment = null;
            }

        }

        public Point3DVal Cg
        {
            // Throws if the CG has not been set.
            get { return _cg.Value; }
            set
            {
                _cg = value;
                _totalMoment = null;
            }

        }

        /// <summary>
        /// Gets the maximum pressure on the surface of the hull 
        /// for a given hull at a particular index of the records
        /// </summary>
        public double GetMaxPressure(int hullIndex, int channelIndex)
        {
            // Because the mesh values are complex, this compares their moduli rather than their
            // signed pressures; with no panels it returns negative infinity.
            if (hullIndex >= _hulls.Count || hullIndex<0)
            {
                throw new IndexOutOfRangeException("hullIndex out of range.");
            }
            if (channelIndex >= _hulls[hullIndex].RecordDescriptors.Count || channelIndex<0)
            {
                throw new IndexOutOfRangeException("channelIndex out of range.");
            }
            double retVal = Double.NegativeInfinity;
            for (int i = 0; i < _hulls[hullIndex].PanelCount; i++ )
            {
                double m = Complex.Modulus(_hulls[hullIndex].GetPanelData(i)[channelIndex]);
                if (m > retVal)
                {
                    retVal = m;
                }
            }

            return retVal;
        }
        /// <summary>
        /// Gets the minimum pressure on the surface of the hull 
        /// for a given hull at a particular index of the records
        /// </summary>
        public double GetMinPressure(int hullIndex, int channelIndex)
        {
            if (hullIndex >= _hulls.Count || hullIndex < 0)
            {
                throw new IndexOutOfRangeException("hullIndex out of range.");
            }
            if (channelIndex >= _hulls[hullIndex].RecordDescriptors.Count || channelIndex < 0)
            {
                throw new IndexOutOfRangeException("channelIndex out of range.");
            }
            double retVal = Double.PositiveInfinity;
            for (int i = 0; i < _hulls[hullIndex].PanelCount; i++)
            {
                double m = Complex.Modulus(_hulls[hullIndex].GetPanelData(i)[channelIndex]);
                if (m < retVal)
                {
                    retVal = m;
                }
            }

            return retVal;
        }
        /// <summary>
        /// Computes the sum of the forces at the mesh centroids * their respective areas.
        /// This is the same as integrating the pressures on the surface of the hull,
        /// with area included. Checks for null in cell centered data mesh.
        /// </summary>
        /// <returns></returns>
        public Vector3DVal ComputeTotalForce()
        {
            return ComputeTotalForce(0);
        }
        /// <summary>
        /// Computes the sum of the moments at the mesh centroids * their respective areas.
        /// This is the same as integrating the pressures on the surface of the hull,
        /// with area included.  Checks for null in cell centered data mesh.
        /// </summary>
        /// <returns>Total Moment</returns>
        public Vector3DVal ComputeTotalTorque()
        {
            return ComputeTotalTorque(0);

        }
        public Vector3DVal ComputeTotalForce(int channel)
        {
            // The cache holds the results of the last channel computed.
            if (_totalForce != null && _cachedChannel == channel)
                return _totalForce.Value;

            Vector3DVal totalForce;
            Vector3DVal totalMoment;

            ComputeForceTorque(out totalForce, out totalMoment, channel);

            _cachedChannel = channel;
            _totalForce = totalForce;
            // If the CG is not set, the moment would be zero, so it is not cached.
            if (_cg == null)
            {
                _totalMoment = null;
            }
            else
            {
                _totalMoment = totalMoment;
            }
            return _totalForce.Value;
        }
        public Vector3DVal ComputeTotalTorque(int channel)
        {
            if (_totalMoment != null && _cachedChannel == channel)
                return _totalMoment.Value;
            if (_cg == null)
            {
                throw new InvalidOperationException("Cannot compute the total moment without the center of gravity.  " +
                    "Please set the CG to a value, then recompute the moment.");
            }

            Vector3DVal totalForce;
            Vector3DVal totalMoment;

            ComputeForceTorque(out totalForce, out totalMoment, channel);

            _cachedChannel = channel;
            _totalForce = totalForce;
            _totalMoment = totalMoment;
            return _totalMoment.Value;
        }

        private bool ComputeForceTorque(out Vector3DVal totalForce, out Vector3DVal totalMoment, int channel)
        {
            // All hulls are checked before summing begins, so a null hull throws without producing
            // a partial total.
            foreach (ICellCenteredDataMesh<Complex> geom in _hulls)   // none of the hulls can be null
            {
                if (geom == null)
                {
                    throw new InvalidOperationException("Not all of the hulls in this pressure condition have been set to a cell-center data mesh.");
                } 
            }

            totalForce = new Vector3DVal();
            totalMoment = new Vector3DVal();

            foreach (ICellCenteredDataMesh<Complex> geom in _hulls)
            {
                for (int idx = 0; idx < geom.PanelCount; ++idx)
                {
                    CellCenteredDataPanel<Complex> panel = geom.GetPanel(idx);
                    if (panel.Data.Count < 1)
                    {
                        continue;
                    }
                    double l;
                    // A NaN panel contributes nothing instead of turning the whole total into NaN.
                    if (double.IsNaN(Complex.Abs(panel.Data[channel])))   // NaN
                    {
                        l = 0;
                    }
                    else
                    {
                        // Only the real part of the pressure is used. For example, area 2 with
                        // pressure 3+4i gives a load of 6 along the normal.
                        l = panel.Area * panel.Data[channel].Real;
                    }

                    Vector3DVal partialForce = panel.Normal.ScalarMultiply(l);
                    if (_cg != null)
                    {
                        // Moment arm from the CG to the centroid, crossed with the panel force: r
                        // × F.
                        Vector3DVal partialMoment = (panel.Centroid - _cg.Value) * partialForce;
                        totalMoment += partialMoment;
                    }

                    totalForce = totalForce.Add(partialForce);

                }


            }

            return true;
        }

	}
}
