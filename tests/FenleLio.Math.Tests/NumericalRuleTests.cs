/*
 * Checks numerical routines against values worked by hand or known in closed form: interpolation,
 * splines, root finding, linear algebra and LU solving, statistics and distributions, time-series
 * peaks, sliding spectra, regression, blossoms, differential equation solvers, histograms and XML
 * round trips of numeric objects. The Decay class and the OneStep helper set up y′ = −y so that
 * each solver can be compared with its own truncation of the exponential. The one test that
 * changes the global culture restores it in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math.Blossoming;
using Xunit;

namespace FenleLio.Math.Tests
{
	public class NumericalRuleTests
	{
		[Fact]
		public void InterpolatorsMatchTheLineAndTheCubicThroughTheirPoints()
		{
			// Halfway from 1 to 3, the line from 10 to 20 is at 15.
			Assert.Equal(15, Interpolators.Linear(1, 3, 2, 10.0, 20.0), 12);
			Assert.Equal(2.25, Interpolators.Cubic(1, 2, 1.5, 0, 1, 8, 27), 12);
		}

		[Fact]
		public void ASplineThroughPointsOfASquareReproducesItAndItsDerivatives()
		{
			var u = new double[] { 0, 1, 2, 3, 4 };
			// The data are x², so at 1.5 the value is 2.25, and at 2.5 the first and second
			// derivatives, d[1] and d[2], are 5 and 2.
			var spline = new BSpline1p<ValueControlPoint>(3, u, u.Select(x => new ValueControlPoint(x * x)).ToList());

			Assert.Equal(2.25, spline.Evaluate(1.5, true).Value, 9);
			spline.Evaluate(2.5, out ValueControlPoint[] d, true);
			Assert.Equal(5, d[1].Value, 9);
			Assert.Equal(2, d[2].Value, 9);
		}

		[Fact]
		public void RootsOfAFunctionAndOfACubicAreFound()
		{
			Assert.Equal(System.Math.Sqrt(2), RootFinder.Bisection(x => x * x - 2, 0, 2, 1e-12, 200), 9);
			// Coefficients run from the highest power down: x³ − 6x² + 11x − 6 = (x − 1)(x − 2)(x
			// − 3).
			var roots = Utility.FindPolynomialRoots(new double[] { 1, -6, 11, -6 }).Select(c => c.Real).OrderBy(r => r).ToArray();
			Assert.Equal(new[] { 1.0, 2.0, 3.0 }, roots.Select(r => System.Math.Round(r, 9)));
			// x³ − x + 1 has one real root near −1.3247 and a complex pair; the real root is
			// picked out by its near-zero imaginary part.
			var single = Utility.FindPolynomialRoots(new double[] { 1, 0, -1, 1 }).Where(c => System.Math.Abs(c.Imaginary) < 1e-9).Single();
			Assert.Equal(-1.324717957244746, single.Real, 9);
		}

		[Fact]
		public void BisectionReturnsTheMidpointWhoseValueMetTheTolerance()
		{
			// midpoints 1, 0.5, 0.75: f(0.75) = 0 ends the search there
			Assert.Equal(0.75, RootFinder.Bisection(x => x - 0.75, 0, 2, 1e-9));
		}

		[Fact]
		public void TheFourRootsOfAQuarticAreFound()
		{
			(double, double)[] Roots(params double[] c) => Utility.FindPolynomialRoots(c).Select(z => (System.Math.Round(z.Real, 9), System.Math.Round(z.Imaginary, 9))).OrderBy(t => t).ToArray();

			// (x - 1)(x - 2)(x - 3)(x - 4), and x^4 - 1
			Assert.Equal(new[] { (1.0, 0.0), (2.0, 0.0), (3.0, 0.0), (4.0, 0.0) }, Roots(1, -10, 35, -50, 24));
			Assert.Equal(new[] { (-1.0, 0.0), (0.0, -1.0), (0.0, 1.0), (1.0, 0.0) }, Roots(1, 0, 0, 0, -1));
		}

		[Fact]
		public void ACloneOfAListDescriptorKeepsItsItemNames()
		{
			// The NotNull check holds only if the clone is again an IVariableListDescriptor.
			var clone = new VariableListDescriptor("Acceleration", new[] { "X", "Y", "Z" }).Clone(true) as IVariableListDescriptor;

			Assert.NotNull(clone);
			Assert.Equal("Acceleration", clone.Name);
			Assert.Equal(new[] { "X", "Y", "Z" }, clone.ItemNames);
		}

		[Fact]
		public void ALinearSystemIsSolvedAndItsDeterminantTaken()
		{
			var a = new Matrix(new double[,] { { 2, 1, -1 }, { -3, -1, 2 }, { -2, 1, 2 } });
			var x = a.Solve(new Matrix(new double[,] { { 8 }, { -11 }, { -3 } }));

			Assert.Equal(2, x[0, 0], 9);
			Assert.Equal(3, x[1, 0], 9);
			Assert.Equal(-1, x[2, 0], 9);
			// The system's solution is x = 2, y = 3, z = −1, and the 2 × 2 determinant is 4·3 −
			// 3·6 = −6.
			Assert.Equal(-6, new Matrix(new double[,] { { 4, 3 }, { 6, 3 } }).Determinant, 9);
		}

		[Fact]
		public void TheAlternatingTensorChangesSignWithAnOddPermutation()
		{
			Assert.Equal(1, Tensor.AlternatingTensor(0, 1, 2));
			Assert.Equal(-1, Tensor.AlternatingTensor(0, 2, 1));
			Assert.Equal(0, Tensor.AlternatingTensor(0, 1, 1));
		}

		[Fact]
		public void SampleStatisticsAndTheNormalDistributionGiveTheirTextbookValues()
		{
			var stats = new SampleDataStatistics();
			foreach (var v in new double[] { 2, 4, 4, 4, 5, 5, 7, 9 })
				stats.Add(v);

			Assert.Equal(5, stats.Mean, 12);
			// The eight values sum to 40, giving mean 5; the squared deviations sum to 32, and the
			// expected variance divides by n − 1 = 7.
			Assert.Equal(32.0 / 7, stats.Variance, 12);
			var normal = new NormalDistribution(1, 0);
			Assert.Equal(0.5, normal.EvaluateCumulative(0), 9);
			// The expected values are those of the standard normal, Φ(0) = 0.5 and Φ(1.96) ≈
			// 0.975.
			Assert.Equal(0.9750021048517795, normal.EvaluateCumulative(1.96), 6);
		}

		[Fact]
		public void DrawsFromAParetoDistributionHaveItsMean()
		{
			var pareto = new GeneralizedParetoDistribution(0.1, 1.0);
			double sum = 0;
			for (int i = 0; i < 200000; i++)
				sum += pareto.NextDouble();

			// The draws are random, so the mean of 200000 of them is compared with 1/0.9 ≈ 1.11 to
			// one decimal only.
			Assert.Equal(1 / 0.9, sum / 200000, 1);
		}

		[Fact]
		public void AMomentFitOfParetoDataKeepsTheSampleMean()
		{
			// The data are quantiles of an exponential law with mean 2, taken at (i + 0.5)/200 for
			// i = 0 to 199.
			var data = Enumerable.Range(0, 200).Select(i => -2 * System.Math.Log(1 - (i + 0.5) / 200)).ToList();
			var fit = GeneralizedParetoDistribution.FitDataByMOM(data);

			Assert.Equal(data.Average(), fit.Mean, 9);
		}

		[Fact]
		public void PeaksAboutAMeanFarFromZeroAreTheSeriesOwnExtremes()
		{
			// A sine of amplitude 5 about 100 with a period of 10 samples; the quarter-sample
			// phase keeps every sample off an exact mean crossing.
			var ts = Enumerable.Range(0, 40).Select(n => 100 + 5 * System.Math.Sin(2 * System.Math.PI * (n + 0.25) / 10)).ToList();
			var peaks = TimeSeriesAnalysis.MeanCrossingPeaks(ts);

			Assert.Equal(ts.Max(), peaks[0], 9);
			// peaks[0] and peaks[1] must be the series maximum and minimum, not values measured
			// from zero.
			Assert.Equal(ts.Min(), peaks[1], 9);
		}

		[Fact]
		public void ASlidingSpectrumStaysTheSpectrumOfItsWindow()
		{
			double X(int n) => 0.2 + 0.01 * n + System.Math.Cos(2 * System.Math.PI * 4.3 * n / 32) + 0.5 * System.Math.Sin(2 * System.Math.PI * 3 * n / 32);
			var ts = new Sequence<double, double>(0.1);
			for (int n = 0; n < 32; n++)
				ts.Add(X(n));
			var dft = new SlidingDFT();
			dft.InitializeSpectrum(ts);
			for (int n = 32; n < 42; n++)
				dft.Update(X(n));

			// The slid spectrum is copied before Recalc recomputes it, so the comparison is
			// between two separate sets of values.
			var sliding = dft.Spectrum.Select(c => new Complex(c)).ToArray();
			dft.Recalc();
			for (int k = 0; k < sliding.Length; k++)
			{
				Assert.Equal(dft.Spectrum[k].Real, sliding[k].Real, 9);
				Assert.Equal(dft.Spectrum[k].Imaginary, sliding[k].Imaginary, 9);
			}
		}

		[Fact]
		public void AWeibullDistributionWithAThresholdHasItsMeanShiftedByTheThreshold()
		{
			// shape 2, scale 3, threshold 5: 5 + 3 Gamma(1.5)
			Assert.Equal(7.658680776358274, new WeibullDistribution(2, 3, 5).Mean, 9);
		}

		/// <summary>
		/// Γ(500) alone is far beyond the range of a double, which ends near Γ(171), so a finite
		/// density needs the ratio formed without either gamma value.
		/// </summary>
		[Fact]
		public void ATDistributionWithManyDegreesOfFreedomHasAFiniteDensity()
		{
			// Gamma(500.5) / (sqrt(1000 pi) Gamma(500)), just under the normal density 0.39894
			Assert.Equal(0.3988425573138883, new tDistribution(1000).Evaluate(0), 9);
		}

		[Fact]
		public void ALineIsFittedThroughItsPoints()
		{
			var data = new[] { (0.0, 1.0), (1.0, 3.0), (2.0, 5.0) }.Select(p => new PersistableTuple<double, double>(p.Item1, p.Item2)).ToList();
			var fit = new LinearRegression(data);

			Assert.Equal(2, fit.Slope, 12);
			// The points lie on y = 2x + 1.
			Assert.Equal(1, fit.Intercept, 12);
		}

		[Fact]
		public void AQuadraticBlossomGivesTheBezierValueOnItsDiagonalAndIsSymmetric()
		{
			var blossom = new Blossom<DoubleControlPoint, DoubleControlPoint>(new[] { new DoubleControlPoint(1), new DoubleControlPoint(0) }, 2);
			blossom.SetCoefficient(new MultiIndex(1, 2, new[] { 2, 0 }), new DoubleControlPoint(1));
			blossom.SetCoefficient(new MultiIndex(1, 2, new[] { 1, 1 }), new DoubleControlPoint(2));
			blossom.SetCoefficient(new MultiIndex(1, 2, new[] { 0, 2 }), new DoubleControlPoint(5));

			// t^2*1 + 2t(1-t)*2 + (1-t)^2*5 at t = 0.3
			Assert.Equal(3.38, blossom.DiagonalEvaluate(new DoubleControlPoint(0.3)).Value, 12);
			// The polar form t₁t₂·1 + (t₁(1 − t₂) + t₂(1 − t₁))·2 + (1 − t₁)(1 − t₂)·5 at (0.2,
			// 0.7) is 0.14 + 1.24 + 1.2 = 2.58, and swapping the arguments must not change it.
			Assert.Equal(2.58, blossom.Evaluate(new[] { new DoubleControlPoint(0.2), new DoubleControlPoint(0.7) }).Value, 12);
			Assert.Equal(2.58, blossom.Evaluate(new[] { new DoubleControlPoint(0.7), new DoubleControlPoint(0.2) }).Value, 12);
		}

		[Fact]
		public void AComplexValueReadsBackUnderACommaDecimalCulture()
		{
			var culture = FenleLio.Framework.Globalization.CurrentCulture;
			try
			{
				FenleLio.Framework.Globalization.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				var read = new Complex();

				// de-DE uses a comma as its decimal separator, yet the round-trip string must read
				// back to the same real and imaginary parts.
				Assert.True(read.TryParseSimpleRoundTripString(new Complex(1.5, -2.25).ToSimpleRoundTripString()));
				Assert.Equal(1.5, read.Real);
				Assert.Equal(-2.25, read.Imaginary);
			}
			finally
			{
				FenleLio.Framework.Globalization.CurrentCulture = culture;
			}
		}

		/// <summary>
		/// Models y′ = −y with time as state variable 0, whose rate is 1, starting from t = 0, y =
		/// 1; Evaluate loads the given values into the state and then sets both rates.
		/// </summary>
		private class Decay : DifferentialEquation<DifferentialState>
		{
			public Decay()
			{
				_state.AddStateVariable(new StateVariable(new StateVariableDescriptor("t", Extent1d.Open), 0.0, true));
				_state.AddStateVariable(new StateVariable(new StateVariableDescriptor("y", Extent1d.Open), 1.0, true));
			}

			public override IState CopyState() => new DifferentialState(_state);

			public override bool Evaluate(IList<double> v)
			{
				_state.Update(v);
				_state.RateVariables[0].Value = 1;
				_state.RateVariables[1].Value = -v[1];
				return true;
			}
		}

		/// <summary>
		/// Initializes the decay, takes one step of size h with the chosen solver and returns y.
		/// </summary>
		private static double OneStep(DifferentialEquationSolverType type, double h)
		{
			var decay = new Decay { SolverType = type };
			decay.Initialize(new List<double> { 0, 1 });
			((IDifferentialEquationSolver)decay.Solver).Step(h);
			return decay.StateVector[1];
		}

		[Fact]
		public void OneStepOfDecayMatchesTheTaylorTermsOfEachMethod()
		{
			double h = 0.1;
			// For y′ = −y, Runge–Kutta matches e^−h through the h⁴ term, Euler gives 1 − h = 0.9,
			// and the adaptive solver must reach e^−1 to five decimals over a whole unit step.
			Assert.Equal(1 - h + h * h / 2 - h * h * h / 6 + h * h * h * h / 24, OneStep(DifferentialEquationSolverType.RungeKutta, h), 12);
			Assert.Equal(0.9, OneStep(DifferentialEquationSolverType.StandardEuler, h), 12);
			Assert.Equal(System.Math.Exp(-1), OneStep(DifferentialEquationSolverType.AdaptiveRungeKutta, 1), 5);
		}

		[Fact]
		public void AnLuFactorizationPivotsOnTheUpdatedColumn()
		{
			// invertible, but the second pivot is zero unless rows 2 and 3 are swapped
			var rows = new[] { new double[] { 1, 1, 0 }, new double[] { 1, 1, 1 }, new double[] { 0, 1, 1 } };
			// Each row is copied so that rows keeps its values for the complex matrix built below;
			// taking row 1 from row 2 leaves (0, 0, 1), and the solution checks as 1 + 2 = 3, 1 +
			// 2 + 3 = 6 and 2 + 3 = 5.
			var x = new LuDecomposition2(rows.Select(r => (double[])r.Clone()).ToArray()).Solve(new double[] { 3, 6, 5 });
			Assert.Equal(new[] { 1.0, 2.0, 3.0 }, x.Select(v => System.Math.Round(v, 9)));

			var c = new CMatrix(3, 3);
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					c[i, j] = new ComplexVal(rows[i][j]);
			var lu = new CLuDecomposition();
			Assert.True(lu.Decompose(c));
			var cx = lu.Solve(new CMatrix(new[] { new ComplexVal(3), new ComplexVal(6), new ComplexVal(5) }));
			Assert.Equal(new[] { 1.0, 2.0, 3.0 }, Enumerable.Range(0, 3).Select(i => System.Math.Round(cx[i, 0].Real, 9)));
		}

		[Fact]
		public void ASubArrayTakesTheEntriesOneStepAlongItsDirection()
		{
			var tri = new TriArray<double>(1, 2, new List<double> { 1, 2, 3 });
			// Runs on a task with a five-second wait, so a call that never returns fails the test
			// instead of stalling it.
			var task = System.Threading.Tasks.Task.Run(() => tri.SubArray(new MultiIndex(1, 1), 1));
			Assert.True(task.Wait(5000));
			Assert.Equal(new[] { 2.0, 3.0 }, task.Result);
		}

		[Fact]
		public void AKnotNetOfSerializableKnotsReadsBackItsKnots()
		{
			var net = new KnotNet<DoubleControlPoint>(2);
			net.SetKnot(0, 1, new DoubleControlPoint(7));
			var serializer = new FenleLio.Framework.FenleLioXmlSerializer(typeof(KnotNet<DoubleControlPoint>));
			var xml = new System.IO.StringWriter();
			serializer.Serialize(xml, net);

			var back = (KnotNet<DoubleControlPoint>)serializer.Deserialize(new System.IO.StringReader(xml.ToString()));
			// The 7 set before saving must appear in the basis tensor of the net read back from
			// the XML.
			Assert.Equal(new[] { 1.0, 7.0 }, back.BasisTensor(new MultiIndex(1, 2, new[] { 2, 0 })).Select(k => k.Value));
		}

		[Fact]
		public void AnAdaptiveSolveWithoutAStepAdvancesByTheStepLastAsked()
		{
			var decay = new Decay { SolverType = DifferentialEquationSolverType.AdaptiveRungeKutta };
			decay.Initialize(new List<double> { 0, 1 });
			// the first step of 1 is split into substeps, the second reuses the step of 1
			decay.Solver.Solve(1.0);
			decay.Solver.Solve();

			Assert.Equal(2, decay.StateVector[0], 9);
			Assert.Equal(System.Math.Exp(-2), decay.StateVector[1], 5);
		}

		[Fact]
		public void ManualBinsCanBeSetOnAnEmptyHistogram()
		{
			var hist = new Histogram();
			hist.UpperBinLimit = 10;
			hist.BinCount = 5;
			hist.AddDataRange(new double[] { 1, 3, 3, 9 });

			// On an empty histogram, an upper limit of 10 and 5 bins give edges from 0 in steps of
			// 2; bin 1, from 2 to 4, holds the two 3s.
			Assert.Equal(new[] { 0.0, 2, 4, 6, 8, 10 }, hist.BinEdges);
			Assert.Equal(2, hist[1]);
		}

		[Fact]
		public void ARestoredSlidingSpectrumKeepsSlidingAsTheOriginal()
		{
			var ts = new Sequence<double, double>(0.1);
			for (int n = 0; n < 16; n++)
				ts.Add(System.Math.Cos(2 * System.Math.PI * 3 * n / 16) + 0.1 * n);
			var dft = new SlidingDFT();
			dft.InitializeSpectrum(ts);
			var serializer = new FenleLio.Framework.FenleLioXmlSerializer(typeof(SlidingDFT));
			var xml = new System.IO.StringWriter();
			serializer.Serialize(xml, dft);
			var back = (SlidingDFT)serializer.Deserialize(new System.IO.StringReader(xml.ToString()));

			dft.Update(2.5);
			back.Update(2.5);
			// The spectra are compared exactly, with no tolerance, so the restored object must
			// hold the same state as the one it was saved from.
			Assert.Equal(dft.Spectrum.Select(c => c.Real), back.Spectrum.Select(c => c.Real));
			Assert.Equal(dft.Spectrum.Select(c => c.Imaginary), back.Spectrum.Select(c => c.Imaginary));
		}
	}
}
