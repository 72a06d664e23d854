/*
 * Checks geometry results against values worked by hand: volume, area and moment properties of
 * meshes and sections, NURBS curve and surface evaluation and reversal, polygon clipping and
 * containment, plots, aerofoil generators, circle queries and transforms, PLY file input and
 * output, and edits to a cylindrical control volume. Mesh volume checks go through the Solid
 * helper, which wraps a mesh in a one-face boundary representation so that region properties can
 * be asked of it. The one test that changes the global culture puts it back afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry.Plot;
using FenleLio.Geometry.Topology;
using FenleLio.Math;
using Xunit;

namespace FenleLio.Geometry.Tests
{
	public class GeometryTests
	{
		/// <summary>
		/// Wraps a mesh as the single surface of one face in one shell of a new region, so region
		/// volume properties can be asked of a closed mesh. The face's parameter extent is the unit
		/// square, and the returned region index is used as its position in Regions.
		/// </summary>
		private static IRegion Solid(Mesh mesh)
		{
			var brep = new Brep();
			int region = brep.NewRegion(false);
			int shell = brep.NewShell(region);
			int face = brep.NewFace(brep.AddSurface(mesh), new Extent2d(new Point2DVal(0, 0), new Point2DVal(1, 1)));
			brep.AddFaceToShell(shell, face, false);
			return brep.Regions.ElementAt(region);
		}

		[Fact]
		public void ABoxHasTheVolumeCentroidAndMomentsWorkedByHand()
		{
			var box = MeshFactory.RectangularSolid(new Point3DVal(0, 0, 0), new Point3DVal(2, 3, 4));
			Assert.True(box.IsClosed);
			// Seen along x, the 2 × 3 × 4 box casts a 3 × 4 shadow of area 12 whose centroid is at
			// (1.5, 2) in the plane.
			Assert.Equal(12, box.ProjectedArea(new Plane(new Point3DVal(0, 0, 0), new Vector3DVal(1, 0, 0)), out Point2DVal shadow), 9);
			Assert.Equal(1.5, shadow.X, 9);
			Assert.Equal(2, shadow.Y, 9);

			Assert.True(Solid(box).VolumeProperties(out double volume, out IAxis2Placement centroid, out Vector3DVal moments));
			Assert.Equal(24, volume, 9);
			Assert.Equal(new[] { 1, 1.5, 2 }, new[] { centroid.Origin.X, centroid.Origin.Y, centroid.Origin.Z }.Select(v => System.Math.Round(v, 9)));
			// Volume 2·3·4 = 24 and the centroid is the box middle; each moment is the volume
			// times the squared side over 12, so 24·4/12 = 8, 24·9/12 = 18 and 24·16/12 = 32.
			Assert.Equal(new[] { 8.0, 18, 32 }, new[] { moments.X, moments.Y, moments.Z }.Select(v => System.Math.Round(v, 9)));
		}

		[Fact]
		public void ASphereMeshApproachesTheSphereFormulas()
		{
			var sphere = MeshFactory.Sphere(1f, 96);
			Assert.True(Solid(sphere).VolumeProperties(out double volume, out IAxis2Placement centroid, out Vector3DVal _));

			// A unit sphere holds 4π/3 ≈ 4.19; the faceted mesh from 96 subdivisions is compared
			// only to one decimal, and its centroid should lie on z = 0.
			Assert.Equal(4.0 / 3 * System.Math.PI, volume, 1);
			Assert.Equal(0, centroid.Origin.Z, 6);
		}

		[Fact]
		public void ASectionOfTheBoxIsItsCrossSection()
		{
			var box = MeshFactory.RectangularSolid(new Point3DVal(0, 0, 0), new Point3DVal(2, 3, 4));
			// The plane z = 1 cuts the box in a 2 × 3 rectangle, giving one closed polyline of
			// area 6 with its centroid at y = 1.5.
			var section = box.IntersectWithPlane(new Plane(new Point3DVal(0, 0, 1), new Vector3DVal(0, 0, 1)));

			var polyline = (Polyline)Assert.Single(section);
			Assert.True(polyline.AreaProperties(out double area, out IAxis2Placement origin, out Vector2DVal _));
			Assert.Equal(6, area, 9);
			Assert.Equal(1.5, origin.Origin.Y, 9);
		}

		[Fact]
		public void ARationalQuarterCircleStaysOnTheCircle()
		{
			var knots = new KnotVector(2, new List<Knot> { new Knot(0, 3), new Knot(1, 3) });
			var points = new List<Point3DVal> { new Point3DVal(1, 0, 0), new Point3DVal(1, 1, 0), new Point3DVal(0, 1, 0) };
			// Weights 1, √0.5, 1 make the degree-2 curve an exact arc; at s = 0.5, x = (0.25 +
			// 0.5·√0.5)/(0.5 + 0.5·√0.5) = √0.5.
			var arc = new NurbsCurve(knots, points, new List<double> { 1, System.Math.Sqrt(0.5), 1 });

			for (double s = 0; s <= 1; s += 0.125)
			{
				Assert.True(arc.Evaluate(s, out Point3DVal p));
				Assert.Equal(1, System.Math.Sqrt(p.X * p.X + p.Y * p.Y), 12);
			}
			arc.Evaluate(0.5, out Point3DVal middle);
			Assert.Equal(System.Math.Sqrt(0.5), middle.X, 12);
		}

		[Fact]
		public void SectionsTurnedAntiClockwiseCombineToTheMomentsWorkedByHand()
		{
			// three 2 x 1 rectangles about the origin, the outer two turned 30 degrees anticlockwise
			double c = System.Math.Cos(System.Math.PI / 6), s = System.Math.Sin(System.Math.PI / 6);
			var places = new List<IAxis2Placement> {
				new Axis2Placement(new Point3DVal(0, 0, 0), new Vector3DVal(1, 0, 0), new Vector3DVal(0, 1, 0)),
				new Axis2Placement(new Point3DVal(3, 1, 0), new Vector3DVal(c, s, 0), new Vector3DVal(-s, c, 0)),
				new Axis2Placement(new Point3DVal(-3, -1, 0), new Vector3DVal(c, s, 0), new Vector3DVal(-s, c, 0)) };
			// A 2 × 1 rectangle has local second moments 2·1³/12 = 1/6 and 1·2³/12 = 2/3, given
			// once for each section of area 2.
			var rectangle = new Vector2DVal(1.0 / 6, 2.0 / 3);

			Assert.True(CurveUtility.AggregateAreaProperties(new List<double> { 2, 2, 2 }, places,
				new List<Vector2DVal> { rectangle, rectangle, rectangle }, out double area, out IAxis2Placement _, out Vector2DVal moments));
			// The two checks after the area expect the principal moments (Ixx + Iyy)/2 ± √(((Ixx −
			// Iyy)/2)² + Ixy²) = 21.25 ± 20.66, taken by Max and Min so their order does not
			// matter.
			Assert.Equal(6, area, 9);
			// about the centroid Ixx = 4.75, Iyy = 37.75 and Ixy = 12 + sin(60)/2
			Assert.Equal(41.909860, System.Math.Max(moments.X, moments.Y), 5);
			Assert.Equal(0.590140, System.Math.Min(moments.X, moments.Y), 5);
		}

		[Fact]
		public void ABilinearPatchEvaluatesToTheProductOfItsParameters()
		{
			var knots = new KnotVector(1, new List<Knot> { new Knot(0, 2), new Knot(1, 2) });
			var net = new Point3DVal[2, 2];
			net[0, 0] = new Point3DVal(0, 0, 0); net[1, 0] = new Point3DVal(1, 0, 0);
			net[0, 1] = new Point3DVal(0, 1, 0); net[1, 1] = new Point3DVal(1, 1, 1);

			Assert.True(new NurbsSurface(knots, new KnotVector(knots), net).Evaluate(0.3, 0.7, out Point3DVal p));
			// The net gives x = u, y = v and z = u·v, so (0.3, 0.7) maps to (0.3, 0.7, 0.21).
			Assert.Equal(new[] { 0.3, 0.7, 0.21 }, new[] { p.X, p.Y, p.Z }.Select(v => System.Math.Round(v, 12)));
		}

		[Fact]
		public void OverlappingSquaresClipToTheirUnionAndIntersection()
		{
			var a = new Polygon2D(new[] { new Point2DVal(0, 0), new Point2DVal(2, 0), new Point2DVal(2, 2), new Point2DVal(0, 2) });
			var b = new Polygon2D(new[] { new Point2DVal(1, 1), new Point2DVal(3, 1), new Point2DVal(3, 3), new Point2DVal(1, 3) });

			var union = ClipperUtility.Union(new List<Polygon2D> { a, b }, 10);
			// Two 2 × 2 squares overlap in a 1 × 1 square, so the union is one polygon of area 4 +
			// 4 − 1 = 7 and the intersection has area 1; Abs keeps the check independent of
			// winding.
			Assert.Equal(7, System.Math.Abs(Assert.Single(union).ComputeAreaProperties(out Point2DVal _)), 6);
			Assert.Equal(1, System.Math.Abs(Polygon2D.Intersection(a, b).Sum(p => p.ComputeAreaProperties(out Point2DVal _))), 6);
		}

		[Fact]
		public void APointStraightBelowATrianglesApexIsInsideIt()
		{
			var triangle = new Polygon2D(new[] { new Point2DVal(0, 0), new Point2DVal(2, 0), new Point2DVal(1, 2) });

			// (1, 1) lies on the vertical through the apex (1, 2), halfway down and clear of every
			// edge.
			Assert.True(triangle.InsidePolygon(new Point2DVal(1, 1), out bool onEdge));
			Assert.False(onEdge);
		}

		[Fact]
		public void ASurfacePlotTakesItsZRangeAndContoursFromItsData()
		{
			var data = new double[5, 3];
			for (int i = 0; i < 5; i++)
				for (int j = 0; j < 3; j++)
					data[i, j] = i + 10 * j;
			var plot = new SurfacePlot(new PlotVariableRange(0.0, 4.0, 5, PlotVariable.X), new PlotVariableRange(0.0, 2.0, 3, PlotVariable.Y));
			plot.SetData(data, new PlotVariable("z"));

			// z = i + 10j over the 5 × 3 grid runs from 0 at (0, 0) to 4 + 20 = 24.
			Assert.Equal(0, plot.MinZ);
			Assert.Equal(24, plot.MaxZ);
			// seven equal bands from 0 to 24, levels at their centres
			Assert.Equal(7, plot.ContourLevels.Length);
			// Each band is 24/7 wide, so the first level is half of that, 24/14.
			Assert.Equal(24.0 / 14, plot.ContourLevels[0], 12);
		}

		[Fact]
		public void ANaca230MeanLineStartsOnTheChordAndPeaksAtFifteenPercent()
		{
			// with no thickness the points trace the mean line alone
			var section = new FenleLio.Geometry.Generators.Naca5Digit { Naca5DigitSection = "23000" };
			Assert.True(section.Generate(41, 0));

			// the top side runs from the trailing edge to the nose, so point 40 is the nose
			Assert.Equal(0, section.Points[40].X, 12);
			Assert.Equal(0, section.Points[40].Y, 12);
			// the 230 mean line peaks at 1.84 percent of the chord near 15 percent chord
			var crest = section.Points.OrderByDescending(p => p.Y).First();
			// The highest point of the mean line must lie between 10 and 20 percent chord and
			// match 0.0184 to three decimals.
			Assert.InRange(crest.X, 0.1, 0.2);
			Assert.Equal(0.0184, crest.Y, 3);
		}

		[Fact]
		public void ALineMissingACircleFindsNoIntersection()
		{
			var circle = new Circle(1, new Point3DVal(0, 0, 0), new Vector3DVal(0, 0, 1));
			// crossing the circle's plane off the circle, then parallel to it above
			Assert.False(circle.FindIntersection(new Line(new Point3DVal(2, 0, -1), new Point3DVal(2, 0, 1)), out IList<Point3DVal> crossing));
			Assert.Empty(crossing);
			Assert.False(circle.FindIntersection(new Line(new Point3DVal(0, 0, 1), new Point3DVal(1, 0, 1)), out IList<Point3DVal> parallel));
			Assert.Empty(parallel);
			// A line along x = 1 meets the plane z = 0 at (1, 0, 0), which is on the unit circle,
			// so exactly one point comes back; the misses return false with an empty list.
			Assert.True(circle.FindIntersection(new Line(new Point3DVal(1, 0, -1), new Point3DVal(1, 0, 1)), out IList<Point3DVal> touching));
			Assert.Single(touching);
		}

		[Fact]
		public void ACircleTransformedByAScalingOfTwoHasTwiceItsRadius()
		{
			var circle = new Circle(1, new Point3DVal(1, 0, 0), new Vector3DVal(0, 0, 1));
			var scaling = new Transformation();
			scaling.Scale(2, 2, 2);
			Assert.Equal(2, ((ICircle)circle.GetTransformedGeometry(scaling)).Radius, 9);
			// Scaling moves the centre as well. The in-place Transform gives radius 2 here only
			// because GetTransformedGeometry left this circle unchanged; otherwise the radius
			// would reach 4.
			circle.Transform(scaling);
			Assert.Equal(2, circle.Radius, 9);
		}

		[Fact]
		public void TheSilhouetteOfABoxAboveTheAxisIsNotMirroredBelowIt()
		{
			var box = MeshFactory.RectangularSolid(new Point3DVal(0, 1, 0), new Point3DVal(2, 3, 1));
			var outline = box.ClipCreateSilhouettePolygons(new Plane(new Point3DVal(0, 0, 0), new Vector3DVal(0, 0, 1)));
			var ys = outline.SelectMany(p => Enumerable.Range(0, p.Count).Select(i => p[i].Y)).ToList();
			// Seen from above, the box spans y = 1 to 3; a copy mirrored about the axis would pull
			// the minimum down to −3.
			Assert.Equal(1, ys.Min(), 6);
			Assert.Equal(3, ys.Max(), 6);
		}

		[Fact]
		public void APlyFileIsWrittenAndReadWithDecimalPointsUnderAGermanCulture()
		{
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".ply");
			var culture = FenleLio.Framework.Globalization.CurrentCulture;
			try
			{
				// A German culture would write 0.5 as 0,5, so the file is checked for a decimal
				// point; the finally block restores the culture and deletes the temporary file so
				// that other tests see neither.
				FenleLio.Framework.Globalization.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				var triangle = new Mesh(new[] { new Point3DVal(0, 0, 0), new Point3DVal(0.5, 0, 0), new Point3DVal(0, 1, 0) }, new[] { new[] { 0, 1, 2 } });
				MeshUtility.WriteRhinoPolygonFile(file, triangle);
				Assert.Contains("0.5 0 0", System.IO.File.ReadAllLines(file));
				Assert.Equal(0.5, MeshUtility.ReadRhinoPolygonFile(file)[1].X);
			}
			finally
			{
				FenleLio.Framework.Globalization.CurrentCulture = culture;
				System.IO.File.Delete(file);
			}
		}

		[Fact]
		public void AUnionWithAnEmptyExtentIsTheOtherExtent()
		{
			// An Extent2d made with no arguments counts as empty, so the union is exactly (0,
			// 0)–(1, 2).
			var union = new Extent2d(new Point2DVal(0, 0), new Point2DVal(1, 2)).Union(new Extent2d());
			Assert.Equal(new[] { 0.0, 0, 1, 2 }, new[] { union.Min.X, union.Min.Y, union.Max.X, union.Max.Y });
		}

		[Fact]
		public void APointEqualButForRoundingIsFoundInAHashSet()
		{
			var points = new HashSet<IPoint3d> { new Point3d(0.1 + 0.2, 0, 0) };
			// In double arithmetic 0.1 + 0.2 is 0.30000000000000004, so the set finds the point
			// only if both equality and hash code tolerate that rounding.
			Assert.True(points.Contains(new Point3d(0.3, 0, 0)));
		}

		[Fact]
		public void ALinkFacingAwayFromTheChainIsTurnedRoundToJoinIt()
		{
			var links = new List<IList<IPoint3d>> {
				new List<IPoint3d> { new Point3d(0, 0, 0), new Point3d(1, 0, 0) },
				new List<IPoint3d> { new Point3d(3, 0, 0), new Point3d(2, 0, 0) },
				new List<IPoint3d> { new Point3d(-1, 0, 0), new Point3d(-2, 0, 0) } };

			var outline = new SliceQuadTriMesh().ConnectLinks(links);
			// The second link is turned to 2, 3 and joins the end at 1; the third, turned to −2,
			// −1, goes before the start at 0.
			Assert.Equal(new[] { -2.0, -1, 0, 1, 2, 3 }, outline.Select(p => p.X));
		}

		[Fact]
		public void TheContourAndHeatMapViewDrawsTheContoursOverTheHeatMap()
		{
			var plot = new SurfacePlot(new PlotVariableRange(0.0, 4.0, 5, PlotVariable.X), new PlotVariableRange(0.0, 2.0, 3, PlotVariable.Y));
			plot.SetData(new double[,] { { 0, 1, 2 }, { 1, 2, 3 }, { 2, 3, 4 }, { 3, 4, 5 }, { 4, 5, 6 } }, new PlotVariable("z"));

			var model = OxyPlotFigure.PlotSurface(plot, new PlotSettings { Plot2DView = PlotSettings.Plot2DViewType.ContourHeatMap });
			// ContourSeries being last means it is added after the heat map, and OxyPlot draws
			// series in order, so the contours lie on top.
			Assert.IsType<OxyPlot.Series.ContourSeries>(model.Series.Last());
		}

		[Fact]
		public void ASixSeriesSectionGeneratesFromItsDefaultName()
		{
			var section = new FenleLio.Geometry.Generators.Naca6Series();
			Assert.True(section.Generate(21, 0));
			// 21 in gives 41 points, 2·21 − 1, and the default section's highest point is 0.05 of
			// the chord to two decimals.
			Assert.Equal(41, section.Points.Count);
			Assert.Equal(0.05, section.Points.Max(p => p.Y), 2);
		}

		[Fact]
		public void ALinkEndingAtTheChainsStartIsPutBeforeIt()
		{
			var links = new List<IList<IPoint3d>> {
				new List<IPoint3d> { new Point3d(1, 0, 0), new Point3d(2, 0, 0) },
				new List<IPoint3d> { new Point3d(-1, 0, 0), new Point3d(0, 0, 0) } };

			var outline = new SliceQuadTriMesh().ConnectLinks(links);
			// The second link ends at 0, beside the chain's start at 1, so it is placed in front
			// of the chain: −1, 0, 1, 2.
			Assert.Equal(new[] { -1.0, 0, 1, 2 }, outline.Select(p => p.X));
		}

		[Fact]
		public void EditingASliceOfARationalCylinderKeepsItsCircle()
		{
			var volume = new CylindricalMetapoleVolume(2, new Extent3d(new Point3DVal(0, -1, -1), new Point3DVal(10, 1, 1)), true);
			volume.MoveConstantUSliceInX(1, 2);
			// the corner of the square round the circle keeps its weight and moves with the slice
			Assert.Equal(7, volume.GetControlPoint(new[] { 1, 1, 1 }).X, 12);
			volume.RotateConstantUSliceAroundXAxis(1, System.Math.PI / 4);
			Assert.Equal(System.Math.Sqrt(0.5), volume.GetControlPoint(new[] { 1, 1, 1 }).Flavor, 12);
			// The test expects the point [2, 0, 1] at z = 0.5 after scaling slice 2 by 0.5 about
			// the x axis, and the corner of that slice to keep its weight √0.5.
			volume.ScaleConstantUSliceAroundXAxis(2, 0.5);
			Assert.Equal(0.5, volume.GetControlPoint(new[] { 2, 0, 1 }).Z, 12);
			Assert.Equal(System.Math.Sqrt(0.5), volume.GetControlPoint(new[] { 2, 1, 1 }).Flavor, 12);
		}

		[Fact]
		public void APoleInACylinderAwayFromTheOriginIsFoundWhereItIs()
		{
			// Both the plain and the rational build are checked; the extent puts the cylinder's
			// middle at (2, 3) in y and z, away from the origin, and the one-point pole must
			// report back the position it was given.
			foreach (bool isRational in new[] { false, true })
			{
				var volume = new CylindricalMetapoleVolume(2, new Extent3d(new Point3DVal(0, 1, 2), new Point3DVal(10, 3, 4)), isRational);
				var points = new ManagedBSplineNp<FenleLio.Math.Blossoming.HPoint>(1, new[] { 1 }, new[] { 2 });
				points[0] = FenleLio.Math.Blossoming.HPoint.New3D(5, 2.3, 3.4);
				var at = volume.GetManagedPolePosition(volume.AddManagedPole(points, 0));
				Assert.Equal(new[] { 5, 2.3, 3.4 }, new[] { at.X, at.Y, at.Z }.Select(v => System.Math.Round(v, 6)));
			}
		}

		[Fact]
		public void RotatingOrScalingASliceOfACylinderTellsItsListenersThatTheGeometryChanged()
		{
			var volume = new CylindricalMetapoleVolume(2, new Extent3d(new Point3DVal(0, -1, -1), new Point3DVal(10, 1, 1)));
			int changes = 0;
			volume.GeometryChanged += (sender, e) => changes++;
			volume.RotateConstantUSliceAroundXAxis(1, 0.5);
			volume.ScaleConstantUSliceAroundXAxis(1, 2);
			// One GeometryChanged is expected for each edit, rotation and scaling alike.
			Assert.Equal(2, changes);
		}

		[Fact]
		public void AReversedCurveRunsThroughTheSamePointsTheOtherWay()
		{
			var knots = new KnotVector(2, new List<Knot> { new Knot(0, 3), new Knot(0.25, 1), new Knot(1, 3) });
			var points = new List<Point3DVal> { new Point3DVal(0, 0, 0), new Point3DVal(1, 1, 0), new Point3DVal(2, 0, 0), new Point3DVal(3, 1, 0) };
			var curve = new NurbsCurve(knots, points, new List<double> { 1, 2, 1, 1 });
			var reversed = new NurbsCurve(knots, points, new List<double> { 1, 2, 1, 1 });
			// Reversal maps parameter s to 1 − s, so 0.2 forwards and 0.8 backwards must give the
			// same point; the interior knot at 0.25 is off centre, so this holds only if the knots
			// are mirrored too.
			reversed.ReverseOrder();

			curve.Evaluate(0.2, out Point3DVal forwards);
			reversed.Evaluate(0.8, out Point3DVal backwards);
			Assert.Equal(forwards.X, backwards.X, 12);
			Assert.Equal(forwards.Y, backwards.Y, 12);

			var points2 = new Point3DVal[4, 2];
			for (int i = 0; i < 4; i++) { points2[i, 0] = points[i]; points2[i, 1] = new Point3DVal(points[i].X, points[i].Y, 1); }
			var vKnots = new KnotVector(1, new List<Knot> { new Knot(0, 2), new Knot(1, 2) });
			var surface = new NurbsSurface(knots, vKnots, points2);
			var reversedSurface = new NurbsSurface(knots, vKnots, points2);
			// ReverseOrder(0) reverses the surface in its first parameter only, so v = 0.5 keeps
			// its meaning.
			reversedSurface.ReverseOrder(0);
			surface.Evaluate(0.2, 0.5, out forwards);
			reversedSurface.Evaluate(0.8, 0.5, out backwards);
			Assert.Equal(forwards.X, backwards.X, 12);
		}
	}
}
