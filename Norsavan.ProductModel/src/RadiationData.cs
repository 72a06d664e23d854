using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Plot;
using FenleLio.Geometry.Graph2d;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Packages data on added mass and radiation damping.
    /// Operating conditions are represented by speeds and encounter frequencies.
    /// </summary>
    public class RadiationData : IRAOData
    {
        private SpeedRangeVariants _speeds;
        private FrequencyRangeVariants _omegas;
        private PlotVariableRange _omegaSelected;
        private IList<IList<double>> _tensorValues;
        private TensorCollection<Matrix> _A;
        private TensorCollection<Matrix> _B;
        private NondimRadiation _ndAB;

        protected RadiationData() { }

        public RadiationData(SpeedRangeVariants speeds, FrequencyRangeVariants omegas)
        {
            _speeds = speeds;
            _omegas = omegas;

            // Axis order here must match the tensor's index order (speed first, then encounter
            // frequency), because the interpolator pairs each axis list with a tensor dimension.
            _tensorValues = new List<IList<double>>();
            _tensorValues.Add(_speeds.Speeds.Data);
            _tensorValues.Add(_omegas.Frequencies.Data);

            // Every cell starts as a 6x6 matrix of NaN, so any speed/frequency pair never given to
            // SetValue stays NaN and carries NaN into graphs and interpolation.
            var zeroMat = new Matrix(6, 6, double.NaN);
            _A = new TensorCollection<Matrix>(new int[] { _speeds.Count, _omegas.Count }, zeroMat);
            _B = new TensorCollection<Matrix>(new int[] { _speeds.Count, _omegas.Count }, zeroMat);

            _ndAB = new NondimRadiation();
            _omegaSelected = _omegas.Frequencies;
        }


        /// <summary>
        /// After this call the nondimensional accessors report nondimensional frequencies and
        /// scaled coefficients; the stored matrices themselves are not changed.
        /// </summary>
        public void SetNondim(NondimParameters ndParams)
        {
            _ndAB = new NondimRadiation(ndParams);
            _omegaSelected = _omegas.NDFrequencies;
        }

        /// <summary>
        /// Set the added mass and damping matrices for the specified index.  
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="iOmegaE"></param>
        /// <param name="A"></param>
        /// <param name="B"></param>
        public void SetValue(int iSpeed, int iOmegaE, Matrix A, Matrix B)
        {
            // Copies are stored so later changes to the caller's matrices do not alter the stored
            // data.
            _A[iSpeed, iOmegaE] = new Matrix(A);
            _B[iSpeed, iOmegaE] = new Matrix(B);
        }

        /// <summary>
        /// Return the added mass matrix for the specified index
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="iOmegaE"></param>
        /// <returns></returns>
        public Matrix GetAddedMass(int iSpeed, int iOmegaE)
        {
            return _A[iSpeed, iOmegaE];
        }

        /// <summary>
        /// Return the damping matrix for the specified indices
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="iOmegaE"></param>
        public Matrix GetDamping(int iSpeed, int iOmegaE)
        {
            return _B[iSpeed, iOmegaE];
        }

        /// <summary>
        /// Shared by all instances, so graphs built at the same time on different threads can
        /// interleave colours.
        /// </summary>
        static int _color;
        private static int GetColor()
        {
            // ARGB: black, blue, red, green, brown, gray, orange
            List<int> argb = new List<int>() { -16777216, -16776961, -65536, -16744448,
                -5952982, -8355712, -23296 };

            // The index is advanced before it is read, so after a reset to 0 the first curve gets
            // blue, not black; black only comes back after wrapping past the seventh colour.
            if (++_color == argb.Count)
                _color = 0;

            return argb[_color];
        }

        /// <summary>
        /// Returns a graph2D object for the specified speed showing added mass
        /// for SelectedModes(IJDOF).
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="selectedModes"></param>
        /// <returns></returns>
        public Graph2d GetAddedMass(int iSpeed, IList<int[]> selectedModes)
        {
            // Resetting makes each graph start at the same colour sequence whatever was drawn
            // before.
            _color = 0;
            UnitScaleManager UnitScaleMgr = UnitScaleManager.Current;
            UnitAttribute TimeUnits = new UnitAttribute(DerivedDimension.Frequency);
            UnitAttribute SpeedUnits = new UnitAttribute(DerivedDimension.Speed);
            UnitAttribute EnergyUnits = new UnitAttribute();

            var graph = new Graph2d();
            graph.Title = String.Format("Added Mass for Vessel Speed = {0}",
                UnitScaleMgr.GetDisplayedValue(SpeedUnits, _speeds.Speeds.Data[iSpeed]));
            
            graph.IsLegendVisible = true;
            Extent2d extent = new Extent2d();

            foreach (int[] IJ in selectedModes)
            {
                int i = IJ[0];
                int j = IJ[1];

                List<Point2DVal> samples = new List<Point2DVal>();

                for (int k = 0; k < _omegas.Count; k ++)
                {
                    Matrix A = _A[iSpeed, k];
                    Point2DVal sample = new Point2DVal(_omegas.Frequencies[k], A[i, j]);
                    samples.Add(sample);
                    extent.IncludePoint(sample);
                }

                int argb = GetColor();
                string curveName = String.Format("A[{0},{1}]", i + 1, j + 1);
                graph.Add(new LineGraph2d(curveName, samples, argb, 2, true, "plus", argb, 2, Axis2dType.Y, false));
            }

            IStateVariableDescriptor timeVar = new StateVariableDescriptor("Frequency " + UnitScaleMgr.GetDisplayedUnitAbbreviation(TimeUnits), new Extent1d(extent.Min.X, extent.Max.X), TimeUnits);
            StateVariableDescriptor MotionVar = new StateVariableDescriptor("Added Mass " + UnitScaleMgr.GetDisplayedUnitAbbreviation(EnergyUnits), new Extent1d(extent.Min.Y, extent.Max.Y), EnergyUnits);

            IStateVariable Time = new StateVariable(timeVar, extent.Max.X - extent.Min.X);
            StateVariable MotionMagn = new StateVariable(MotionVar, extent.Max.Y - extent.Min.Y);

            Axis2d xAxis = new Axis2d(Time);
            Axis2d yAxis = new Axis2d(MotionMagn);

            graph.SetAxis(Axis2dType.X, xAxis);
            graph.SetAxis(Axis2dType.Y, yAxis);

            return graph;
        }

        /// <summary>
        /// Returns a graph2D object for the specified speed showing damping
        /// for SelectedModes(IJDOF).
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="selectedModes"></param>
        /// <returns></returns>
        public Graph2d GetDamping(int iSpeed, IList<int[]> selectedModes)
        {
            _color = 0;
            UnitScaleManager UnitScaleMgr = UnitScaleManager.Current;
            UnitAttribute TimeUnits = new UnitAttribute(DerivedDimension.Frequency);
            UnitAttribute SpeedUnits = new UnitAttribute(DerivedDimension.Speed);
            UnitAttribute EnergyUnits = new UnitAttribute();

            var graph = new Graph2d();
            graph.Title = String.Format("Damping for Vessel Speed = {0}",
                UnitScaleMgr.GetDisplayedValue(SpeedUnits, _speeds.Speeds.Data[iSpeed]));
            graph.IsLegendVisible = true;
            Extent2d extent = new Extent2d();

            foreach (int[] IJ in selectedModes)
            {
                int i = IJ[0];
                int j = IJ[1];

                List<Point2DVal> samples = new List<Point2DVal>();

                for (int k = 0; k < _omegas.Count; k ++)
                {
                    Matrix A = _B[iSpeed, k];
                    Point2DVal sample = new Point2DVal(_omegas.Frequencies[k], A[i, j]);
                    samples.Add(sample);
                    extent.IncludePoint(sample);
                }
                int argb = GetColor();
                string curveName = String.Format("B[{0},{1}]", i + 1, j + 1);
                graph.Add(new LineGraph2d(curveName, samples, argb, 2, true, "plus", argb, 2, Axis2dType.Y, false));
            }

            IStateVariableDescriptor timeVar = new StateVariableDescriptor("Frequency " + UnitScaleMgr.GetDisplayedUnitAbbreviation(TimeUnits), new Extent1d(extent.Min.X, extent.Max.X), TimeUnits);
            StateVariableDescriptor MotionVar = new StateVariableDescriptor("Damping " + UnitScaleMgr.GetDisplayedUnitAbbreviation(EnergyUnits), new Extent1d(extent.Min.Y, extent.Max.Y), EnergyUnits);

            IStateVariable Time = new StateVariable(timeVar, extent.Max.X - extent.Min.X);
            StateVariable MotionMagn = new StateVariable(MotionVar, extent.Max.Y - extent.Min.Y);

            Axis2d xAxis = new Axis2d(Time);
            Axis2d yAxis = new Axis2d(MotionMagn);

            graph.SetAxis(Axis2dType.X, xAxis);
            graph.SetAxis(Axis2dType.Y, yAxis);

            return graph;
        }

        public Matrix InterpolateAddedMass(double u, double omegaE)
        {
            double omegaValid = omegaE;
            // Frequencies below the lowest tabulated value are raised to it, so low-frequency
            // requests return the first column's coefficients. Values above the top and any speed
            // are passed on unchanged.
            if (omegaE < _omegas.Frequencies.Min)
                omegaValid = _omegas.Frequencies.Min;
            return TensorCollectionInterpolator.InterpolateValues(this._A, _tensorValues, new double[] { u, omegaValid});
        }

        public Matrix InterpolateDamping(double u, double omegaE)
        {
            double omegaValid = omegaE;
            if(omegaE < _omegas.Frequencies.Min)
                omegaValid = _omegas.Frequencies.Min;
            return TensorCollectionInterpolator.InterpolateValues(this._B, _tensorValues, new double[] { u, omegaValid});
        }

        /// <summary>
        /// Access to data based on DegreeOfFreedom.  Returned as an array of arrays.  First array 
        /// is frequency in ENCOUNTER rad/s, second is added mass, third is damping.
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="iDof"></param>
        /// <param name="jDof"></param>
        /// <returns></returns>
        public double[][] GetAddedMassDamping(int iSpeed, DegreeOfFreedom iDof, DegreeOfFreedom jDof)
        {
            return GetAddedMassDamping(iSpeed, (int)iDof, (int)jDof);
        }

        /// <summary>
        /// Access to data based on DegreeOfFreedom.  Returned as an array of arrays.  First array 
        /// is frequency in ENCOUNTER rad/s, second is added mass, third is damping.
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public double[][] GetAddedMassDamping(int iSpeed, int i, int j)
        {
            double[] frequencyE = _omegas.Frequencies.Data;
            double[] damping = new double[frequencyE.Length];
            double[] addedMass = new double[frequencyE.Length];
            for (int iOmega = 0; iOmega < frequencyE.Length; iOmega ++)
            {
                addedMass[iOmega] = _A[iSpeed, iOmega][i, j];
                damping[iOmega] = _B[iSpeed, iOmega][i, j];
            }
            return new double[][] { frequencyE, addedMass, damping };
        }

        /// <summary>
        /// Access to scaled data based on DegreeOfFreedom.  Returned as an array of arrays.  First array 
        /// is the selected frequency, second is added mass, third is damping.
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public double[][] GetAddedMassDampingNondim(int iSpeed, int i, int j)
        {
            // Frequencies come from _omegaSelected, which is dimensional until SetNondim is
            // called, while the coefficients are scaled only by whatever _ndAB holds at the time.
            double[] frequencyE = _omegaSelected.Data;
            double[] damping = new double[frequencyE.Length];
            double[] addedMass = new double[frequencyE.Length];
            for (int iOmega = 0; iOmega < frequencyE.Length; iOmega++)
            {
                // Each entry is scaled by its own factor; for example a value of 2.0 with a scale
                // of 0.5 is returned as 1.0.
                addedMass[iOmega] = _A[iSpeed, iOmega][i, j] * _ndAB.ScaleMatrixA[i, j];
                damping[iOmega] = _B[iSpeed, iOmega][i, j] * _ndAB.ScaleMatrixB[i, j];
            }
            return new double[][] { frequencyE, addedMass, damping };
        }

        /// <summary>
        /// Returns a PlotObjects instance with specified data. One speed and one pair of modes.  
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="iDof"></param>
        /// <param name="jDof"></param>
        /// <returns></returns>
        public RAODataSetPlot GetIJPlot(int iSpeed, int iDof, int jDof)
        {
            double[][] parsedData = GetAddedMassDampingNondim(iSpeed, iDof, jDof);
            PlotVariableRange omegaA = new PlotVariableRange(parsedData[1], _ndAB.GetVariableA(iDof, jDof));
            PlotVariableRange omegaB = new PlotVariableRange(parsedData[2], _ndAB.GetVariableB(iDof, jDof));
            // The x-values come from the full frequency range object, not from the returned
            // frequency array.
            PointSeries aSeries = new PointSeries(_omegas, omegaA, omegaA.Name);
            PointSeries bSeries = new PointSeries(_omegas, omegaB, omegaB.Name);
            // Heading is passed as 0, because radiation data has no heading dimension.
            return new RAODataSetPlot(aSeries, bSeries, _ndAB.GetName( iDof, jDof), _speeds.Speeds.Data[iSpeed], 0, double.PositiveInfinity, 1.0);
        }

        /// <summary>
        /// Not supported for radiation data; returns null.
        /// </summary>
        /// <param name="ijDof"></param>
        /// <param name="iSpeed"></param>
        /// <param name="iHeading"></param>
        /// <param name="iAmp"></param>
        /// <returns></returns>
        public RAODataSetPlot GetPlot(int ijDof, int iSpeed, int iHeading, int iAmp)
        {
            return null;
        }


        /// <summary>
        /// Not supported for radiation data; returns null.
        /// </summary>
        /// <param name="ijDof"></param>
        /// <param name="iSpeed"></param>
        /// <param name="iAmp"></param>
        /// <returns></returns>
        public FenleLio.Geometry.Plot.SurfacePlot[] GetContourPlot(int ijDof, int iSpeed, int iAmp)
        {
            return null;
        }


        /// <summary>
        /// Return a linear grid to assist with evaluation of surfaces
        /// </summary>
        /// <returns></returns>
        public SurfacePlot GetGrid()
        {
            // The grid has frequency on one axis and speed on the other.
            return new SurfacePlot(_omegas, _speeds);
        }


        /// <summary>
        /// Return the SpeedRangeVariants that was used to construct this data object
        /// </summary>
        public SpeedRangeVariants Speeds
        {
            get { return _speeds; }
        }

        /// <summary>
        /// Return the FrequencyRangeVariants that was used to construct this data object
        /// </summary>
        public FrequencyRangeVariants Frequencies
        {
            get { return _omegas; }
        }

        #region IFenleLioSerializable Members

        /// <summary>
        /// Only the two tensors are read back; speeds, frequencies, axis lists and scaling are left
        /// as they were set by the constructor. If an entry is missing, the field it would fill
        /// keeps its previous value.
        /// </summary>
        public void Deserialize(string name, IFenleLioCompoundTypeReader reader)
        {
            IFenleLioSerializable instance;

            if (reader.ReadAndCreateInstance(name + "AddedMass", out instance))
                _A = instance as TensorCollection<Matrix>;

            if (reader.ReadAndCreateInstance(name + "Damping", out instance))
                _B = instance as TensorCollection<Matrix>;
        }

        public void Serialize(string name, IFenleLioCompoundTypeWriter writer)
        {
            // The entry names are the given name plus a suffix, and Deserialize must use the same
            // suffixes.
            writer.WriteSerializableInstance(name + "AddedMass", _A);
            writer.WriteSerializableInstance(name + "Damping", _B);
        }

        #endregion
    }
}
