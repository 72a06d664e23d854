/*
 * Exercises the 3D presenter both without a window, through a presenter given only a client size,
 * and inside a shown form whose view is built around a recording presenter. Scene edits are made
 * between LockSceneGraph and UnlockSceneGraph. The tests then check the bounding box, camera
 * fitting with and without a clipping plane, wheel zoom, picking by mouse click, and that
 * capturing the view leaves no OpenGL framebuffer or renderbuffer behind.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenleLio.Geometry;
using FenleLio.Graphics3d.RenderNodes.Geometry;
using FenleLio.Graphics3d.Winforms;
using FenleLio.Math;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace FenleLio.Graphics3d.Tests
{
	public class PresenterTests
	{
		/// <summary>
		/// Closes the generic presenter over the interface types so that it can be created with
		/// new.
		/// </summary>
		private class Presenter : Graphic3dMVPPresenter<IGraphic3dMVPView<IGraphic3dMVPPresenter>, IGraphic3dMVPPresenter> { }

		/// <summary>The default presenter, noting what each click selects.</summary>
		private class PickPresenter : Graphic3dMVPPresenter<IGraphic3dMVPView<IGraphic3dMVPPresenter>, IGraphic3dMVPPresenter>
		{
			public readonly List<IRenderBase> Selected = new List<IRenderBase>();
			public override void AddToSelection(PersistableTuple<Matrix4, IRenderBase> itemToAdd)
			{
				Selected.Add(itemToAdd.Item2);
				base.AddToSelection(itemToAdd);
			}
		}

		private class PickForm : Graphic3dMVPForm
		{
			/// <summary>
			/// Builds the form's view on the form's own GL control, found by name, with
			/// PickPresenter as the presenter so that clicks can be checked.
			/// </summary>
			protected override IGraphic3dMVPView CreateView()
			{
				var gl = (GLControl)Controls.Find("_glControl", true)[0];
				return new Graphic3dMVPView<PickPresenter, IGraphic3dMVPPresenter, IGraphic3dMVPView<IGraphic3dMVPPresenter>>(gl);
			}
		}

		/// <summary>
		/// Puts one box inside a scene-graph lock, centred at x = (x0 + x1)/2, x1 − x0 long and 2
		/// wide and high, then gives a 640 × 480 client size so the camera can be fitted without a
		/// window.
		/// </summary>
		private static Presenter WithBox(double x0, double x1)
		{
			var presenter = new Presenter();
			presenter.LockSceneGraph();
			presenter.RootNode.Children.Add(new RenderNode(null, Matrix4.CreateTranslation((float)(x0 + x1) / 2, 0, 0), new Cube3d(Vector3.Zero, Vector3.Zero, (float)(x1 - x0), 2, 2) { Tag = "box" }));
			presenter.UnlockSceneGraph();
			presenter.OnClientResized(640, 480);
			return presenter;
		}

		[Fact]
		public void APresenterWithoutAWindowTracksItsSceneAndFitsTheCameraToIt()
		{
			using (var presenter = WithBox(4, 6))
			{
				var box = presenter.BoundingBox();
				Assert.Equal(new[] { 4.0, -1, -1, 6, 1, 1 }, new[] { box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z }.Select(v => System.Math.Round(v, 6)));

				presenter.FitScene();
				Assert.Equal(5, presenter.CameraTransform.Target.X, 9);
				var found = Assert.Single(new RenderVisitorFind(presenter).FindByTag("box"));
				// In OpenTK's matrix layout M41 holds the x translation, which here is the box
				// centre, 5.
				Assert.Equal(5f, found.Item3.M41);
			}
		}

		[Fact]
		public void AClippingPlaneLimitsTheFitToTheSideItKeeps()
		{
			using (var presenter = WithBox(4, 6))
			{
				presenter.AddClippingPlane(new Plane(new Point3DVal(5, 0, 0), Vector3DVal.UnitX));
				presenter.FitScene();
				// With the plane at x = 5 the fit centres on 4.5, the middle of the part from 4 to
				// 5; once the planes are removed it centres on 5 again.
				Assert.Equal(4.5, presenter.CameraTransform.Target.X, 9);

				presenter.RemoveAllClippingPlanes();
				presenter.FitScene();
				Assert.Equal(5, presenter.CameraTransform.Target.X, 9);
			}
		}

		[Fact]
		public void OneWheelNotchZoomsFiveUnitsAway()
		{
			using (var presenter = WithBox(4, 6))
			{
				var camera = presenter.CameraTransform;
				double before = camera.Position.Value.DistanceTo(camera.Target.Value);
				// A delta of 120 is one notch of a standard wheel.
				presenter.MouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
				Assert.Equal(before + 5, camera.Position.Value.DistanceTo(camera.Target.Value), 9);
			}
		}

		[Fact]
		public void TheFormOpensAndAClickPicksTheCubeUnderThePointer()
		{
			using (var form = new PickForm { ClientSize = new Size(320, 240) })
			{
				form.Show();
				Application.DoEvents();
				var presenter = (PickPresenter)form.View.Presenter;
				var cube = new Cube3d(Vector3.Zero, Vector3.Zero, 2, 2, 2);
				presenter.LockSceneGraph();
				presenter.RootNode.Children.Add(cube);
				presenter.UnlockSceneGraph();
				presenter.FitScene();
				Application.DoEvents();

				presenter.CurrentOp = OperationType.Pick;
				presenter.MouseButtonDown(new MouseEventArgs(MouseButtons.Left, 1, 160, 120, 0));
				// The first click, at the client centre, hits the cube; the second, near the
				// corner, hits nothing, so only the cube is recorded.
				presenter.MouseButtonDown(new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
				Assert.Equal(new IRenderBase[] { cube }, presenter.Selected);
				form.Close();
			}
		}

		[Fact]
		public void CapturingTheViewTwiceLeavesNoFramebufferOrRenderbufferBehind()
		{
			using (var form = new PickForm { ClientSize = new Size(320, 240) })
			{
				form.Show();
				Application.DoEvents();
				((GLControl)form.Controls.Find("_glControl", true)[0]).MakeCurrent();
				// Asks for a fresh framebuffer and renderbuffer to learn the highest ids so far,
				// frees them, and counts the ids from 1 up that still name live objects.
				System.Func<int> live = () =>
				{
					int fbo = GL.GenFramebuffer(), rb = GL.GenRenderbuffer();
					GL.DeleteFramebuffer(fbo);
					GL.DeleteRenderbuffer(rb);
					return Enumerable.Range(1, fbo).Count(GL.IsFramebuffer) + Enumerable.Range(1, rb).Count(GL.IsRenderbuffer);
				};
				int before = live();
				((PickPresenter)form.View.Presenter).CaptureCurrent().Dispose();
				((PickPresenter)form.View.Presenter).CaptureCurrent().Dispose();
				Assert.Equal(before, live());
				form.Close();
			}
		}
	}
}
