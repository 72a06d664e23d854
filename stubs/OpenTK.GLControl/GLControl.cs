// A small stand-in for OpenTK.GLControl, written from the project's calls: a WinForms control that
// hosts an OpenTK 2.0 GraphicsContext on its own window (X11 under Mono, or a Windows handle).
// Where no GL context can be made (no display, no GL driver), the control stays usable: its
// Context is then a detached one whose MakeCurrent and SwapBuffers do nothing.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
	/// <summary>
	/// Control that renders OpenGL into its window through an OpenTK GraphicsContext.
	/// </summary>
	public class GLControl : UserControl
	{
		private readonly GraphicsMode _mode;
		private readonly int _major;
		private readonly int _minor;
		private readonly GraphicsContextFlags _flags;

		private IGraphicsContext _context;
		private IWindowInfo _windowInfo;
		private bool? _initialVSync;

		/// <summary>A control with the default graphics mode and a GL 1.0 context.</summary>
		public GLControl()
			: this(null, 1, 0, GraphicsContextFlags.Default)
		{
		}

		/// <summary>A control whose context has the given mode, GL version and flags.</summary>
		/// <param name="mode">Colour, depth and buffer format; null takes GraphicsMode.Default.</param>
		public GLControl(GraphicsMode mode, int major, int minor, GraphicsContextFlags flags)
		{
			// WinForms must not use its own double buffering or erase the background: GL owns
			// every pixel of the window.
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			DoubleBuffered = false;

			_mode = mode;
			_major = major;
			_minor = minor;
			_flags = flags;
		}

		/// <summary>The GL context of this control (created with the window handle).</summary>
		[Browsable(false)]
		public IGraphicsContext Context
		{
			get
			{
				EnsureContext();
				return _context;
			}
		}

		/// <summary>The native window the context draws into.</summary>
		[Browsable(false)]
		public IWindowInfo WindowInfo
		{
			get
			{
				EnsureContext();
				return _windowInfo;
			}
		}

		/// <summary>Whether buffer swaps wait for the vertical retrace.</summary>
		public bool VSync
		{
			get
			{
				if (!IsHandleCreated)
					return _initialVSync ?? true;
				return Context.SwapInterval != 0;
			}
			set
			{
				// Set before the handle exists (as the designer does), the value waits for the
				// context rather than forcing the window to be created early.
				if (!IsHandleCreated)
				{
					_initialVSync = value;
					return;
				}
				Context.SwapInterval = value ? 1 : 0;
			}
		}

		/// <summary>Makes this control's context current on the calling thread.</summary>
		public void MakeCurrent()
		{
			Context.MakeCurrent(WindowInfo);
		}

		/// <summary>Shows the frame drawn into the back buffer.</summary>
		public void SwapBuffers()
		{
			Context.SwapBuffers();
		}

		protected override CreateParams CreateParams
		{
			get
			{
				const int CS_VREDRAW = 0x1;
				const int CS_HREDRAW = 0x2;
				const int CS_OWNDC = 0x20;

				CreateParams cp = base.CreateParams;
				// WGL needs a window class with its own device context.
				if (Configuration.RunningOnWindows)
					cp.ClassStyle |= CS_VREDRAW | CS_HREDRAW | CS_OWNDC;
				return cp;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			CreateContext();
			base.OnHandleCreated(e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Handlers of HandleDestroyed may still use the context, so it goes after them.
			base.OnHandleDestroyed(e);
			DestroyContext();
		}

		protected override void OnResize(EventArgs e)
		{
			if (_context != null && _windowInfo != null)
				_context.Update(_windowInfo);
			base.OnResize(e);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			if (_context != null && _windowInfo != null)
				_context.Update(_windowInfo);
			base.OnParentChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				DestroyContext();
			base.Dispose(disposing);
		}

		private void EnsureContext()
		{
			if (IsDisposed)
				throw new ObjectDisposedException(GetType().Name);
			if (!IsHandleCreated)
				CreateControl();
			// A control that is not shown yet has no handle after CreateControl: make one.
			if (!IsHandleCreated)
				CreateHandle();
			if (_context == null)
				CreateContext();
		}

		private void CreateContext()
		{
			DestroyContext();
			try
			{
				_windowInfo = CreateWindowInfo();
				GraphicsContext context = new GraphicsContext(_mode ?? GraphicsMode.Default, _windowInfo, _major, _minor, _flags);
				_context = context;
				context.MakeCurrent(_windowInfo);
				context.LoadAll();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("GLControl: no OpenGL context (" + ex.GetType().Name + ": " + ex.Message + ")");
				if (_context != null)
					_context.Dispose();
				if (_windowInfo != null)
					_windowInfo.Dispose();
				_windowInfo = Utilities.CreateDummyWindowInfo();
				_context = new DetachedContext(_mode);
			}

			if (_initialVSync.HasValue)
			{
				_context.SwapInterval = _initialVSync.Value ? 1 : 0;
				_initialVSync = null;
			}
		}

		private void DestroyContext()
		{
			if (_context != null)
			{
				_context.Dispose();
				_context = null;
			}
			if (_windowInfo != null)
			{
				_windowInfo.Dispose();
				_windowInfo = null;
			}
		}

		/// <summary>
		/// Describes this control's window to OpenTK. Under Mono's X11 WinForms the display,
		/// screen and root window are read from System.Windows.Forms.XplatUIX11.
		/// </summary>
		private IWindowInfo CreateWindowInfo()
		{
			if (Configuration.RunningOnWindows)
				return Utilities.CreateWindowsWindowInfo(Handle);

			Type xplatui = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
			if (xplatui == null)
				throw new PlatformNotSupportedException("System.Windows.Forms.XplatUIX11 is missing: WinForms is not running on X11.");

			IntPtr display = (IntPtr)GetStaticField(xplatui, "DisplayHandle");
			IntPtr rootWindow = (IntPtr)GetStaticField(xplatui, "RootWindow");
			int screen = (int)GetStaticField(xplatui, "ScreenNo");
			if (display == IntPtr.Zero)
				throw new PlatformNotSupportedException("No X11 display is open.");
			return Utilities.CreateX11WindowInfo(display, screen, Handle, rootWindow, IntPtr.Zero);
		}

		private static object GetStaticField(Type type, string name)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			if (field == null)
				throw new PlatformNotSupportedException("System.Windows.Forms.XplatUIX11." + name + " is missing.");
			return field.GetValue(null);
		}

		/// <summary>
		/// Context used when no GL context could be made: nothing is ever current, swaps do nothing.
		/// </summary>
		private sealed class DetachedContext : IGraphicsContext
		{
			private readonly GraphicsMode _mode;

			public DetachedContext(GraphicsMode mode)
			{
				_mode = mode;
			}

			public void SwapBuffers()
			{
			}

			public void MakeCurrent(IWindowInfo window)
			{
			}

			public void Update(IWindowInfo window)
			{
			}

			public void LoadAll()
			{
			}

			public bool IsCurrent => false;

			public bool IsDisposed { get; private set; }

			[Obsolete("Use SwapInterval property instead.")]
			public bool VSync
			{
				get { return SwapInterval != 0; }
				set { SwapInterval = value ? 1 : 0; }
			}

			public int SwapInterval { get; set; }

			public GraphicsMode GraphicsMode => _mode;

			public bool ErrorChecking { get; set; }

			public void Dispose()
			{
				IsDisposed = true;
			}
		}
	}
}
