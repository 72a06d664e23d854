using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	using System.Linq;

	/// <summary>
	/// Cosine-multiplied by frequency-dependent back-and-forth power-law spreading function
	/// based on proposal of Ramachandran (2013).
	/// Used in Norsavan in conjunction with a <see cref="SpectralWaveFunction"/>,
	/// which provides the frequency dependence, but not the heading dependence.
	/// </summary>
	[TypeConverter(typeof(SpreadingFunctionConverter))]
	public class FrequencyDependentSpreadingFunction : LightWeightPersistableBase, ISpreadingFunction
	{
		/// <summary>
		/// Offset angle of peak in radians, expressed in the same direction 
		/// convention as the <see cref="WaveComponent"/>s themselves, 
		/// typically chosen the same as <see cref="LinearWaveSystem.WxHeading"/>.
		/// </summary>
		private double _betaP;

		private double _omegaP;

		private double _sMax;

		public FrequencyDependentSpreadingFunction(double betaP, double omegaP, double sMax = 20)
		{
			_betaP = betaP;
			_omegaP = omegaP;
			_sMax = sMax;
		}

		/// <summary>
		/// Parameterless constructor used by serialization. This is not an immutable object, so
		/// other code should not use this. Instead, initialize with parameters.
		/// </summary>
		public FrequencyDependentSpreadingFunction() : this(0, 0.5) { }

		/// <summary>
		/// Modal frequency angle.
		/// </summary>
		[TypeConverter(typeof(UnitConverter))]
		[Unit(DerivedDimension.Frequency)]
		public double ModalFrequency => _omegaP;

		/// <summary>
		/// Max exponent.
		/// </summary>
		public double MaxExponent => _sMax;

		/// <summary>
		/// cos^(2s)(dBeta/2): 1 at dBeta 0 and 0 at +-pi; larger s narrows the spread.
		/// </summary>
		public static double EvaluateSpreadingFunction(double s, double deltaBeta) => Math.Pow(Math.Cos(0.5 * deltaBeta), 2 * s);

		/// <summary>
		/// Exponent peaks at sMax when omega equals omegaPeak; at half the peak it is sMax/32, at
		/// twice the peak sMax/5.66. omegaPeak must be nonzero.
		/// </summary>
		public static double ComputeExponent(double sMax, double omega, double omegaPeak)
		{
			double ratio = omega / omegaPeak;
			return sMax * (omega < omegaPeak ? Math.Pow(ratio, 5) : Math.Pow(ratio, -2.5));
		}

		/// <summary>
		/// Cumulative data of spreading function as angle increases from 0 to pi, 
		/// cumulative area from 0 to 1, and
		/// cumulative moment from -1 to +1.
		/// The data are indexes by beta (angle from 0 to pi). The cumulative area and moment
		/// are tuple of Item1=area and Item2=moment, respectively.
		/// </summary>
		public static SortedDictionary<double, Tuple<double, double>> ComputeCummulativeSpreadingFunctionValues(int nBeta, double s)
		{
			var result = new SortedDictionary<double, Tuple<double, double>>();
			var trapezoidalIntegrator = new TrapezoidalIntegrator(1);
			double totalArea;

			for (int i = 0; i <= nBeta; i++)
			{
				// nBeta+1 samples from -pi to +pi inclusive; for nBeta 36 the step is 10 degrees.
				double beta = Math.PI * (2.0 * i / nBeta - 1);
				double y = EvaluateSpreadingFunction(s, beta);
				if (i == 0)
					trapezoidalIntegrator.Reset(beta, y);
				else
					trapezoidalIntegrator.Step(beta, y);
				result.Add(beta, new Tuple<double, double>(
					trapezoidalIntegrator.Area,
					trapezoidalIntegrator.MomentY));
			}

			// Normalize area and moment values to cumulative result at final angle to get values into 0 to 1 and -1 to 1 ranges.
			totalArea = trapezoidalIntegrator.Area;
			// Normalizing by the final total area gives area 0 to 1; the function is symmetric so
			// moment is about zero at the end.
			foreach (var beta in result.Keys.Reverse())
			{
				var tuple = result[beta];
				result[beta] = new Tuple<double, double>(tuple.Item1 / totalArea, tuple.Item2 / totalArea);
			}
			return result;
		}

		/// <summary>
		/// Computes the centroid headings for <paramref name="nBeta"/> equal-weight heading bins of a <see cref="FrequencyDependentSpreadingFunction"/>
		/// At a specified frequency.
		/// </summary>
		/// <param name="omega">Frequency at which to compute centroid headings.</param>
		/// <param name="omegaPeak">Peak frequency of spectral wave function.</param>
		/// <param name="betaPrime">Peak heading offset angle (in radians) compared to global heading.</param>
		/// <param name="sMax">Max exponent of cosine profile along primary propagation direction <paramref name="betaPrime"/>.</param>
		/// <param name="nBeta">Number of heading bins for which to compute centroids.</param>
		/// <param name="nBetaFit">Number of discretized points for computing cumulative headings that then get curve fit.</param>
		/// <returns>
		/// A list of <paramref name="nBeta"/> centroid headings from atan2(-sin(phi),-cos(phi)) to atan2(-sin(phi), cos(phi)).
		/// </returns>
		public static IList<double> ComputeBetasForFrequency(double omega, double omegaPeak, double betaPrime, double sMax, int nBeta, int nBetaFit = 36)
		{
			var cumulativeAreaAndMomentSpline = ComputeCumulativeAreaAndMoment(omega, omegaPeak, sMax, nBetaFit);
			var result = new List<double>(nBeta);
			for (int i = 0; i < nBeta; i++)
				result.Add(0);

			double prevArea = 0, prevMoment = 0;
			int lastHeadingIndex = nBeta-1;
			// Loop for half nBeta since we don't want to call SolveSplineAreaRoot(0.5) 
			// since there isn't a unique resulting angle for that case.
			for (int i = 0; i <= nBeta / 2; i++)
			{
				double cumulativeAreaEndTarget = (i + 1.0) / nBeta;
				double betaPrimeMinusBeta = SolveSplineAreaRoot(
						cumulativeAreaAndMomentSpline,
						cumulativeAreaEndTarget,
						0);
				var cumulativeAreaAndMomentPrime = cumulativeAreaAndMomentSpline.Evaluate(betaPrimeMinusBeta,true);
				double area = cumulativeAreaAndMomentPrime[0];
				double moment = cumulativeAreaAndMomentPrime[1];
				// Bin centroid as moment increment over area increment between consecutive
				// boundaries.
				double betaApparent = (moment - prevMoment) / (area - prevArea);
				result[i] = (betaApparent + betaPrime).NormalizeToCircularRange(-Math.PI);
				result[lastHeadingIndex - i] = (-betaApparent + betaPrime).NormalizeToCircularRange(-Math.PI);
				prevArea = area;
				prevMoment = moment;
			}

			return result;
		}

		private static IList<double> ComputeEqualAreaBinBoundaries(int nBin, BSpline1p<RangeArray> cumulativeAreaAndMomentSpline)
		{
			var result = new List<double>(nBin + 1);
			var spreadRange = cumulativeAreaAndMomentSpline.Range;
			// Min + Max mirrors a boundary about the range centre, which is zero for a symmetric
			// range.
			var maxBeta = spreadRange.Min + spreadRange.Max;
			result.Add(spreadRange.Min);			// Start at lowest angle

			// Loop for half nBin since we don't want to call SolveSplineAreaRoot(0.5) 
			// since there isn't a unique resulting angle for that case.
			for (int i = 0; i <= nBin / 2; i++)
			{
				double cumulativeAreaEndTarget = (i + 1.0) / nBin;
				double beta = SolveSplineAreaRoot(
						cumulativeAreaAndMomentSpline,
						cumulativeAreaEndTarget,
						0);		// Initial guess of a same as the spectral functions (a=0), which this spreading function is combined with
				result.Add(beta);
			}

			// Copy the first half positive side to the negative side. The reason for the weird ordering is 
			// so that endpoints different from min and max spline range can be used.
			for (int i = nBin/2; i >= 0; i--)
			{
				result.Add(maxBeta - result[i]);
			}

			return result;
		}

		private static IList<double> ComputeBinCentroids(IList<double> binBoundaries, BSpline1p<RangeArray> cumulativeAreaAndMomentSpline)
		{
			double prevArea = 0, prevMoment = 0;
			var result = new List<double>(binBoundaries.Count-1);
			for( int i = 1; i < binBoundaries.Count; i++)
			{
				var cumulativeAreaAndMoment = cumulativeAreaAndMomentSpline.Evaluate(binBoundaries[i],true);
				double area = cumulativeAreaAndMoment[0];
				double moment = cumulativeAreaAndMoment[1];
				// Bin centroid is the moment gained over the area gained in the bin; a zero-width
				// bin divides by zero.
				double binCentroidHeading = (moment - prevMoment) / (area - prevArea);
				result.Add(binCentroidHeading);
				prevArea = area;
				prevMoment = moment;
			}

			return result;
		}

		/// <summary>
		/// Computes a hi-res profile of the spreading function for specified 
		/// frequency omega around betaPrime. All computed angles are from betaPrime - pi to pi.
		/// Then, builds a <see cref="BSpline1p{Y}"/> of cumulative area
		/// and moment as a function of beta angle.
		/// </summary>
		/// <param name="omega">Frequency at which to compute centroid headings.</param>
		/// <param name="omegaPeak">Peak frequency of spectral wave function.</param>
		/// <param name="sMax">Max exponent of cosine profile along primary propagation direction <paramref name="betaPrime"/>.</param>
		/// <param name="nBetaFit">Number of discretized points for computing cumulative headings that then get curve fit.</param>
		private static BSpline1p<RangeArray> ComputeCumulativeAreaAndMoment(double omega, double omegaPeak, double sMax, int nBetaFit)
		{
			double s = ComputeExponent(sMax, omega, omegaPeak);
			// The cumulative area and moment profile we want is 3-dimensional: an array of areas,
			// headings, and moments.
			var cumulativeAreaAndMomentProfile = ComputeCummulativeSpreadingFunctionValues (nBetaFit, s);

			// Build the x and y data for the BSpline1p interpolator function
			var beta = new List<double> (cumulativeAreaAndMomentProfile.Keys);
			var areaMoment = new List<RangeArray> (cumulativeAreaAndMomentProfile.Keys.Count);
			foreach (double key in beta)
			{
				double area = cumulativeAreaAndMomentProfile [key].Item1;
				double moment = cumulativeAreaAndMomentProfile [key].Item2;
				areaMoment.Add (new RangeArray (new double[]{ area, moment }));
			}

			// Cubic spline of normalized cumulative area and moment against heading offset.
			return new BSpline1p<RangeArray>(3, beta, areaMoment);
		}

		/// <summary>
		/// Newton iteration on cumulative area from guess; no iteration cap, so a flat region (zero
		/// slope) does not converge.
		/// </summary>
		private static double SolveSplineAreaRoot (BSpline1p<RangeArray> spline, double value, double guess, double tol = 1e-6)
		{
			double result = guess;
			RangeArray[] derivatives;
			double valueChange = value - spline.Evaluate (result, out derivatives, true)[0];
			while (Math.Abs (valueChange) > tol)
			{
				double yPrime = derivatives [1] [0];	// Derivative (at 1st order) of area
				result += valueChange / yPrime;
				valueChange = value - spline.Evaluate (result, out derivatives, true)[0];
			}

			return result;
		}

		public SpreadingFunctionType Type => SpreadingFunctionType.FrequencyDependent;
		public bool IsFrequencyDependent => true;
		public bool IsHeadingDependent => true;

		/// <summary>
		/// Mean offset heading angle.
		/// </summary>
		[TypeConverter(typeof(UnitConverter))]
		[Unit(DerivedDimension.HeadingAngle)]
		public double Beta0 => _betaP;

		/// <summary>
		/// Max angle.
		/// </summary>
		[TypeConverter(typeof(UnitConverter))]
		[Unit(DerivedDimension.HeadingAngle)]
		public double BetaA => 2 * Math.PI;

		public IList<double> ComputeEqualAreaHeadingList(int headingCount, double omega, out IList<double> binBoundaries)
		{
			// Boundaries are returned empty; only the centroid headings are computed.
			binBoundaries = new List<double>(headingCount + 1);
			return ComputeBetasForFrequency(omega, _omegaP, _betaP, _sMax, headingCount);
		}

		public double M0 => 1;
		public double M1 => _betaP;

		public double Evaluate(double beta, double omega)
		{
			double s = ComputeExponent(_sMax, omega, _omegaP);
			return EvaluateSpreadingFunction(s, beta - _betaP);
		}

		public double Integrate(double lowBeta, double highBeta)
		{
			// Area depends on omega through the exponent, so a heading-only integral is not
			// defined here.
			throw new NotImplementedException("This could be implemented with an optional fixed omega argument, though it may not be needed.");
		}

		#region Persistence Methods

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("BetaP", _betaP);
			writer.WriteValue("OmegaP", _omegaP);
			writer.WriteValue("SMax", _sMax);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			reader.ReadValue("BetaP", out _betaP);
			reader.ReadValue("OmegaP", out _omegaP);
			reader.ReadValue("SMax", out _sMax);
		}
		#endregion

	}
}
