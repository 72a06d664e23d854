/*
 * Stores nondimensional mean drift loads in a three-dimensional tensor indexed by speed, heading
 * and frequency, where each cell holds six values, one per mode. The constructor sizes the tensor
 * from the counts of the three ranges and fills it with NaN, so any entry not yet written through
 * the indexer reads back as NaN. GetRAO extracts one frequency series for a given speed, heading
 * and mode. GetPlot and GetContourPlot build on that series to make line and surface plots.
 * Serialize and Deserialize handle only the tensor; the speed, heading and frequency ranges come
 * from the constructor.
 */
using System;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry.Plot;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Nondimensional mean drift load
    /// </summary>
    public class MeanDriftData : IRAOData
    {
        private SpeedRangeVariants _speeds;
        private HeadingRangeVariants _betas;
        private FrequencyRangeVariants _omegas;
        /// <summary>
        /// Tensor dimensions are [speed, heading, frequency], and each element is a six-entry
        /// RangeArray indexed by mode.
        /// </summary>
        private TensorCollection<RangeArray> _dataTensor;

        protected MeanDriftData()
        {
        }

        public MeanDriftData(SpeedRangeVariants speeds, HeadingRangeVariants betas, FrequencyRangeVariants omegas)
        {
            _speeds = speeds;
            _betas = betas;
            _omegas = omegas;

            // Six NaN entries mark a cell as unset until a value is stored for that mode.
            RangeArray fillValue = new RangeArray(new double[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN });
            _dataTensor = new TensorCollection<RangeArray>(new int[] { _speeds.Count, _betas.Count, _omegas.Count }, fillValue);
        }

        public double this[int iSpeed, int iBeta, int iOmega, int iMode]
        {
            // iMode selects one of the six entries inside the cell at the given speed, heading and
            // frequency.
            get { return _dataTensor[iSpeed, iBeta, iOmega][iMode]; }
            set { _dataTensor[iSpeed, iBeta, iOmega][iMode] = value; }
        }

        public double[][] GetRAO(int iSpeed, int iHeading, int iDof)
        {
            // The frequency array is returned as the x series, and y is sized to match it.
            double[] x = _omegas.Frequencies.Data;
            double[] y = new double[x.Length];
            for (int k = 0; k < _omegas.Count; k++)
            {
                double raoValue = _dataTensor[iSpeed, iHeading, k][iDof];
                y[k] = raoValue;
            }
            // Row 0 holds the frequencies and row 1 holds this mode's drift values at those
            // frequencies.
            return new double[2][] { x, y };
        }

        #region IRAOData Members

        /// <summary>
        /// Gets the drift load of one mode at one speed and heading as a plot over frequency.
        /// </summary>
        /// <returns>Plot data set with the amplitude series and a zero phase series.</returns>
        public RAODataSetPlot GetPlot(int iDof, int iSpeed, int iHeading, int iAmp)
        {
            // Index 0 is the only amplitude index accepted, because a single set of values exists
            // per speed and heading.
            if (iAmp != 0)
                throw new NotImplementedException("Drift data not amplitude dependent");

            PointSeries ptsM;
            PointSeries ptsP;

            var bareData = GetRAO(iSpeed, iHeading, iDof);

            // This array stays all zero and becomes the phase series, because drift loads carry no
            // phase.
            double[] pts = new double[_omegas.Count];

            // Mode numbers are shown 1-based, so iDof 2 gives "Drift Force3" and "Fdrift_3".
            string name = "Drift Force" + (iDof + 1).ToString();
            string label = "Fdrift_" + (iDof + 1).ToString();

            PlotVariable plotVar = new PlotVariable(name + " Amplitude", "", label);
            PlotVariableRange cRange = new PlotVariableRange(bareData[1], plotVar);
            ptsM = new PointSeries(_omegas.Frequencies, cRange, name + " Amplitude");
            ptsP = new PointSeries(bareData[0], pts, "","","y");

            return new RAODataSetPlot(ptsM, ptsP, name, _speeds.Speeds[iSpeed], _betas.Headings[iHeading], double.PositiveInfinity, 1);
        }

        public SurfacePlot[] GetContourPlot(int iDof, int iSpeed, int iAmp)
        {
            if (iAmp != 0)
                throw new NotImplementedException("Drift data not amplitude dependent");

            // Rows are frequencies and columns are headings, filled one heading column at a time.
            double[,] m = new double[_omegas.Count, _betas.Count];

            for (int k = 0; k < _betas.Count; k++)
            {
                // GetRAO is called once per heading, and its value row is copied down column k.
                var bareData = GetRAO(iSpeed, k, iDof);
                for (int j = 0; j < _omegas.Count; j++)
                    m[j,k] = bareData[1][j];
            }

            string name = "Drift Force" + (iDof + 1).ToString();
            string label = "Fdrift_" + (iDof + 1).ToString();

            PlotVariable plotVar = new PlotVariable(name + " Amplitude", "", label);
            SurfacePlot[] retval = new SurfacePlot[1] { new SurfacePlot(_omegas, _betas)};

            retval[0].SetData(m, plotVar);
            retval[0].Title = plotVar.Name;

            return retval;
        }
        #endregion

        #region ISerializable Members

        public void Deserialize(string name, IFenleLioCompoundTypeReader reader)
        {
            IFenleLioSerializable instance;
            // The tensor is replaced only when the reader creates an instance; the as cast yields
            // null if that instance is a different type.
            if(reader.ReadAndCreateInstance(name, out instance))
            {
                _dataTensor = instance as TensorCollection<RangeArray>;
            }
        }

        public void Serialize(string name, IFenleLioCompoundTypeWriter writer)
        {
            // Only the tensor is written under the given name.
            writer.WriteSerializableInstance(name, _dataTensor);
        }

        #endregion
    }
}
