using System.Collections.Generic;
using System.Drawing;
using FenleLio.Geometry;
using FenleLio.Graphics3d.RenderNodes.Geometry;
using OpenTK;
using Xunit;
using Vector3d = FenleLio.Geometry.Vector3d;

namespace FenleLio.Graphics3d.Tests
{
	public class SceneGraphTests
	{
		/// <summary>Records the draws a walk reaches; throws on the first one when asked to.</summary>
		private class DrawLog : RenderGraphVisitor
		{
			public readonly List<IRenderDraw> Drawn = new List<IRenderDraw>();
			public bool Throw;
			public DrawLog(IRenderAttributes defaults) : base(defaults) { }
			protected override void ProcessGeometry(IRenderDraw draw)
			{
				if (Throw)
					throw new System.InvalidOperationException();
				Drawn.Add(draw);
			}
		}

		/// <summary>
		/// Arguments left null stay unset, so a merge takes them from the parent.
		/// </summary>
		private static RenderAttributes Attributes(bool? visible = null, PrimitiveType? primitive = null)
		{
			var ra = new RenderAttributes();
			if (visible != null)
				ra.Visible = new RenderAttribute<bool>(visible.Value);
			if (primitive != null)
				ra.Primitive = new PrimitiveTypeRenderAttribute(primitive.Value);
			return ra;
		}

		private static void AssertPoint(double x, double y, double z, Point3DVal p)
		{
			Assert.Equal(x, p.X, 5);
			Assert.Equal(y, p.Y, 5);
			Assert.Equal(z, p.Z, 5);
		}

		[Fact]
		public void ChildAttributesMergeWithTheParentsByTheInheritanceRules()
		{
			var defaults = RenderAttributes.GetDefaultAttributes();
			var edges = new RenderAttributes(defaults, Attributes(primitive: PrimitiveType.Edges));
			// A plain child primitive adds its bits to the inherited ones: Default | Edges.
			Assert.Equal((uint)(PrimitiveType.Default | PrimitiveType.Edges), (uint)edges.Primitive.Value);
			// With All as the second argument, the child's Edges replaces the inherited value
			// outright.
			var replace = new RenderAttributes { Primitive = new PrimitiveTypeRenderAttribute(PrimitiveType.Edges, PrimitiveType.All) };
			Assert.Equal((uint)PrimitiveType.Edges, (uint)new RenderAttributes(defaults, replace).Primitive.Value);

			// The second argument true locks the parent's false. The child's true cannot override
			// it, although an unlocked parent gives way on the next line.
			var locked = new RenderAttributes { Visible = new RenderAttribute<bool>(false, true) };
			Assert.False(new RenderAttributes(locked, Attributes(visible: true)).Visible.Value);
			Assert.True(new RenderAttributes(Attributes(visible: false), Attributes(visible: true)).Visible.Value);
			// An empty child inherits the default line width of 1.
			Assert.Equal(1f, new RenderAttributes(defaults, new RenderAttributes()).LineWidth.Value);
		}

		[Fact]
		public void TheWalkCountsEveryNodeAndDrawsOnlyVisibleNodesWithAPrimitive()
		{
			var shown = new Cube3d(Vector3.Zero, Vector3.Zero, 1, 1, 1);
			var root = new RenderNode(Attributes(visible: true), Matrix4.Identity, "Root");
			root.Children.Add(new RenderNode(Attributes(primitive: PrimitiveType.Edges), null, shown));
			root.Children.Add(new RenderNode(Attributes(false, PrimitiveType.Edges), null, new Cube3d(Vector3.Zero, Vector3.Zero, 1, 1, 1)));
			root.Children.Add(new Cube3d(Vector3.Zero, Vector3.Zero, 1, 1, 1));

			var log = new DrawLog(new RenderAttributes());
			// Six nodes are visited: root, three children and the two cubes under the first two.
			// Only the first cube is drawn. The second node is hidden, and the bare cube has no
			// primitive, because the root sets visibility alone and the walk's defaults are empty.
			Assert.Equal(6, log.ProcessRenderGraph(root));
			Assert.Equal(new IRenderDraw[] { shown }, log.Drawn);
			// An exception from geometry processing ends the walk with -1 instead of propagating.
			Assert.Equal(-1, new DrawLog(new RenderAttributes()) { Throw = true }.ProcessRenderGraph(root));
		}

		[Fact]
		public void AChildGeometryChangeAsksTheRootForARedraw()
		{
			var sphere = new Sphere3d(1.5f, 8);
			var root = new RenderNode(new RenderAttributes(), Matrix4.Identity, "Root");
			root.Children.Add(new RenderNode(null, Matrix4.Identity, sphere));
			var senders = new List<object>();
			// The change is two levels down, yet every notification that reaches the handler names
			// the root.
			root.UpdateScene += s => senders.Add(s);

			sphere.Radius = 2;
			Assert.NotEmpty(senders);
			Assert.All(senders, s => Assert.Same(root, s));
		}

