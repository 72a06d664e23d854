using System.Linq;
using Xunit;

namespace FenleLio.Math.Tests
{
	public class NumericalRuleTests
	{
		[Fact]
		public void InterpolatorsMatchTheLineAndTheCubicThroughTheirPoints()
		{
			Assert.Equal(15, Interpolators.Linear(1, 3, 2, 10.0, 20.0), 12);
			Assert.Equal(2.25, Interpolators.Cubic(1, 2, 1.5, 0, 1, 8, 27), 12);
		}

		[Fact]
		public void ASplineThroughPointsOfASquareReproducesItAndItsDerivatives()
		{
			var u = new double[] { 0, 1, 2, 3, 4 };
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
			var roots = Utility.FindPolynomialRoots(new double[] { 1, -6, 11, -6 }).Select(c => c.Real).OrderBy(r => r).ToArray();
			Assert.Equal(new[] { 1.0, 2.0, 3.0 }, roots.Select(r => System.Math.Round(r, 9)));
			var single = Utility.FindPolynomialRoots(new double[] { 1, 0, -1, 1 }).Where(c => System.Math.Abs(c.Imaginary) < 1e-9).Single();
			Assert.Equal(-1.324717957244746, single.Real, 9);
		}

		[Fact]
		public void ALinearSystemIsSolvedAndItsDeterminantTaken()
		{
			var a = new Matrix(new double[,] { { 2, 1, -1 }, { -3, -1, 2 }, { -2, 1, 2 } });
			var x = a.Solve(new Matrix(new double[,] { { 8 }, { -11 }, { -3 } }));

			Assert.Equal(2, x[0, 0], 9);
			Assert.Equal(3, x[1, 0], 9);
			Assert.Equal(-1, x[2, 0], 9);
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
			Assert.Equal(32.0 / 7, stats.Variance, 12);
			var normal = new NormalDistribution(1, 0);
			Assert.Equal(0.5, normal.EvaluateCumulative(0), 9);
			Assert.Equal(0.9750021048517795, normal.EvaluateCumulative(1.96), 6);
		}

		[Fact]
		public void ALineIsFittedThroughItsPoints()
		{
			var data = new[] { (0.0, 1.0), (1.0, 3.0), (2.0, 5.0) }.Select(p => new PersistableTuple<double, double>(p.Item1, p.Item2)).ToList();
			var fit = new LinearRegression(data);

			Assert.Equal(2, fit.Slope, 12);
			Assert.Equal(1, fit.Intercept, 12);
		}
	}
}
