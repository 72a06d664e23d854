using System;
using System.Collections.Generic;
using System.Text;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Geometry.Graph2d;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Norsavan engine output data for RAO's for a vessel motion RAO project.
    /// </summary>
    public class RAOData : IRAOData
    {
        private PlotVariableRange _omegaSelected;
        private IList<IList<double>> _tensorValues;
        private TensorCollection<CMatrix> _dataTensor;
        private NondimRAO _nd;

        /// <summary>
        /// This is the default constructor.
        /// </summary>
        protected RAOData() { }

        /// <summary>
        /// This is a designing constructor.  It instantiates a RAOData object in which
        /// all values are NaN, except for dimensional information provided from theContractVariables.
        /// </summary>
        /// <param name="speeds">Speed dimensions</param>
        /// <param name="betas">Heading dimensions</param>
        /// <param name="omegas">Encounter frequency dimensions</param>
        /// <param name="amps">Amplitude dimensions</param>
        public RAOData(SpeedRangeVariants speeds, HeadingRangeVariants betas, 
            FrequencyRangeVariants omegas, AmplitudeRangeVariants amps = null)
        {
            this.Speeds = speeds;
            this.Headings = betas;
            this.Frequencies = omegas;
            // When no amplitudes are given, a single amplitude of 1.0 is used, so the fourth
            // tensor dimension always has at least one entry and amplitude index 0 is always
            // valid.
            this.Amplitudes = amps is not null ? amps : new AmplitudeRangeVariants(new double[] { 1.0 }, 1.0);

            // The axis order speed, heading, frequency, amplitude must match the tensor index
            // order and the order of the point passed to the interpolator.
            _tensorValues = new List<IList<double>>();
            _tensorValues.Add(this.Speeds.Speeds.Data);
            _tensorValues.Add(this.Headings.Headings.Data);
            _tensorValues.Add(this.Frequencies.Frequencies.Data);
            _tensorValues.Add(this.Amplitudes.Amplitudes.Data);

            var nanCVal = new ComplexVal(double.NaN, double.NaN);
            // Each cell is a single-column matrix of six NaN complex values, one per degree of
            // freedom; cells that are never set stay NaN.
            var colVal = new CMatrix(new ComplexVal[]{ nanCVal, nanCVal, nanCVal, nanCVal, nanCVal, nanCVal});

            _dataTensor = new TensorCollection<CMatrix>(new int[] { this.Speeds.Count, this.Headings.Count, 
                this.Frequencies.Count, this.Amplitudes.Count }, colVal);
            this._nd = new NondimRAO();

            _omegaSelected = this.Frequencies.Frequencies;
            _color = 0;
        }


        /// <summary>
        /// Access the RAO for the specified heading, amplitude and frequency indices.
        /// If no amplitude index is specified, assumes 0
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="iBeta"></param>
        /// <param name="iOmega"></param>
        /// <param name="iAmp"></param>
        /// <returns></returns>
        public ComplexVal[] this[ int iSpeed, int iBeta, int iOmega, int iAmp = 0 ]
        {
            // The getter returns column 0 of the stored matrix. The setter wraps the given array
            // in a new matrix, so the caller's array is not kept.
            get { return _dataTensor[iSpeed, iBeta, iOmega, iAmp].Column(0); }
            set { _dataTensor[iSpeed, iBeta, iOmega, iAmp] = new CMatrix(value); }
        }

        /// <summary>
        /// Returns a ComplexVal array that represents an RAO at a speed, amplitude, heading and frequency.
        /// </summary>
        /// <param name="u"></param>
        /// <param name="beta"></param>
        /// <param name="omega"></param>
        /// <param name="amp"></param>
        /// <returns></returns>
        public ComplexVal[] GetInterpolatedValue(double u, double beta, double omega, double amp = 1.0)
        {
            // The default amplitude of 1.0 matches the single amplitude used when none are given
            // to the constructor.
            return TensorCollectionInterpolator.InterpolateValues(this._dataTensor,
            this._tensorValues, new double[] { u, beta, omega, amp }).Column(0);
        }


        /// <summary>
        /// Sets the nondimensional scaling of motion RAOs.
        /// </summary>
        /// <param name="ndParams"></param>
        public void SetNondimMotion(NondimParameters ndParams)
        {
            // Every scaling setter resets _omegaSelected to the dimensional frequencies, so RAO
            // plots always have dimensional frequency on the x-axis.
            _nd.SetMotionRAO(ndParams);
            _omegaSelected = this.Frequencies.Frequencies;
        }

        public void SetNondimFroudeKrylov(NondimParameters ndParams)
        {
            _nd.SetFroudeKrylovRAO(ndParams);
            _omegaSelected = this.Frequencies.Frequencies;
        }

        public void SetNondimDiffraction(NondimParameters ndParams)
        {
            _nd.SetDiffractionRAO(ndParams);
            _omegaSelected = this.Frequencies.Frequencies;
        }

        public void SetNondimExciting(NondimParameters ndParams)
        {
            _nd.SetExcitingRAO(ndParams);
            _omegaSelected = this.Frequencies.Frequencies;
        }

        public void SetNondimLoads(NondimParameters ndParams)
        {
            _nd.SetLoadRAO(ndParams);
            _omegaSelected = this.Frequencies.Frequencies;
        }

        /// <summary>
        /// Retrieves the graph of motion vs frequency for the specified motion, speed and heading indices.
        /// </summary>
        /// <param name="iSpeed"></param>
        /// <param name="iHeading"></param>
        /// <param name="iDof"></param>
        /// <returns></returns>
        public Graph2d GetRAO(int iSpeed, int iHeading, DegreeOfFreedom iDof)
        {
            // Resetting first means the single magnitude/phase pair always gets the same colour,
            // since GetColor advances before it reads.
            _color = 0;             // Need to reset graphing colors state here.
            UnitScaleManager UnitScaleMgr = UnitScaleManager.Current;
            UnitAttribute FrequencyUnits = new UnitAttribute(DerivedDimension.Frequency);
            UnitAttribute AngleUnits = new UnitAttribute(DerivedDimension.Angle);
            UnitAttribute SpeedUnits = new UnitAttribute(DerivedDimension.Speed);
            UnitAttribute MotionUnits;
            if (iDof == DegreeOfFreedom.Surge || iDof == DegreeOfFreedom.Sway || iDof == DegreeOfFreedom.Heave)
                MotionUnits = new UnitAttribute(BaseDimension.Length);
            else if(iDof == DegreeOfFreedom.Roll || iDof == DegreeOfFreedom.Pitch || iDof == DegreeOfFreedom.Yaw)
                MotionUnits = new UnitAttribute(DerivedDimension.Angle);
            else
                MotionUnits = new UnitAttribute();

            // Amplitude index 0 is always used here, and the values pass through the current
            // nondimensional scaling, which may not match the length or angle units chosen above.
            var Output = parseRAO((int)iDof, iSpeed, iHeading, 0);

            var graph = new Graph2d();
            graph.Title = String.Format("Motion RAO for Vessel Speed = {0}, Beta = {1};",
            UnitScaleMgr.GetDisplayedValue(SpeedUnits, this.Speeds.Speeds.Data[iSpeed]),
            UnitScaleMgr.GetDisplayedValue(AngleUnits, this.Headings.Headings.Data[iHeading]));
            graph.IsLegendVisible = true;


            Extent2d extentMag = new Extent2d();
            Extent2d extentPhase = new Extent2d();

            List<Point2DVal> magtnPoints = new List<Point2DVal>();
            List<Point2DVal> phasePoints = new List<Point2DVal>();
            for (int i = 0; i < this.Frequencies.Count; i++)
            {
                Point2DVal A = new Point2DVal(Output[0][i], Output[1][i]);
                Point2DVal P = new Point2DVal(Output[0][i], Output[2][i]);
                magtnPoints.Add(A);
                phasePoints.Add(P);
                extentMag.IncludePoint(A);
                extentPhase.IncludePoint(P);
            }

            int argb = GetColor();
            graph.Add(new LineGraph2d(String.Format("{0} Magnitude", iDof.ToString()), magtnPoints, argb, 2, true, "none", argb, 2, Axis2dType.Y, false));
            graph.Add(new LineGraph2d(String.Format("{0} Phase", iDof.ToString()), phasePoints, argb, 2, true, "plus", argb, 2, Axis2dType.Y2, false));

            IStateVariableDescriptor OmegaVar = new StateVariableDescriptor("Frequency " + UnitScaleMgr.GetDisplayedUnitAbbreviation(FrequencyUnits), new Extent1d(extentMag.Min.X, extentMag.Max.X), FrequencyUnits);
            IStateVariableDescriptor MotionVar = new StateVariableDescriptor("Motion Magnitude " + UnitScaleMgr.GetDisplayedUnitAbbreviation(MotionUnits), new Extent1d(extentMag.Min.Y, extentMag.Max.Y), MotionUnits);
            // The phase axis is built with angle units.
            StateVariableDescriptor PhaseVar = new StateVariableDescriptor("Motion Phase " + UnitScaleMgr.GetDisplayedUnitAbbreviation(AngleUnits), new Extent1d(extentPhase.Min.Y, extentPhase.Max.Y), AngleUnits);

            IStateVariable Omega = new StateVariable(OmegaVar, extentMag.Max.X - extentMag.Min.X);
            IStateVariable MotionMagn = new StateVariable(MotionVar, extentMag.Max.Y - extentMag.Min.Y);
            StateVariable MotionPhase = new StateVariable(PhaseVar, extentPhase.Max.Y - extentPhase.Min.Y);

            Axis2d xAxis = new Axis2d(Omega);
            Axis2d yAxis = new Axis2d(MotionMagn);
            Axis2d zAxis = new Axis2d(MotionPhase);

            graph.SetAxis(Axis2dType.X, xAxis);
            graph.SetAxis(Axis2dType.Y, yAxis);
            graph.SetAxis(Axis2dType.Y2, zAxis);
            return graph;
        }

        /// <summary>
        /// Shared by every instance of this class, separate from the counter in RadiationData.
        /// </summary>
        static int _color;
        private static int GetColor()
        {
            // ARGB: black, blue, red, green, brown, gray, orange
            List<int> argb = new List<int>() { -16777216, -16776961, -65536, -16744448,
                -5952982, -8355712, -23296 };

            if (++_color == argb.Count)
                _color = 0;

            return argb[_color];
        }

        /// <summary>
        /// Retrieves a Response Amplitude Operator (RAO) for the specified motion DOF, speed, heading and amplitude
        /// </summary>
        /// <param name="iDof"></param>
        /// <param name="iSpeed"></param>
        /// <param name="iHeading"></param>
        /// <param name="iAmp"></param>
        /// <returns></returns>
        public IResponseAmplitudeOperator GetRAO(int iDof, int iSpeed, int iHeading, int iAmp)
        {
            double speed = this.Speeds.Speeds[iSpeed];
            double heading = this.Headings.Headings[iHeading];
            // Degree-of-freedom indices are zero-based, while MotionType values are taken to start
            // at 1; for example index 2 becomes MotionType 3.
            MotionType mtype = (MotionType)(iDof + 1);
            double[] omegas = this.Frequencies.Frequencies.Data;
            var values = new Complex[omegas.Length];
            for (int i = 0; i < omegas.Length; i ++)
            {
                // Raw stored values are used with no nondimensional scaling, unlike parseRAO.
                values[i] = new Complex(this._dataTensor[iSpeed, iHeading, i, iAmp][iDof, 0]);
            }
            return new ResponseAmplitudeOperator(speed, heading, mtype, omegas, values);
        }

        private double[][] parseRAO(int iDof, int iSpeed, int iHeading, int iAmp)
        {
            double[][] results = new double[3][];
            results[0] = new double[this.Frequencies.Count];
            results[1] = new double[this.Frequencies.Count];
            results[2] = new double[this.Frequencies.Count];

            for (int i = 0; i < this.Frequencies.Count; i++)
            {
                // The wave number at each frequency is passed so the scaling can depend on it.
                double k = this.Frequencies.WaveNumbers[i];
                ComplexVal result = this._dataTensor[iSpeed, iHeading, i, iAmp][iDof,0];
                double[] parsed = this._nd.Scale(result, iDof, k);
                // The x-value is taken from _omegaSelected, which every scaling setter resets to
                // dimensional frequencies.
                results[0][i] = _omegaSelected[i];
                results[1][i] = parsed[0];
                results[2][i] = parsed[1];
            }

            return results;
        }


        /// <summary>
        /// Returns a PlotObjects instance with specified data. One speed and one heading.  
        /// </summary>
        /// <param name="iDof"></param>
        /// <param name="iSpeed"></param>
        /// <param name="iHeading"></param>
        /// <param name="iAmp"></param>
        /// <returns></returns>
        public RAODataSetPlot GetPlot(int iDof, int iSpeed, int iHeading, int iAmp)
        {
            double[][] parsedData = parseRAO(iDof, iSpeed, iHeading, iAmp);
            PlotVariableRange omegaA = new PlotVariableRange(parsedData[1], _nd.GetVariable(iDof, 0));
            PlotVariableRange omegaB = new PlotVariableRange(parsedData[2], _nd.GetVariable(iDof, 1));
            PointSeries aSeries = new PointSeries(this.Frequencies, omegaA, omegaA.Name);
            PointSeries bSeries = new PointSeries(this.Frequencies, omegaB, omegaB.Name);
            return new RAODataSetPlot(aSeries, bSeries, _nd.GetName(iDof), this.Speeds.Speeds[iSpeed], this.Headings.Headings[iHeading], double.PositiveInfinity, 1.0);
        }

        /// <summary>
        /// Returns a SurfacePlot list with TWO variableRange objects,
        /// that represents BOTH a magnitude and a phase at all headings and frequencies for 
        /// a selected wave amplitude, I, at a specific speed.
        /// </summary>
        /// <param name="iDof"></param>
        /// <param name="iSpeed"></param>
        /// <param name="iAmp"></param>
        /// <returns></returns>
        public FenleLio.Geometry.Plot.SurfacePlot[] GetContourPlot(int iDof, int iSpeed, int iAmp)
        {
            // Arrays are indexed as [frequency, heading], in the same order as the SurfacePlot
            // axes built below.
            double[,] rao0 = new double[this.Frequencies.Count, this.Headings.Count];
            double[,] rao1 = new double[this.Frequencies.Count, this.Headings.Count];
            for (int iBeta = 0; iBeta < this.Headings.Count; iBeta++)
            {
                // The RAO is parsed once per heading, and each parse fills one heading column for
                // every frequency.
                var parsedData = parseRAO(iDof, iSpeed, iBeta, iAmp);
                for (int d = 0; d < this.Frequencies.Count; d++)
                {
                    rao0[d, iBeta] = parsedData[1][d];
                    rao1[d, iBeta] = parsedData[2][d];
                }
            }
            // The title text comes from the selected speed display rather than the raw speed
            // value.
            string speedStr = this.Speeds.Selected.GetString(iSpeed, true);
            PlotVariable var0 = _nd.GetVariable(iDof, 0);
            PlotVariable var1 = _nd.GetVariable(iDof, 1);
            SurfacePlot[] results = new SurfacePlot[] {new SurfacePlot(this.Frequencies, this.Headings), null};
            results[0].SetData(rao0, var0);
            results[0].Title = var0.Name + " at " + speedStr;
            results[1] = new SurfacePlot(this.Frequencies, this.Headings);
            results[1].SetData(rao1, var1);
            results[1].Title = var1.Name + " at " + speedStr;
            return results;
        }


        /// <summary>
        /// Returns the speed range that this instance is designed to operate on.
        /// </summary>
        public SpeedRangeVariants Speeds { get; private set; }

        /// <summary>
        /// Returns the array of heading selection operating points that are used to process
        /// some operations for this instance.
        /// </summary>
        public HeadingRangeVariants Headings { get; private set; }

        /// <summary>
        /// Get the the phenomenological frequency range object
        /// </summary>
        public FrequencyRangeVariants Frequencies { get; private set; }

        public AmplitudeRangeVariants Amplitudes { get; private set; }

        /// <summary>
        /// Determine the index of the amplitude in the range of amplitudes closest to the value
        /// </summary>
        /// <param name="amp"></param>
        /// <returns></returns>
        public int FindClosestAmplitudeIndex(double amp)
        {
            // This returns the index of the nearest tabulated amplitude; the value itself is not
            // interpolated.
            return FenleLio.Framework.MathUtil.ClosestIndex(this.Amplitudes.Amplitudes.Data, amp);
        }


        public void Deserialize(string name, IFenleLioCompoundTypeReader reader)
        {
            IFenleLioSerializable serializable;
            if (reader.ReadAndCreateInstance(name, out serializable))
                this._dataTensor = serializable as TensorCollection<CMatrix>;

            // The check uses the range objects set at construction, so a stored tensor shaped for
            // different ranges is rejected. If the read fails or yields another type, _dataTensor
            // may be null or may keep its old value.
            if (_dataTensor.GetDimensionLength(0) != this.Speeds.Count ||
                _dataTensor.GetDimensionLength(1) != this.Headings.Count ||
                _dataTensor.GetDimensionLength(2) != this.Frequencies.Count ||
                _dataTensor.GetDimensionLength(3) != this.Amplitudes.Count)
            {
                // Throwing here stops a misaligned tensor from being indexed out of range or
                // against the wrong axis values later.
                throw new DataMisalignedException("Deserialize RAOData found mismatch in tensor collection dimensions.");
            }
        }

        public void Serialize(string name, IFenleLioCompoundTypeWriter writer)
        {
            // Only the tensor is written; the ranges must be supplied again by the constructor
            // before Deserialize is called.
            writer.WriteSerializableInstance(name, _dataTensor);
        }

    }
}