		[Fact]
		public void BoundingBoxesFollowTheTransformsDownTheGraph()
		{
			// A 2 x 4 x 6 cube about (10, 0, 0) spans x 9..11, y -2..2, z -3..3. The node's y
			// shift of 5 makes y 3..7. Two nodes are visited.
			var node = new RenderNode(null, Matrix4.CreateTranslation(0, 5, 0), new Cube3d(new Vector3(10, 0, 0), Vector3.Zero, 2, 4, 6));
			var box = new RenderVisitorBoundingBox();
			Assert.Equal(2, box.ProcessRenderGraph(node));
			AssertPoint(9, 3, -3, box.Min);
			AssertPoint(11, 7, 3, box.Max);

			// The plane's own move to x=10 comes first, then the node's quarter turn: (x,y) -> (-y,x).
			var turned = new RenderVisitorBoundingBox();
			turned.ProcessRenderGraph(new RenderNode(null, Matrix4.CreateRotationZ((float)(System.Math.PI / 2)), new BoundedPlane3d(new Vector3(10, 0, 0), Vector3.UnitZ, 4, 2)));
			// The 4 x 2 plane about x = 10 spans x 8..12, y -1..1. After the turn that becomes x
			// -1..1, y 8..12.
			AssertPoint(-1, 8, 0, turned.Min);
			AssertPoint(1, 12, 0, turned.Max);

			// The cylinder runs along Z from 0 to 3 with radius 0.5.
			new Cylinder3d(Vector3.Zero, new Vector3(0, 0, 3), 0.5, 10).BoundingBox(out Vector3 min, out Vector3 max);
			Assert.Equal(new Vector3(-0.5f, -0.5f, 0), min);
			Assert.Equal(new Vector3(0.5f, 0.5f, 3), max);
		}

		[Fact]
		public void FitToBoxKeepsTheDirectionAndBringsTheNearestFrustumEdgeOntoTheBox()
		{
			var camera = new Camera(new Point3d(10, 10, 10), new Point3d(0, 0, 0), new Vector3d(-1, -1, 1));
			camera.SetViewPort(800, 600);
			int changes = 0;
			camera.CameraChanged += () => changes++;
			camera.FitToBox(new Point3DVal(-1, -2, -3), new Point3DVal(1, 2, 3));

			// Corner (-1,-2,3) lies 9/sqrt(6) above the target on screen; the camera stops where it meets
			// the top plane, 9/sqrt(6)/tan(pi/8) from the target along (1,1,1): 3 + 3/sqrt(2) per axis.
			double d = 3 + 3 / System.Math.Sqrt(2);
			AssertPoint(d, d, d, camera.Position.Value);
			AssertPoint(0, 0, 0, camera.Target.Value);
			Assert.True(changes > 0);

			// A perspective matrix has 0 in M44 and a parallel one has 1, so the switch shows in
			// the matrix.
			Assert.Equal(0f, camera.ProjectionMatrix.M44);
			camera.ProjectionType = Camera.Projection.Parallel;
			Assert.Equal(1f, camera.ProjectionMatrix.M44);
		}

		[Fact]
		public void ZoomAspectRectangleAndArcBallGiveTheValuesWorkedByHand()
		{
			var camera = new Camera(new Point3d(0, 0, 10), new Point3d(0, 0, 0), new Vector3d(0, 1, 0));
			// Zoom(2) moves the camera 2 further out along the view line, from z = 10 to z = 12.
			camera.Zoom(2);
			AssertPoint(0, 0, 12, camera.Position.Value);
			camera.SetViewPort(800, 600);
			// At 800 x 600 the aspect is 4:3. A 100 x 100 rectangle widens to 100*4/3 = 133.3,
			// kept as 133.
			Assert.Equal(new Rectangle(0, 0, 133, 100), camera.GetRectangleAtAspectRatio(new Rectangle(0, 0, 100, 100)));

			// Centre of a 101x101 ball maps to +Z, the right edge to +X and the top edge to +Y:
			// half-turns about +Y and -X.
			var ball = new ArcBall(101, 101);
			ball.click(new Point(50, 50));
			var q = new Quat4f();
			ball.drag(new Point(100, 50), q);
			Assert.Equal(new[] { 0f, 1f, 0f, 0f }, new[] { q.x, q.y, q.z, q.w });
			ball.drag(new Point(50, 0), q);
			Assert.Equal(new[] { -1f, 0f, 0f, 0f }, new[] { q.x, q.y, q.z, q.w });
		}
	}
}
