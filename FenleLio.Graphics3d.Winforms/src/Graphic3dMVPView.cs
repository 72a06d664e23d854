/*
 * Hosts an OpenTK GLControl inside a user control and feeds its paint, resize, mouse and wheel
 * events to a presenter built with new TPresenter(). Events are wired once, from the constructor
 * that takes a control or from OnLoad. Once the GL control has a window handle, SetupOpenGLContext
 * makes its context current, hands the presenter this view and sets depth, offset, scissor, blend
 * and viewport state. Painting is held back while a nested deferral counter is above zero, and
 * calls from other threads are queued onto the control's thread with BeginInvoke.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;
using FenleLio.Framework;
using FenleLio.Math;
using Control = System.Windows.Forms.Control;

#endregion


namespace FenleLio.Graphics3d.Winforms
{
    /// <summary>
    ///   Use as the base class for your form containing the drawing surface.
    /// </summary>
    public class Graphic3dMVPView<TPresenter, TPresenterInterface, TView> : UserControl, IGraphic3dMVPView<TPresenterInterface> where TPresenter : Graphic3dMVPPresenter<TView, TPresenterInterface>, TPresenterInterface, new() where TPresenterInterface : IGraphic3dMVPPresenter where TView : class, IGraphic3dMVPView<TPresenterInterface>
    {
        /// <summary>
        /// Assigned only by the constructor that takes a GLControl; after the parameterless
        /// constructor it stays null and most members here do nothing.
        /// </summary>
        private OpenTK.GLControl _attachedControl;

        /// <summary>
        /// Count of outstanding deferral requests, changed with Interlocked so nested or concurrent
        /// callers balance out.
        /// </summary>
        private int _geometryUpdatesDeferred;

        /// <summary>
        /// Guard against attaching the handlers twice, since both the constructor and OnLoad call
        /// SubscribeEvents.
        /// </summary>
        private bool _eventsSubscribed;

		public virtual OpenTK.GLControl GraphicControl
		{
			get
			{
				return _attachedControl;
			}
		}

		/// <summary>
		/// Builds a second GraphicsContext on the same window info as GraphicControl, asking for
		/// version 3.0 with the default mode; GraphicControl must already be set or the first line
		/// throws.
		/// </summary>
		public PersistableTuple<IGraphicsContext, IWindowInfo> NewContext()
		{
			IWindowInfo wi = GraphicControl.WindowInfo;
			IGraphicsContext ic = new GraphicsContext(GraphicsMode.Default, wi, 3 , 0, 0);
			return new PersistableTuple<IGraphicsContext, IWindowInfo>(ic,wi);
		}

        /// <summary>
        /// Created before any constructor body runs; the presenter has no view until
        /// SetupOpenGLContext assigns one.
        /// </summary>
        private TPresenter _presenter = new TPresenter();

        /// <summary>
        ///   Constructor to use the shared drawing surface
        /// </summary>
        public Graphic3dMVPView()
        {
        }

        public Graphic3dMVPView(OpenTK.GLControl ctrl): this()
        {
			_attachedControl = ctrl;

            // Subscribing here wires the handlers before the user control loads; the guard flag
            // turns the later call from OnLoad into a no-op.
            SubscribeEvents();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}


        #region Component Designer generated code

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SubscribeEvents();
        }

        #endregion

        /// <summary>
        /// Handles GraphicControl.Load, which is only subscribed when the control had no handle at
        /// subscription time.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            SetupOpenGLContext();
        }

        // Tasks to be performed after the Glcontrol is created..
        private void SubscribeEvents()
        {
            if (GraphicControl != null && !_eventsSubscribed)
            {
                _eventsSubscribed = true;
                GraphicControl.Paint += glControl_Paint;
                GraphicControl.KeyDown += glControl_KeyDown;
				GraphicControl.KeyUp += glControl_KeyUp;
                GraphicControl.MouseMove += glOnMouseMove;
				GraphicControl.MouseWheel += GraphicControl_MouseWheel;
				GraphicControl.HandleDestroyed += GraphicControl_HandleDestroyed;
				GraphicControl.Resize += GraphicControl_Resize;
				// Each of the three buttons is routed to the same two presenter calls, so the
				// presenter tells them apart by the MouseEventArgs it receives.
				MouseControl mc = new MouseControl(GraphicControl);
				mc.LeftMouseDown += glOnMouseDown;
				mc.LeftMouseUp += glOnMouseUp;
				mc.RightMouseDown += glOnMouseDown;
				mc.RightMouseUp += glOnMouseUp;
				mc.MiddleMouseDown += glOnMouseDown;
				mc.MiddleMouseUp += glOnMouseUp;
				// Context setup needs a window handle: set up now if one exists, otherwise wait
				// for the control's Load event.
				if (GraphicControl.IsHandleCreated)
                    SetupOpenGLContext();
                else
                    GraphicControl.Load += OnLoad;
            }
        }



		private void GraphicControl_HandleDestroyed(object sender, EventArgs e)
		{
			// Tells EndRendering subscribers that the control's window, and with it the drawing
			// surface, is gone.
			EndRendering?.Invoke(this, new EventArgs());
		}

		void GraphicControl_MouseWheel(object sender, MouseEventArgs e)
		{
			_presenter.MouseWheel(e);
		}

		private void glControl_Paint(object sender, PaintEventArgs e)
        {
            Render();
        }

        private void Render()
        {
            // Nothing is drawn while updates are deferred; SwapBuffers then shows the back buffer
            // the presenter just drew into.
            if (!DeferGeometryUpdates && GraphicControl != null)
            {

                _presenter.RenderScene();

				GraphicControl.Context.SwapBuffers();
            }
        }

        public  void glOnMouseDown(object sender, MouseEventArgs e)
        {
            _presenter.MouseButtonDown(e);
        }

        public  void glOnMouseUp(object sender, MouseEventArgs e)
        {
            _presenter.MouseButtonUp(e);
        }

        private void glControl_KeyUp(object sender, KeyEventArgs e)
        {
            bool d = e.Shift;
        }

        private void glControl_KeyDown(object sender, KeyEventArgs e)
        {
            bool d = e.Shift;
        }

        public  void glOnMouseMove(object sender, MouseEventArgs e)
        {
            _presenter.MouseMove(e);
        }

		/// <summary>
		/// True while any deferral is outstanding. Setting true twice and false once leaves the
		/// count at 1, still deferred; the second false brings it to 0 and forces an immediate
		/// redraw.
		/// </summary>
		public bool DeferGeometryUpdates
		{
			get
			{
				return _geometryUpdatesDeferred != 0;
			}
			set
			{
				if (value)
					Interlocked.Increment(ref _geometryUpdatesDeferred);
				else if (Interlocked.Decrement(ref _geometryUpdatesDeferred) == 0)
					UpdateScene(true);
			}
		}




        public virtual void UpdateScene(bool immediate)
        {
            if (GraphicControl != null)
            {
                // Off the UI thread the call is queued on the control's thread and this method
                // returns without waiting.
                if (GraphicControl.InvokeRequired)
                    GraphicControl.BeginInvoke(new UpdateSceneDelegate(UpdateScene), immediate);
                else
                {
                    // Refresh paints synchronously, while Invalidate only queues a paint message.
                    Text = _presenter.DisplayText;
                    if (immediate)
                        GraphicControl.Refresh();
                    else
                        GraphicControl.Invalidate();
                }
            }
        }

		/// <summary>
		/// Returns false only when there is no GL control; otherwise it always reports success.
		/// </summary>
		public bool MakeCurrent()
		{
			if (GraphicControl != null)
			{
				GraphicControl.MakeCurrent();
				return true;
			}
			return false;
		}

		public event EventHandler EndRendering;

        private delegate void UpdateSceneDelegate(bool immediate);

        /// <summary>
        /// Lighting and material values for subclasses; a w of 0 in LightPosition makes it a
        /// directional light by the OpenGL convention.
        /// </summary>
        protected static float[] LightAmbient = {0.5f, 0.5f, 0.5f, 1f};
        protected static float[] LightDiffuse = {1f, 1f, 1f, 1f};
        protected static float[] LightPosition = {100f, 100f, 100f, 0f};
        protected static float[] LightSpecular = {0.8f, 0.8f, 0.8f, 1f};

        protected static float[] MaterialSpecular = {0.8f, 0.8f, 0.8f, 1f};
        protected static float[] SurfaceShininess = {96f};

        IGraphic3dMVPPresenter IGraphic3dMVPView.Presenter
        {
            get { return _presenter; }
        }

        public TPresenterInterface Presenter
        {
            get { return _presenter; }
        }

        /// <summary>
        /// Runs the delegate directly when already on the control's thread, else queues it; any
        /// exception thrown by either path is swallowed.
        /// </summary>
        public void SafeInvokeAsync(Delegate threadDelegate, object[] theArguments)
        {
            try
            {
                if (!IsDisposed && GraphicControl != null)
                    if (GraphicControl.InvokeRequired)
                        GraphicControl.BeginInvoke(threadDelegate, theArguments);
                    else
                        threadDelegate.DynamicInvoke(theArguments);
            }
            catch
            {
            }
        }

        private void SetupOpenGLContext()
        {
            if (GraphicControl != null && GraphicControl.IsHandleCreated)
            {
                // The context must be current first, because assigning the view makes the
                // presenter build its shaders and the GL calls below act on the current context.
                MakeCurrent();
                _presenter.View = this as TView;
                GL.Enable(EnableCap.DepthTest);
                GL.DepthFunc(DepthFunction.Lequal);
                GL.Enable(EnableCap.PolygonOffsetFill);
                // Pushes filled polygons slightly back in depth so lines drawn over the same
                // surface pass the Lequal depth test.
                GL.PolygonOffset(1.0f, 1.0f);
                GL.Enable(EnableCap.ScissorTest);

                FenleLio.Framework.Utilities.Debug.WriteLine(String.Format("Setting up OpenGL context, size= {0}, {1}", GraphicControl.ClientRectangle.Location.ToString(), GraphicControl.ClientRectangle.Size.ToString()));

                GL.Viewport(GraphicControl.ClientRectangle);
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                _presenter.OnClientResized(GraphicControl.Size.Width, GraphicControl.Size.Height);
            }
        }


        /// <summary>
        /// The default fills the whole client area; an override that returns false leaves the GL
        /// control's bounds unchanged.
        /// </summary>
        protected virtual bool GetNewGLControlRect(ref Rectangle rect)
        {
            // default behaviour is to size the gl control within the client area of this control
            rect.X = ClientRectangle.Left;
            rect.Y = ClientRectangle.Top;
            rect.Height = ClientRectangle.Height;
            rect.Width = ClientRectangle.Width;
            return true;
        }

		private void GraphicControl_Resize(object sender, EventArgs e)
		{
			// The scene graph stays locked while the viewport and the presenter's size change
			// together.
			_presenter.LockSceneGraph();
			MakeCurrent();
			GL.Viewport(GraphicControl.ClientRectangle);
			_presenter.OnClientResized(GraphicControl.Size.Width, GraphicControl.Size.Height);
			FenleLio.Framework.Utilities.Debug.WriteLine(String.Format("OpenGL Window resized, new size= {0}, {1}", GraphicControl.Location.ToString(), GraphicControl.Size.ToString()));
			_presenter.UnlockSceneGraph();
		}

        // Layout of the child controls
        protected override void OnResize(EventArgs e)
        {
            // SetBounds resizes the GL control, whose own Resize handler then updates the viewport
            // and the presenter.
            if (GraphicControl != null)
            {
                Rectangle rect = new Rectangle();
                if (GetNewGLControlRect(ref rect))
                {
                    GraphicControl.SetBounds(rect.Left, rect.Top, rect.Width, rect.Height);
                }
            }
        }


        public void RubberbandDraw(Rectangle rect)
        {
            #region validate rect for -ve w/h & translate to include

            // A negative size means the drag went left or up; for example X=50 with Width=-20
            // becomes X=30 with Width=20.
            if (rect.Width < 0)
            {
                rect.X += rect.Width;
                rect.Width *= -1;
            }

            if (rect.Height < 0)
            {
                rect.Y += rect.Height;
                rect.Height *= -1;
            }

            #endregion

            #region clip rect at viewport

            Rectangle clipRect = System.Drawing.Rectangle.Intersect(rect, GraphicControl.ClientRectangle);

            #endregion

            // DrawReversibleFrame works in screen coordinates, and drawing the same frame again
            // restores the screen, which erases the band.
            clipRect = GraphicControl.RectangleToScreen(clipRect);
            ControlPaint.DrawReversibleFrame(clipRect, Color.Black, FrameStyle.Dashed);
        }
    }
}
