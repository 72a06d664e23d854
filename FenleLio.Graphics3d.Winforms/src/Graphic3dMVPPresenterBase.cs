/*
 * Drives an OpenGL scene for a Windows Forms view. It holds a user scene graph and an internal one
 * for highlights and the gnomon, compiles one GLSL program, and walks the graphs with a visitor
 * that turns render attributes into shader uniforms and draw calls. Derived classes supply the GL
 * context, redraw scheduling and UI-thread marshalling through the abstract methods. Mouse
 * handlers rotate, pan, zoom, rubber-band zoom or pick; picking redraws the user graph off-screen
 * with one flat colour per level and reads back the pixel under the cursor. A Mutex guards the
 * scene graph, and CreateShaders must run with a current context before any rendering, since every
 * uniform setter writes to the program it leaves in use.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Graphics3d.RenderNodes;
using System.Collections.Generic;
using FenleLio.Utilities;
using FenleLio.Graphics3d.Winforms.Properties;
using FenleLio.Graphics3d.RenderNodes.Geometry;
using FenleLio.Math;
using Point3D = FenleLio.Geometry.Point3d;
using Vector3D = FenleLio.Geometry.Vector3d;
using Vector3d = FenleLio.Geometry.Vector3d;
using ColorMap = FenleLio.Utilities.ColorMap;
using Point3DVal = FenleLio.Geometry.Point3DVal;
using Vector3DVal = FenleLio.Geometry.Vector3DVal;

namespace FenleLio.Graphics3d.Winforms
{
	/// <summary>
	/// Base presenter; clipping planes, overlay viewports, frame capture and animation ticks all
	/// share the single shader program and the two root nodes created in the constructor.
	/// </summary>
	public abstract class Graphic3dMVPPresenterBase : IDisposable, IGraphic3dMVPPresenter, IClippingPlaneTarget
	{
		/// <summary>
		/// Field initialisers run before this body, so the camera already exists when its change
		/// event is hooked. The user root gets a full attribute set while the internal root has
		/// null attributes; the two highlight sets live under the internal root, so they are drawn
		/// after the user scene and never count towards its bounding box.
		/// </summary>
		protected Graphic3dMVPPresenterBase()
		{
			_rootGraphNode = new RenderNode(new RenderAttributes(), Matrix4.Identity, "Root");
			// Both roots report changes through the same handler, which refreshes the cached
			// bounds and requests a deferred redraw.
			_rootGraphNode.UpdateScene += GraphNode_UpdateScene;
			_internalRootGraphNode = new RenderNode(null, Matrix4.Identity, "RootInternal");
			_internalRootGraphNode.UpdateScene += GraphNode_UpdateScene;
			_previewHighlight = new HighlightSet(Color.HotPink);
			_internalRootGraphNode.Children.Add(_previewHighlight);
			_selectedHighlight = new HighlightSet(Color.Yellow);
			_internalRootGraphNode.Children.Add(_selectedHighlight);

			_currentCamera.CameraChanged += _currentCamera_CameraChanged;
		}

		/// <summary>
		/// Recomputes the bounds from the user root only, so geometry under the internal root
		/// (highlights, gnomon) never widens the camera's fit, then requests a deferred redraw.
		/// </summary>
		private void GraphNode_UpdateScene(object sender)
		{
			_currentCamera.ViewGeometryBounds = ComputeBoundingBox();
			UpdateScene(false);
		}

		/// <summary>
		/// A camera move changes which item covers each pixel, so the pick image is only marked
		/// stale here and is redrawn lazily on the next query. The null check covers the time
		/// before Pick mode first creates that buffer.
		/// </summary>
		protected virtual void _currentCamera_CameraChanged()
		{
			if (null != _selectBuffer)
				_selectBuffer.SetDirty();
			UpdateScene(false);
		}

		/// <summary>
		/// Derived classes decide what the flag does; in this class callers pass true after direct
		/// user actions such as resize, mouse release, timer ticks and mode changes, and false
		/// after graph, camera, selection or viewport events. MakeCurrent returning false makes
		/// several GL steps below skip their work.
		/// </summary>
		protected abstract void UpdateScene(bool immediate);
		protected abstract bool MakeCurrent();
		protected abstract IGraphic3dMVPView InternalGetView();
		// Allows us to invoke methods asynchronously if we're not on UI thread.
		protected abstract void SafeInvokeAsync(Delegate threadDelegate, object[] theArguments);

		/// <summary>
		/// _rootGraphNode holds the caller's scene and _internalRootGraphNode holds presenter-owned
		/// overlays; Dispose sets both to null.
		/// </summary>
		protected RenderNode _rootGraphNode = null;
		protected RenderNode _internalRootGraphNode = null;
		protected HighlightSet _previewHighlight;
		protected HighlightSet _selectedHighlight;

		/// <summary>
		/// Builds, links and activates the shader program. The clip-plane arrays and
		/// gl_ClipDistance are sized from _maxClips, which must stay equal to the length of
		/// _clipPlaneCaps because AddClippingPlane caps the plane count by that array. The fragment
		/// shader takes its colour from one source in this order: per-vertex colour, texture,
		/// lighting when shading is on and the normal is non-zero, or else the emissive colour
		/// alone.
		/// </summary>
		protected void CreateShaders()
		{
			string vertexShaderSource =
				@"// VERTEX SHADER *******************************************
	#version 150
	#pragma optimize(off)
	#pragma debug(on)

	precision highp float;

	// Projections            
	uniform mat4 model_view_proj_matrix;
	uniform mat4 model_matrix;

	// Clipping
	uniform int num_clips;
	uniform vec4 clip_plane_norm[" + _maxClips.ToString() + @"];
	uniform vec4 clip_plane_pt[" + _maxClips.ToString() + @"];

	// Colors
	uniform bool per_vertex_color_enabled;
	uniform bool per_vertex_color_available;
	uniform bool texture_available;
	uniform bool texcoord_available;

	// Input
	in vec3 in_position;
	in vec3 in_normal;
	in vec4 in_color;
	in vec2 in_tex_coord;

	// Output
	out vec4 vertex_color;
	out vec3 vertex_position;
	out vec3 vertex_normal;
	out vec2 vertex_tex_coord;
	// Sized, because main indexes it with a variable.
	out float gl_ClipDistance[" + _maxClips.ToString() + @"];

	void main(void)
	{
		//not a proper transformation if modelview_matrix specifies scaling
		vertex_normal = (model_matrix * vec4(in_normal, 0.0)).xyz;
		vec4 vertPos = (model_matrix * vec4(in_position, 1.0));
		vertex_position = vertPos.xyz;

		gl_Position = model_view_proj_matrix * vec4(in_position, 1.0);

		if (texture_available && texcoord_available)
		{
			vertex_tex_coord = in_tex_coord;
		}

		for (int i = 0; i !=  num_clips; i++)
		{
			gl_ClipDistance[i] = dot(clip_plane_pt[i] - model_matrix * vec4(in_position, 1), clip_plane_norm[i]);

			// These should do the clipping in eye space which would result in one less matrix mult but they don't seem to work.
			//gl_ClipDistance[i] = dot(clip_plane_pt[i] - gl_Position, clip_plane_norm[i]);
			//gl_ClipDistance[i] = dot(clip_plane_pt[i] -  * vec4(in_position, 1), clip_plane_norm[i]);

			//vec4 clipPt = model_matrix * clip_plane_pt;
			//vec4 clipNorm = model_matrix * clip_plane_norm;
			//gl_ClipDistance[i] = dot((clipPt - gl_Position), clipNorm);

		}

		if (per_vertex_color_enabled && per_vertex_color_available)
		{
			vertex_color = in_color;
		}
	}
// VERTEX SHADER ********************************************";
			// With shading off only mat_em_clr is read, which is why SetColor uploads just the
			// emissive colour in that case. In the lit branch, with nDotLightDir of 0.5 and a
			// specular factor of 0, the output is emission + ambient product + 0.5 times the
			// diffuse product.
			const string fragmentShaderSource =
			  @"
// FRAGMENT SHADER ********************************************
	#version 150
	#pragma optimize(off)
	#pragma debug(on)
			 
	precision highp float;
			 
	// Colors
	uniform vec4 mat_em_clr;
	uniform vec4 mat_amb_clr;
	uniform vec4 mat_dif_clr;
	uniform vec4 mat_spec_clr;
	uniform float mat_shininess;

	uniform bool shading_enabled;
	uniform bool per_vertex_color_enabled;
	uniform bool per_vertex_color_available;
	uniform bool texture_available;
	uniform bool texcoord_available;

	// Lighting
	uniform vec4 lght_amb_clr;
	uniform vec4 lght_dif_clr;
	uniform vec4 lght_spec_clr;
	uniform vec3 light_position;
	uniform vec3 eye_position;
	uniform sampler2D texture_sampler;

	// Input from vertex shader
	in vec4 vertex_color;
	in vec3 vertex_position;
	in vec3 vertex_normal;
	in vec2 vertex_tex_coord;

	// Output
	out vec4 out_frag_color;

	void main(void)
	{

		vec4 thisColor;
		if (per_vertex_color_enabled)
		{
			if (per_vertex_color_available)
			{
				out_frag_color = vertex_color;
			}
			else
			{
				out_frag_color = vec4(1.0, 1.0, 1.0, 1.0);
			}
		}
		else if (texture_available)
		{
			if (texcoord_available)
			{
				out_frag_color = texture2D(texture_sampler, vertex_tex_coord);
			}
			else
			{
				out_frag_color = vec4(1.0, 1.0, 1.0, 1.0);
			}
		}
		else if (shading_enabled && (0.0 != vertex_normal.x || 0.0 != vertex_normal.y || 0.0 != vertex_normal.z))
		{
			vec3 normal = normalize(vertex_normal);// * (gl_Frontfacing ? 1.0 : -1.0);

			/// compute vector from surface to light position
			vec3 lightDir = normalize(light_position - vertex_position);
			vec3 eyeDir = normalize(eye_position - vertex_position);

			// calculate the lambert term for the position vector
			float nDotLightDir= max(0.0, dot(normal,lightDir));

			float powerFactor = 0.0;
			if (nDotLightDir > 0.0)
			{
				vec3 r = normalize(reflect(-lightDir, normal));
				float tmp = max(dot(r, eyeDir), 0.0);
				powerFactor = pow(tmp, mat_shininess);
//                vec3 halfVec = 0.5 * (lightDir + eyeDir);
//                powerFactor = pow(dot(normal, halfVec), mat_shininess);

			}


			//calculate Ambient Term:
			vec4 Iamb = mat_amb_clr * lght_amb_clr;

			//calculate Diffuse Term:
			vec4 Idiff = mat_dif_clr * lght_dif_clr * nDotLightDir;

			// calculate Specular Term:
			vec4 Ispec = mat_spec_clr * lght_spec_clr * powerFactor;
			
			// write Total Color:
			out_frag_color = mat_em_clr + Iamb + Idiff + Ispec; 
		}
		else
		{
			out_frag_color = mat_em_clr;
		}
//        out_frag_color = vertex_position;
	}
// FRAGMENT SHADER *******************************************";

		// Echoes both generated sources, with the array sizes already substituted, to the debug
		// output.
		FenleLio.Framework.Utilities.Debug.WriteLine(vertexShaderSource);
		FenleLio.Framework.Utilities.Debug.WriteLine(fragmentShaderSource);
		// The scene lock keeps render walks off the program while it is being replaced;
		// MakeCurrent's result is not checked, so this must be called once a context exists.
		LockSceneGraph();
		MakeCurrent();
		// No geometry shader is used: the empty source with a zero handle makes
		// CreateShaderProgram skip that stage.
		int geometryShaderHandle = 0;
		// The shader fields start at zero and are passed by ref, so the compiled handles are
		// stored for Dispose to delete; a second call would attach those same shaders again
		// instead of recompiling.
		_shaderProgramHandle = CreateShaderProgram(vertexShaderSource, ref _vertexShaderHandle, string.Empty, ref geometryShaderHandle,
			fragmentShaderSource, ref _fragmentShaderHandle);
		// UseProgram must come before any uniform upload, because every GL.Uniform call in this
		// class writes to whatever program is in use.
		GL.UseProgram(_shaderProgramHandle);
		// Bind attribute locations.
		GL.BindAttribLocation(_shaderProgramHandle, 0, _inVertexName);
		// Locations 0 to 3 must match the attribute constants in VertextArrayObject (vertices,
		// normals, colours, texture coordinates), since the buffers are wired to the shader by
		// index, not by name.
		GL.BindAttribLocation(_shaderProgramHandle, 1, _inNormalName);
		GL.BindAttribLocation(_shaderProgramHandle, 2, _inColorName);
		GL.BindAttribLocation(_shaderProgramHandle, 3, _inTexCoordName);
		// Sends out_frag_color to draw buffer 0.
		GL.BindFragDataLocation(_shaderProgramHandle, 0, _outFragColor);
		// The bindings take effect at the next link.
		GL.LinkProgram(_shaderProgramHandle);
		UnlockSceneGraph();
	}
		/// <summary>
		/// Creates a program and attaches each stage whose handle is non-zero, compiling a stage
		/// first only when its handle is still zero and its source is non-empty; a stage that fails
		/// to compile comes back as 0 and is left out. Link errors are written to the console, and
		/// the program handle is returned in either case.
		/// </summary>
		private static int CreateShaderProgram(string vertexShader, ref int vertexShaderHandle,  string geomShader, ref int geomShaderHandle, string fragShader, ref int fragShaderHandle)
		{
			int programHandle = GL.CreateProgram();

			if (0 == vertexShaderHandle && 0 != vertexShader.Length)
				vertexShaderHandle = CompileShader(ShaderType.VertexShader, vertexShader);

			if (0 != vertexShaderHandle)
				GL.AttachShader(programHandle, vertexShaderHandle);

			if (0 == geomShaderHandle && 0 != geomShader.Length)
				geomShaderHandle = CompileShader(ShaderType.GeometryShader, geomShader);

			if (0 != geomShaderHandle)
				GL.AttachShader(programHandle, geomShaderHandle);

			if (0 == fragShaderHandle && 0 != fragShader.Length)
				fragShaderHandle = CompileShader(ShaderType.FragmentShader, fragShader);

			if (0 != fragShaderHandle)
				GL.AttachShader(programHandle, fragShaderHandle);

			// link all the shaders together
			GL.LinkProgram(programHandle);

			int status;
			// LinkStatus is 0 when linking failed; the info log then carries the driver's message.
			GL.GetProgram(programHandle, ProgramParameter.LinkStatus, out status);
			if (status == 0)
				Console.WriteLine("Shader link error: \r\n{0}", GL.GetProgramInfoLog(programHandle));
			return programHandle;
		}

		/// <summary>
		/// Returns a compiled shader name, or 0 when creation or compilation fails; on a compile
		/// failure the shader is deleted before returning so no broken object is kept.
		/// </summary>
		private static int CompileShader(ShaderType type, string shaderSource)
		{
			int shaderHandle = GL.CreateShader(type);

			if (shaderHandle != 0)
			{
				GL.ShaderSource(shaderHandle, shaderSource);
				GL.CompileShader(shaderHandle);
				int status;
				GL.GetShader(shaderHandle, ShaderParameter.CompileStatus, out status);
				if (status == 0)
				{
					Console.Write(type.ToString() + " shader compile errors: \r\n{0}", GL.GetShaderInfoLog(shaderHandle));
					GL.DeleteShader(shaderHandle);
					shaderHandle = 0;
				}
			}
			return shaderHandle;
		}

		/// <summary>
		/// Fills the user root with a demonstration grid: each sample shape is placed step (5)
		/// units further along X, then the same list is hung under 14 render nodes spaced 5 units
		/// along Y, each with different attributes, so rows show display modes and columns show
		/// shapes. It finishes by adding two overlay viewports.
		/// </summary>
		public void CreateTestGeometry()
		{
			var testGeometry = new List<IRenderBase>();
			float step = 5.0F;
			int lineNum = 1;
			// lineNum++ hands each shape the next column: the cone sits at x = 5, the cylinder at
			// 10, the arrow at 15, and so on.
			var cone = new Cone3d(new Vector3(step * lineNum++, 0.0F, 0.0F), 2.0F * Vector3.UnitZ, 1.0, 11) { Tag = @"The cone" };
			testGeometry.Add(cone);
			var cyl = new Cylinder3d(new Vector3(step * lineNum++, 0.0F, 0.0F), new Vector3(3.0F, 4.0F, 0.0F), 1.0, 20) { Tag = @"The cylinder" };
			testGeometry.Add(cyl);
			var arrow = new Arrow3d(new Vector3(step * lineNum++, 0.0F, 0.0F), new Vector3(0.0F, 3.0F, 1.0F), 0.2F, 10) { Tag = @"The arrow" };
			testGeometry.Add(arrow);
			var cube = new Cube3d(new Vector3(step * lineNum++, 0.0F, 0.0F), Vector3.Zero, 5.0F, 2.5F, 1.25F) {Tag = @"The cube"};
			testGeometry.Add(cube);
			// The grid node carries its column offset as its own transformation, so its three
			// planes are built around their local origin.
			var grid = new RenderNode(null, Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F), "Grid");

			var line = new BoundedPlane3d(Vector3.Zero, Vector3.UnitX, 2.0, 2.0) { Tag = @"X-plane" };
			grid.Children.Add(line);

			line = new BoundedPlane3d(Vector3.Zero, Vector3.UnitY, 2.0, 2.0) { Tag = @"Y-plane" };
			grid.Children.Add(line);

			line = new BoundedPlane3d(Vector3.Zero, Vector3.UnitZ, 2.0, 2.0) { Tag = @"Z-plane" };
			grid.Children.Add(line);
			testGeometry.Add(grid);

			// An 11 by 21 mesh over x and y in [-2.5, 2.5] with height 2·cos(πr)·cos(πc), where r
			// and c run from 0 to 1 across rows and columns. Row 0, column 0 gives z = 2; the last
			// row, column 0 gives z = -2.
			var rm = new RectangularMesh(11, 21);
			for (int row = 0; row != rm.RowCount; row++)
			{
				double r = row / (rm.RowCount - 1.0);
				for (int col = 0; col != rm.ColCount; col++)
				{
					double c = col / (rm.ColCount - 1.0);
					rm[row, col] = new FenleLio.Geometry.Point3DVal(5.0 * r - 2.5, 5.0 * c - 2.5, 2.0 * System.Math.Cos(r * System.Math.PI) * System.Math.Cos(c * System.Math.PI));
				}
			}
			var cart = new RectangularMesh3d(new Vector3(step * lineNum++, 0.0F, 0.0F), Vector3.Zero, rm){Tag = @"RectangularMesh3d"};
			testGeometry.Add(cart);

			var sph = new Sphere3d(new Vector3(step * lineNum++, 0.0F, 0.0F), Vector3.Zero, 1.5F, 21) { Tag = @"Sphere3d" };
			testGeometry.Add(sph);

			var vec = new List<Point3DVal>();
			var ind = new List<IList<int>>();
			// Builds one regular polygon for each side count from 3 to 11 (the loop stops before
			// 12), radius 2, lifted to z equal to its side count; every vertex is appended and
			// indexed once, so no two faces share a vertex.
			for (int sides = 3; 12 != sides; sides++)
			{
				IList<int> face = new List<int>();
				for (int i = 0; i != sides; i++)
				{
					double th = 2.0 * System.Math.PI * i / sides;
					vec.Add(new Point3DVal(2.0 * System.Math.Cos(th), 2.0 * System.Math.Sin(th), sides));
					face.Add(vec.Count - 1);
				}
				ind.Add(face);
			}
			var msh = new Mesh3d(new FenleLio.Geometry.Mesh(vec, ind));
			msh.Transformation = Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F);
			msh.Tag = "Mesh3d";
			testGeometry.Add(msh);

			var pts = new List<Point3DVal>();
			var pts2 = new List<Point3DVal>();
			var floatPts = new List<double>();
			// 50 samples at 36° steps make five turns of a helix that climbs 0.1 per sample up to
			// z = 4.9. The same samples are stored three ways: a Polyline of radius 0.5, a point
			// list of radius 1 and a flat x, y, z double array of radius 2.
			for (int i = 0; i != 50; i++)
			{
				double th = 2.0 * System.Math.PI * i / 10.0;
				double cth = System.Math.Cos(th);
				double sth = System.Math.Sin(th);
				pts.Add(new Point3DVal(cth * 0.5, sth * 0.5, i / 10.0));
				pts2.Add(new Point3DVal(cth * 1.0, sth * 1.0, i / 10.0));
				floatPts.Add(cth * 2.0);
				floatPts.Add(sth * 2.0);
				floatPts.Add(i / 10.0);
			}
			var poly = new Polyline3d();
			poly.PolylineList.Add(new Polyline(pts));
			poly.PointsList.Add(pts2);
			poly.DoubleArraysList.Add(floatPts.ToArray());
			poly.Transformation = Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F);
			poly.Tag = "Polyline3d";
			testGeometry.Add(poly);

			// The counts fit knots = control points + 4 in each direction: 9 - 4 = 5 by 8 - 4 = 4,
			// which gives the 20 control points listed.
			var surface = new NurbsSurface3d<Point3D>(4, 4,
				new double[] { 0, 0, 0, 0, 2, 4, 4, 4, 4 },
				new double[] { 0, 0, 0, 0, 3, 3, 3, 3 },
				new Point3D[] {
						new Point3D(-1, 1, 0),
						new Point3D(-1, 1, 1),
						new Point3D(-1, 0, 1),
						new Point3D(-1, -1, 1),
						new Point3D(-1, -1, 0),
						new Point3D(-1, 2, 0),
						new Point3D(-1, 2, 2),
						new Point3D(-1, 0, 2),
						new Point3D(-1, -2, 2),
						new Point3D(-1, -2, 0),
						new Point3D(1, 2, 0),
						new Point3D(1, 2, 2),
						new Point3D(1, 0, 2),
						new Point3D(1, -2, 2),
						new Point3D(1, -2, 0),
						new Point3D(1, 1, 0),
						new Point3D(1, 1, 1),
						new Point3D(1, 0, 1),
						new Point3D(1, -1, 1),
						new Point3D(1, -1, 0),
						}
			);
			surface.Transformation = Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F); surface.Tag = "NURBS surface"; testGeometry.Add(surface);

			// 14 knots less 4 gives the 10 control points listed; the end knots 0 and 7 each
			// appear four times.
			var curve = new NurbsCurve3d<Point3D>(4//degree
				, new double[] { 0, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 7, 7, 7 }
				, new Point3D[]
						{
							new Point3D(0, 0, 0),
							new Point3D(1, 1, 0),
							new Point3D(2, 1, 0),
							new Point3D(3, 0, 0),
							new Point3D(4, 0, 0),
							new Point3D(5, 2, 0),
							new Point3D(6, 2, 0),
							new Point3D( 7, 0, 0),
							new Point3D(8, 0, 0),
							new Point3D(9, 3, 0),
					}
				);
			curve.Transformation = Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F);
			curve.Tag = @"NURBS curve";
			testGeometry.Add(curve);
			// This extra increment leaves one column empty before the contour polyline.
			lineNum++;
			// A closed unit square built from a contour: five points with the last repeating the
			// first, and four vectors, one per side.
			var polyfromCont = new Polyline3d(
				new Contour(
					new FenleLio.Geometry.Plane(new Point3DVal(0.0, 0.0, 0.0), new Vector3DVal(0.0, 0.0, 1.0)),
					new[]{
						new Point3DVal(0.0, 0.0, 0),
						new Point3DVal(1.0, 0.0, 0),
						new Point3DVal(1.0, 1.0, 0),
						new Point3DVal(0.0, 1.0, 0),
						new Point3DVal(0, 0, 0),},
					new[]{
						new Vector3DVal(0.0, -1.0, 0),
						new Vector3DVal(1.0, 0.0, 0),
						new Vector3DVal(0.0, 1.0, 0),
						new Vector3DVal(-1.0, 0.0, 0),},
					  1.0,
					null,
					true
					)
			);
			polyfromCont.Transformation = Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F);
			polyfromCont.Tag = @"Polyline (from IContour)";
			testGeometry.Add(polyfromCont);

			var teapot = new Teapot();
			teapot.Transformation = Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F);
			teapot.Tag = @"Teapot";
			testGeometry.Add(teapot);

			var dye = new ColoredMesh();
			dye.Transformation = Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F);
			dye.Tag = @"Tie dye";
			testGeometry.Add(dye);

			var txt = new Text3d(Matrix4.CreateTranslation(step * lineNum++, 0.0F, 0.0F), new Font("Arial", 12.0F), "The quick brown fox\njumped over the lazy dog", 0.0, 1.0);
			testGeometry.Add(txt);

			IMaterial gold = Material.Gold;
			IMaterial fakeTransparency = new Material(Color.White, Color.Black, Color.White, Color.Black, 1.0F, null, "TestLines");
			IMaterial colorMagenta = new Material(Color.Black, Color.Black, Color.Black, Color.Red, 1.0F, null, "TestRed");

			// lineNum restarts so the display-mode rows begin at y = 5.
			lineNum = 1;
			IRenderNode rn = null;

			// The node additions run under the scene lock, so RenderScene on another thread cannot
			// walk the root's children while they change.
			LockSceneGraph();
			IRenderAttributes ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.All);
			// Every row reuses the same testGeometry list; only the attributes and the Y offset
			// differ. PrimitiveType.All draws every primitive kind in this one row.
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "All");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(gold, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.FaceMaterial);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Surface");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			// PerVertexColor selects which primitive kinds take their colour from the vertex data
			// instead of the material, here faces and triangle edges.
			ra.PerVertexColor = new PrimitiveTypeRenderAttribute(PrimitiveType.TriangleFace | PrimitiveType.TriangleEdges);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.TriangleFace | PrimitiveType.TriangleEdges);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "False coloring");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.TriangleEdges);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Triangle edges");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Edge);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Edges");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.BoundingEdge);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Bounding edges");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.FeatureEdge);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Features");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Highlight);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Highlight");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Normal);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Normals");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Point);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Points");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.FaceMaterial = new RenderAttribute<IMaterial>(colorMagenta, false);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.CustomMaterial);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Custom");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.HighlightColor = new RenderAttribute<Color>(Color.HotPink, true);
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.Highlight, true);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Highlight2");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.TriangleFace);
			ra.FaceMaterial = new RenderAttribute<IMaterial>(new Material());
			// The texture is attached to a fresh material, so SetMaterial sets texture_available
			// and binds it when these faces are drawn.
			ra.FaceMaterial.Value.Texture = new Texture(Resources.OpenGL_Tutorial_Texture);
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "TextureMap");
			_rootGraphNode.Children.Add(rn);
			ra = new RenderAttributes();
			ra.Primitive = new RenderAttribute<PrimitiveType>(PrimitiveType.TriangleFace | PrimitiveType.TriangleEdges);
			// Alpha 128 makes the faces and triangle edges of this row half transparent.
			ra.FaceMaterial = new RenderAttribute<IMaterial>(new Material(Color.FromArgb(128, Color.White)));
			ra.TriangleEdgeColor = new RenderAttribute<Color>(Color.FromArgb(128, Color.White));
			rn = new RenderNode(ra, Matrix4.CreateTranslation(0.0F, step * lineNum++, 0.0F), testGeometry, "Transparency");
			_rootGraphNode.Children.Add(rn);

			// Overlay viewport at (10, 10) with an orthographic camera at (0, 0, 1) aimed at the
			// origin; its camera viewport is set to the billboard image's pixel size.
			var vp = new Viewport();
			vp.Position = new Point(10, 10);
			vp.CameraTransform.Target.SetCanonical(0.0, 0.0, 0.0);
			vp.CameraTransform.Position.SetCanonical(0.0, 0.0, 1.0);
			vp.CameraTransform.Up.SetCanonical(0.0, 1.0, 0.0);
			vp.CameraTransform.ProjectionType = Camera.Projection.Orthographic;
			var billboard = Resources.fenlelioknot;
			var bb = new ImageBillboard3d(null, billboard);
			bb.Alignment = ContentAlignment.MiddleCenter;
			vp.CameraTransform.SetViewPort(billboard.Width, billboard.Height);
			vp.RootNode.Children.Add(bb);
			AddViewport(vp);

			vp = new Viewport();
			// Placed relative to the main camera's current viewport. For a 1000 by 600 viewport
			// the legend sits at (850, 90), measured from the lower-left corner because
			// RenderScene passes Position to GL.Viewport, and is 100 by 480 pixels.
			vp.Position = new Point((int)(.85 * _currentCamera.ViewportWidth), (int)(.15 * _currentCamera.ViewportHeight));
			vp.CameraTransform.Target.SetCanonical(0.0, 0.0, 0.0);
			vp.CameraTransform.Position.SetCanonical(0.0, 0.0, 1.0);
			vp.CameraTransform.Up.SetCanonical(0.0, 1.0, 0.0);
			vp.CameraTransform.ProjectionType = Camera.Projection.Orthographic;
			var width = (int)(.1 * _currentCamera.ViewportWidth);
			var height = (int)(.8 * _currentCamera.ViewportHeight);
			var leg = new Legend(width, height, new ColorMap(0, 20D, 21));
			leg.Subheading = "This is the subheading";
			vp.CameraTransform.SetViewPort(width, height);
			vp.RootNode.Children.Add(leg);
			AddViewport(vp);

			UnlockSceneGraph();
		}

		#region Event Handlers
		/// <summary>
		/// Empty hook for derived presenters; nothing in this class raises or subscribes to it.
		/// </summary>
		protected virtual void _view_EndRendering(object sender, EventArgs e)
		{
		}
		#endregion Event Handlers

		#region Properties
		/// <summary>
		/// Name shown for the view; derived classes override it to supply their own.
		/// </summary>
		public virtual string DisplayText
		{
			get
			{
				return "Graphic3dView";
			}
		}

		#endregion Properties

		#region Helper Methods

		/// <summary>
		/// Uniform names must match the GLSL sources in CreateShaders exactly; GetUniformLocation
		/// returns -1 for a name the program lacks, and GL then ignores the upload silently.
		/// </summary>
		private const string _uniformModelViewProjMatrix = "model_view_proj_matrix";
		private const string _uniformModelMatrix = "model_matrix";
		private const string _uniformMatEmColor = "mat_em_clr";
		private const string _uniformMatAmbColor = "mat_amb_clr";
		private const string _uniformMatDifColor = "mat_dif_clr";
		private const string _uniformMatSpecColor = "mat_spec_clr";
		private const string _uniformMatShininess = "mat_shininess";
		private const string _uniformLightAmbColor = "lght_amb_clr";
		private const string _uniformLightDifColor = "lght_dif_clr";
		private const string _uniformLightSpecColor = "lght_spec_clr";
		private const string _uniformClipPlaneCount = "num_clips";
		private const string _uniformClipPlaneNorm = "clip_plane_norm";
		private const string _uniformClipPlanePt = "clip_plane_pt";
		private const string _uniformLightPos = "light_position";
		private const string _uniformEyePos = "eye_position";
		private const string _uniformPerVertexColorEnabled = "per_vertex_color_enabled";
		private const string _uniformPerVertexColorAvailable = "per_vertex_color_available";
		private const string _uniformTextureAvail = "texture_available";
		private const string _uniformTexCoordAvail = "texcoord_available";
		private const string _uniformTexSampler = "texture_sampler";
		private const string _uniformShadingEnabled = "shading_enabled";

		/// <summary>
		/// The four inputs and the fragment output are tied to fixed locations in CreateShaders by
		/// these names.
		/// </summary>
		private const string _inVertexName = "in_position";
		private const string _inNormalName = "in_normal";
		private const string _inColorName = "in_color";
		private const string _inTexCoordName = "in_tex_coord";
		private const string _vertexColorName = "vertex_color";
		private const string _vertexNormalName = "vertex_normal";
		private const string _vertexPosName = "vertex_position";
		private const string _vertexTexCoordName = "vertex_tex_coord";
		private const string _outFragColor = "out_frag_color";


		/// <summary>
		/// Window size in pixels from OnClientResized, zero until then. It sizes off-screen buffers
		/// and captured bitmaps, flips pick coordinates and scales middle-button zoom.
		/// </summary>
		private float _width;
		private float _height;

		// This is the only instance of it.
		private RenderVisitorDraw _rvd = null;

		private object _matrixLock = new object();
		/// <summary>
		/// Starts at 640 by 480 until OnClientResized passes the real window size.
		/// </summary>
		private ArcBall _arcBall = new ArcBall(640.0F, 480.0F);
		/// <summary>
		/// Initial view from (10, 10, 10) toward the origin; the constructor hooks this camera's
		/// change event.
		/// </summary>
		private Camera _currentCamera = new Camera(new Point3d(10.0, 10.0, 10.0), new Point3d(0.0, 0.0, 0.0), new Vector3d(-1.0, -1.0, 1.0));
		/// <summary>
		/// Set from the current camera via SetCanonical when a rotate drag begins.
		/// </summary>
		private Camera _lastCamera = new Camera();
		// GNOMON
		private Gnomon3d _gnomon = null;

		/// <summary>
		/// Six planes: must equal both the GLSL array size generated from it and
		/// _clipPlaneCaps.Length.
		/// </summary>
		private const int _maxClips = 6;
		/// <summary>
		/// Background of the main window; changed through ClearColor, which redraws only when the
		/// value actually differs.
		/// </summary>
		private Color _clearColor = Color.SteelBlue;
		/// <summary>
		/// Rotate is the starting mode; _previousOp is the mode that Area returns to on mouse up.
		/// </summary>
		private OperationType _currentOp = OperationType.Rotate;
		private OperationType _previousOp = OperationType.None;
		/// <summary>
		/// Anchor of the current drag. In Rotate mode it moves to each new mouse position, so every
		/// move applies only the change since the last event; in Area mode it stays at the first
		/// corner.
		/// </summary>
		private Point _mouseDragStart;
		private Point _mouseDragLast;

		private int _vertexShaderHandle;
		private int _fragmentShaderHandle;
		/// <summary>
		/// System.Threading.Mutex is re-entrant for its owning thread, so nested LockSceneGraph
		/// calls (MouseMove reaching DrawBuffers through a hit test, for example) do not deadlock,
		/// but each WaitOne needs its own ReleaseMutex on the same thread.
		/// </summary>
		protected Mutex _rootGraphNodeMutex = new Mutex();
		private int _shaderProgramHandle;
		private System.Timers.Timer _timer;
		// The view ports
		private List<IViewport> _viewPorts = new List<IViewport>();

		/// <summary>
		/// World-space planes currently in force; AddClippingPlane throws before the count could
		/// exceed _clipPlaneCaps.Length.
		/// </summary>
		private List<FenleLio.Geometry.Plane> _clippingPlanes = new List<FenleLio.Geometry.Plane>();
		/// <summary>
		/// Indexed by plane position; enabling ClipPlaneN is what activates gl_ClipDistance[N]
		/// written by the vertex shader.
		/// </summary>
		private static EnableCap[] _clipPlaneCaps = new EnableCap[] { EnableCap.ClipPlane0, EnableCap.ClipPlane1, EnableCap.ClipPlane2, EnableCap.ClipPlane3, EnableCap.ClipPlane4, EnableCap.ClipPlane5 };
		/// <summary>
		/// Owns one GL vertex array and up to five buffers, each created on first use. Attribute
		/// slots 0 to 3 match the locations bound in CreateShaders. The setters record their
		/// attribute pointers into whatever VAO is bound, so they belong after Bind, and all of
		/// them need the presenter's context current.
		/// </summary>
		private class VertextArrayObject : IVertexArrayObject, IDisposable
		{
			public const int VerticesAttribPointer = 0;
			public const int NormalsAttribPointer = 1;
			public const int ColorAttribPointer = 2;
			public const int TextureAttribPointer = 3;

			public VertextArrayObject(Graphic3dMVPPresenterBase container)
			{
				_container = container;
			}

			/// <summary>
			/// Used by Clone: creates and binds a new VAO, then points its attribute slots at the
			/// source's existing buffers. Each setter gets null, which skips the upload and only
			/// records the pointers and the element buffer binding; the index count is copied first
			/// because a null array leaves it unchanged.
			/// </summary>
			private VertextArrayObject(VertextArrayObject vao)
			{
				_container = vao._container;
				Bind();
				if (0 != vao._vertexBuffer)
				{
					_vertexBuffer = vao._vertexBuffer;
					SetVertices(null);
				}
				if (0 != vao._normalBuffer)
				{
					_normalBuffer = vao._normalBuffer;
					SetNormals(null);
				}
				if (0 != vao._colorBuffer)
				{
					_colorBuffer = vao._colorBuffer;
					SetColors(null);
				}
				if (0 != vao._indexBuffer)
				{
					_indexBuffer = vao._indexBuffer;
					_indexCount = vao._indexCount;
					SetIndices(null);
				}
				if (0 != vao._texCoordBuffer)
				{
					_texCoordBuffer = vao._texCoordBuffer;
					SetTexCoords(null);
				}
			}

			/// <summary>
			/// Creates the VAO on first bind, then tells the shader whether this object has colour
			/// and texture-coordinate buffers, so per_vertex_color_available and texcoord_available
			/// describe the VAO bound last through this method.
			/// </summary>
			public void Bind()
			{
				// create vao if needed
				if (0 == _vaoHandle)
				{
					GL.GenVertexArrays(1, out _vaoHandle);
				}
				GL.BindVertexArray(_vaoHandle);
				_container.SetPerVertexColorAvailable(0 != _colorBuffer);
				_container.SetTexCoordAvail(0 != _texCoordBuffer);
			}

			/// <summary>
			/// Uploads x, y, z doubles, three per vertex, when given, then wires slot 0 to the
			/// buffer; with null it only rewires. Four vertices are 12 doubles, or 96 bytes.
			/// Because the pointer is not an L-type pointer, GL converts the doubles to the
			/// shader's float vec3.
			/// </summary>
			public void SetVertices(double[] vertices)
			{
				// create vertex buffer object if needed
				if (0 == _vertexBuffer)
				{
					GL.GenBuffers(1, out _vertexBuffer);
				}
				GL.BindBuffer(BufferTarget.ArrayBuffer, _vertexBuffer);

				// copy vertex data to the graphics card
				if (null != vertices)
				{
					GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(vertices.Length * sizeof(double))
						, vertices, BufferUsageHint.DynamicDraw);
				}
				GL.EnableVertexAttribArray(VerticesAttribPointer);
				GL.VertexAttribPointer(VerticesAttribPointer, 3, VertexAttribPointerType.Double, false, 3 * sizeof(double), IntPtr.Zero);
			}

			/// <summary>
			/// Same pattern for normals on slot 1, three doubles per vertex.
			/// </summary>
			public void SetNormals(double[] normals)
			{
				// create vertex buffer object if needed
				if (0 == _normalBuffer)
				{
					GL.GenBuffers(1, out _normalBuffer);
				}
				GL.BindBuffer(BufferTarget.ArrayBuffer, _normalBuffer);

				// copy vertex data to the graphics card
				if (null != normals)
				{
					GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(normals.Length * sizeof(double))
						, normals, BufferUsageHint.DynamicDraw);
				}
				GL.EnableVertexAttribArray(NormalsAttribPointer);
				GL.VertexAttribPointer(NormalsAttribPointer, 3, VertexAttribPointerType.Double, false, 3 * sizeof(double), IntPtr.Zero);
			}

			/// <summary>
			/// Colours go to slot 2 as four floats (RGBA) per vertex, 16 bytes each; creating this
			/// buffer is what makes Bind report per-vertex colour as available.
			/// </summary>
			public  void SetColors(float[] colors)
			{
				// create vertex buffer object if needed
				if (0 == _colorBuffer)
				{
					GL.GenBuffers(1, out _colorBuffer);
				}
				GL.BindBuffer(BufferTarget.ArrayBuffer, _colorBuffer);

				// copy vertex data to the graphics card
				if (null != colors)
				{
					GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(colors.Length * sizeof(float))
						, colors, BufferUsageHint.DynamicDraw);
				}
				GL.EnableVertexAttribArray(ColorAttribPointer);
				GL.VertexAttribPointer(ColorAttribPointer, 4, VertexAttribPointerType.Float, false, 4 * sizeof(float), IntPtr.Zero);
			}

			/// <summary>
			/// Texture coordinates use slot 3, two floats per vertex; creating this buffer makes
			/// Bind report texture coordinates as available.
			/// </summary>
			public  void SetTexCoords(float[] texCoords)
			{
				// create vertex buffer object if needed
				if (0 == _texCoordBuffer)
				{
					GL.GenBuffers(1, out _texCoordBuffer);
				}
				GL.BindBuffer(BufferTarget.ArrayBuffer, _texCoordBuffer);

				// copy vertex data to the graphics card
				if (null != texCoords)
				{
					GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(texCoords.Length * sizeof(float))
						, texCoords, BufferUsageHint.DynamicDraw);
				}
				GL.EnableVertexAttribArray(TextureAttribPointer);
				GL.VertexAttribPointer(TextureAttribPointer, 2, VertexAttribPointerType.Float, false, 2 * sizeof(float), IntPtr.Zero);
			}

			/// <summary>
			/// Binds the element buffer while the VAO is bound, and the VAO keeps that binding;
			/// IndexCount changes only when a non-null array is uploaded. Two triangles are 6
			/// indices, or 24 bytes.
			/// </summary>
			public void SetIndices(uint[] indices)
			{
				// create index buffer object if needed
				if (0 == _indexBuffer)
				{
					GL.GenBuffers(1, out _indexBuffer);
				}
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, _indexBuffer);
				if (null != indices)
				{
					_indexCount = indices.Length;
					GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(_indexCount * sizeof(uint))
						, indices, BufferUsageHint.DynamicDraw);
				}
			}

			public int IndexCount
			{
				get
				{
					return _indexCount;
				}
			}

			/// <summary>
			/// Returns a new VAO that reads from the same buffer names as this one.
			/// </summary>
			public IVertexArrayObject Clone()
			{
				return new VertextArrayObject(this);
			}

			#region IDisposable implementation
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// GL objects are deleted only on explicit disposal and only when the context can be
			/// made current; otherwise the names are just zeroed. The finaliser path touches no GL
			/// state, since it runs on a thread without the context. GL ignores zero names passed
			/// to the delete calls.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!this.disposed)
				{
					if (disposing)
					{
						if (_container.MakeCurrent())
						{
							// get rid of managed resources
							GL.DeleteBuffers(1, ref _vertexBuffer);
							GL.DeleteBuffers(1, ref _normalBuffer);
							GL.DeleteBuffers(1, ref _colorBuffer);
							GL.DeleteBuffers(1, ref _indexBuffer);
							GL.DeleteBuffers(1, ref _texCoordBuffer);
							GL.DeleteVertexArrays(1, ref _vaoHandle);
						}
						_vertexBuffer = 0;
						_normalBuffer = 0;
						_colorBuffer = 0;
						_indexBuffer = 0;
						_vaoHandle = 0;
						_texCoordBuffer = 0;
					}
				}
				// Set on every path, so a second Dispose call does nothing.
				this.disposed = true;
			}

			~VertextArrayObject()
			{
				Dispose(false);
			}
			#endregion IDisposable implementation
			uint _vaoHandle = 0;
			uint _vertexBuffer = 0;
			uint _normalBuffer = 0;
			uint _colorBuffer = 0;
			uint _indexBuffer = 0;
			uint _texCoordBuffer = 0;
			int _indexCount = 0;
			bool disposed;
			Graphic3dMVPPresenterBase _container;
		}

		/// <summary>
		/// Off-screen render target with one RGBA8 colour and one 32-bit depth renderbuffer,
		/// created by BindWrite and sized from the presenter's _width and _height when first
		/// created. Both the pick buffer and frame capture use it.
		/// </summary>
		private class FrameBufferObject
		{
			public FrameBufferObject(Graphic3dMVPPresenterBase container)
			{
				_container = container;
			}

			/// <summary>
			/// Deletes whichever of the three objects exist and zeroes their names, so a later
			/// BindWrite builds fresh ones at the size current then.
			/// </summary>
			public void DeleteBuffers(bool fboAlso)
			{
				if (0 != _colorRB)
				{
					GL.DeleteRenderbuffers(1, ref _colorRB);
					_colorRB = 0;
				}
				if (0 != _depthRB)
				{
					GL.DeleteRenderbuffers(1, ref _depthRB);
					_depthRB = 0;
				}
				if (0 != _FBO)
				{
					GL.DeleteFramebuffers(1, ref _FBO);
					_FBO = 0;
				}
			}

			/// <summary>
			/// Makes this FBO the source for ReadPixels; returns false, leaving the read binding
			/// unchanged, when it has not been created yet.
			/// </summary>
			public bool BindRead()
			{
				if (0 != _FBO)
				{
					GL.BindFramebuffer(FramebufferTarget.ReadFramebuffer, _FBO);
					return true;
				}
				return false;
			}

			/// <summary>
			/// Creates any object that is still missing, binds the FBO for both drawing and
			/// reading, and attaches the renderbuffers only when something was just created, since
			/// attachments stay with the FBO. Returns true when all three names exist.
			/// </summary>
			public bool BindWrite()
			{
				bool newBuffers = false;
				if (0 == _FBO)
				{
					// generate framebuffer
					GL.GenFramebuffers(1, out _FBO);
					newBuffers = true;
				}

				if (0 == _colorRB)
				{
					// generate color renderbuffer
					GL.GenRenderbuffers(1, out _colorRB);
					GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, _colorRB);
					// set storage for color buffer. note that we only support RGBA 8 bit color buffer
					GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.Rgba8, (int)_container._width, (int)_container._height);
					newBuffers = true;
				}
				if (0 == _depthRB)
				{
					// generate depth renderbuffer
					GL.GenRenderbuffers(1, out _depthRB);
					GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, _depthRB);
					// set storage for depth buffer
					GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.DepthComponent32, (int)_container._width, (int)_container._height);
					newBuffers = true;
				}

				// Both the draw and read targets are bound here, so the attach calls below and
				// later pixel reads use this FBO.
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, _FBO);

				if (newBuffers)
				{
					// attach color renderbuffer to the bound framebuffer
					GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0
						, RenderbufferTarget.Renderbuffer, _colorRB);
					// attach depth renderbuffer to the bound framebuffer
					GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment
						, RenderbufferTarget.Renderbuffer, _depthRB);
				}
				return 0 != _FBO && 0 != _colorRB && 0 != _depthRB;
			}

			/// <summary>
			/// Reads a bitmap-sized block starting at the FBO's lower-left corner. Bgra bytes match
			/// the in-memory order of Format32bppRgb, so the pixels land directly in the bitmap,
			/// but bottom row first, which is why callers flip it afterwards.
			/// </summary>
			public void CopyBuffer(Bitmap bmp)
			{
				_container.MakeCurrent();
				GL.BindFramebuffer(FramebufferTarget.ReadFramebuffer, _FBO);
				BitmapData bitmapData = bmp.LockBits(
					new Rectangle(0, 0, bmp.Width, bmp.Height),
					ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
				GL.ReadPixels(0, 0, bmp.Width, bmp.Height,
					OpenTK.Graphics.OpenGL.PixelFormat.Bgra,
					PixelType.UnsignedByte, bitmapData.Scan0);
				bmp.UnlockBits(bitmapData);
			}

			/// <summary>
			/// Allocates a bitmap at the presenter's current size and fills it; the image is still
			/// upside down.
			/// </summary>
			public Bitmap CopyBuffer()
			{
				var bmp = new Bitmap((int)_container._width, (int)_container._height);
				CopyBuffer(bmp);
				return bmp;
			}

			/// <summary>
			/// Returns drawing and reading to the window's default framebuffer.
			/// </summary>
			public static void Unbind()
			{
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
			}

			uint _FBO = 0;        // frame buffer object
			uint _colorRB = 0;    // color renderbuffer
			uint _depthRB = 0;    // depth renderbuffer
			Graphic3dMVPPresenterBase _container;
		}

		//
		//  responsible for returning the object selected by the user.
		//  This is done through the use of secondary buffers and alpha comparison.
		//
		protected class FrameBufferSelect : RenderVisitorDraw
		{
			/// <summary>
			/// Pick renderer: as the walk enters each level it assigns the next flat colour and
			/// records the path of (parent transformation, item) pairs that led there. Geometry is
			/// drawn unlit in that colour into an off-screen buffer, so the pixel under the cursor
			/// maps back to a path.
			/// </summary>
			public FrameBufferSelect(Graphic3dMVPPresenterBase container)
				: base(container)
			{
				_fbo = new FrameBufferObject(_container);
			}

			/// <summary>
			/// Marks the off-screen image stale; QueryObject redraws it before its next read.
			/// </summary>
			public void SetDirty()
			{
				_isDirty = true;
			}

			/// <summary>
			/// Each level gets a colour 10 above the previous ARGB value and a snapshot of the path
			/// down to it, so later path changes cannot alter the entry. From opaque black the
			/// first level gets blue 10 and the second blue 20; the 26th carries into green, since
			/// 0xFF0000FA + 10 = 0xFF000104.
			/// </summary>
			protected override void StartChildLevel(Matrix4? thisTransformation, Matrix4 previousTransformation
				, IRenderAttributes thisRA, IRenderAttributes netRA, IRenderBase renderBase)
			{
				base.StartChildLevel(thisTransformation, previousTransformation
				, thisRA, netRA, renderBase);
				_objectPath.Add(new PersistableTuple<Matrix4, IRenderBase>(previousTransformation, renderBase));
				_lastColor = Color.FromArgb(_lastColor.ToArgb() + 10);
				_selectObjects.Add(_lastColor, _objectPath.ToArray());
			}

			/// <summary>
			/// Replaces normal drawing: no per-kind materials, only shading off with every colour
			/// slot set to this level's colour, and all selected primitive kinds drawn in a single
			/// call.
			/// </summary>
			protected override void ProcessGeometry(IRenderDraw draw)
			{
				_container.SetColor(false, _lastColor, _lastColor, _lastColor, _lastColor, 0);
				draw.Draw(this, PeekAttributes().Primitive.Value);
			}

			/// <summary>
			/// Resets the counter to opaque black (0xFF000000, the same value DrawBuffers clears
			/// to) and forgets old mappings, so a background pixel finds no entry.
			/// </summary>
			public override void PrepareWalkRenderGraph()
			{
				_lastColor = Color.FromArgb(-0x1000000);
				_selectObjects.Clear();
				base.PrepareWalkRenderGraph();
			}

			/// <summary>
			/// Pops the path entry pushed in StartChildLevel after the base class unwinds the
			/// level.
			/// </summary>
			protected override void EndChildLevel()
			{
				base.EndChildLevel();
				_objectPath.RemoveAt(_objectPath.Count - 1);
			}

			/// <summary>
			/// Redraws only the user root, not the internal root or the viewports, into the FBO
			/// after an opaque black clear. GL.Finish waits for the drawing to complete before
			/// pixels are read. When no context can be made current nothing is drawn, yet the
			/// buffer is still marked clean and true is returned.
			/// </summary>
			public virtual bool DrawBuffers()
			{
				_container.LockSceneGraph();
				if (_container.MakeCurrent())
				{
					_fbo.BindWrite();
					GL.ClearColor(0.0F, 0.0F, 0.0F, 1.0F);
					GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
					PrepareWalkRenderGraph();
					RecursiveProcessGraph(_container._rootGraphNode);
					CleanupWalkRenderGraph();
					GL.Finish();
				}
				_container.UnlockSceneGraph();
				_isDirty = false;
				return true;
			}

			/// <summary>
			/// Returns the path recorded for window point (x, y), or null for background. Window y
			/// grows downward while GL rows grow upward, so the row read is height - 1 - y; in a
			/// 480-pixel window, y = 0 reads row 479. The four Bgra bytes read as a little-endian
			/// int give 0xAARRGGBB, the layout Color.FromArgb expects.
			/// </summary>
			public PersistableTuple<Matrix4, IRenderBase>[] QueryObject(int x, int y)
			{
				PersistableTuple<Matrix4, IRenderBase>[] ret = null;
				if (_isDirty)
				{
					DrawBuffers();
					// DrawBuffers binds the pick buffer for drawing only; reading needs it too.
					_fbo.BindRead();
				}
				else
				{
					_fbo.BindRead();
				}
				IntPtr d = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
				GL.ReadPixels(x, (int)_container._height - 1 - y, 1, 1, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, d);
				Color c = Color.FromArgb(System.Runtime.InteropServices.Marshal.ReadInt32(d));
				System.Runtime.InteropServices.Marshal.FreeHGlobal(d);
				_selectObjects.TryGetValue(c, out ret);
				// Restores the window framebuffer so the next normal render does not draw into the
				// pick buffer.
				FrameBufferObject.Unbind();
				return ret;
			}

			FrameBufferObject _fbo;
			/// <summary>
			/// Starts dirty so the first query always draws.
			/// </summary>
			bool _isDirty = true;
			Color _lastColor = Color.FromArgb(0);
			/// <summary>
			/// Every key and every lookup colour comes from Color.FromArgb, so keys match by ARGB
			/// value.
			/// </summary>
			Dictionary<Color, PersistableTuple<Matrix4, IRenderBase>[]> _selectObjects = new Dictionary<Color, PersistableTuple<Matrix4, IRenderBase>[]>();
			List<PersistableTuple<Matrix4, IRenderBase>> _objectPath = new List<PersistableTuple<Matrix4, IRenderBase>>();
		}

		/// <summary>
		/// Fixed unit square at z = 0 made of two triangles with one colour per corner, used as the
		/// per-vertex colour sample.
		/// </summary>
		private class ColoredMesh : Mesh3d
		{
			public ColoredMesh()
			{
			}
			protected override void GetGeometry(out IList<Point3DVal> vertices
				, out IList<Vector3DVal> normals
				, out IList<Color> colors
				, out IList<uint> faceConnectivity
				, out IList<uint> faceEdgeConnectivity
				, out IList<uint> normalConnectivity)
			{
				vertices = new Point3DVal[]{
						new Point3DVal(0, 0, 0),
						new Point3DVal(1, 0, 0),
						new Point3DVal(1, 1, 0),
						new Point3DVal(0, 1, 0),
					};
				normals = new Vector3DVal[]{
						new Vector3DVal(0, 0, 1),
						new Vector3DVal(0, 0, 1),
						new Vector3DVal(0, 0, 1),
						new Vector3DVal(0, 0, 1),
					};
				colors = new Color[]{
						Color.Cyan,
						Color.Magenta,
						Color.Yellow,
						Color.Black,
					};
				// Triangles 0-1-2 and 0-2-3 share the diagonal; the edge list holds only the four
				// outer sides.
				faceConnectivity = new uint[]{
						0, 1, 2,
						0, 2, 3
					};
				faceEdgeConnectivity = new uint[]{
						0, 1,
						1, 2,
						2, 3,
						3, 0
					};
				normalConnectivity = new uint[]{
						0, 1, 2,
						0, 2, 3
					};
			}

			/// <summary>
			/// Always reports itself as drawable.
			/// </summary>
			public override bool OkToDraw
			{
				get
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Normal drawing visitor: it keeps GL state in step with the attribute and matrix stacks
		/// as the base walker pushes and pops them, and hands each IRenderDraw item its draw calls
		/// with matching uniforms set.
		/// </summary>
		protected class RenderVisitorDraw : RenderGraphVisitor, IRenderContext
		{
			public RenderVisitorDraw(Graphic3dMVPPresenterBase container) : base(RenderAttributes.GetDefaultAttributes())
			{
				_container = container;
			}

			#region events from IRenderDraw

			/// <summary>
			/// Draws one item once per primitive kind in the Primitive mask, in fixed order: face
			/// material, triangle faces, triangle edges, edges, bounding edges, features,
			/// highlight, normals, points, custom. Before each pass it sets whether that kind takes
			/// per-vertex colour and uploads a material (face and custom kinds) or a flat colour.
			/// Items that are not ready, or whose PreDrawGeometry returns false, are skipped
			/// entirely.
			/// </summary>
			protected override void ProcessGeometry(IRenderDraw draw)
			{
				base.ProcessGeometry(draw);
				if (!draw.OkToDraw || !draw.PreDrawGeometry(this))
				{
					return;
				}
				IRenderAttributes thisAttributes = PeekAttributes();
				PrimitiveType prim = thisAttributes.Primitive.Value; // what we are drawing (used for turning on and off and interpretation of thisColor)
				PrimitiveType perVertexColorPrim = thisAttributes.PerVertexColor.Value; // what to color with (used to determine if we are using thisColor or vertex_color) 
				// A mask of TriangleFace | TriangleEdges gives two Draw calls: the first with the
				// face material, the second with TriangleEdgeColor.
				if (0 != (prim & PrimitiveType.FaceMaterial))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.FaceMaterial));
					_container.SetMaterial(thisAttributes.FaceMaterial.Value);
					draw.Draw(this, PrimitiveType.FaceMaterial);
				}
				if (0 != (prim & PrimitiveType.TriangleFace))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.TriangleFace));
					_container.SetMaterial(thisAttributes.FaceMaterial.Value);
					draw.Draw(this, PrimitiveType.TriangleFace);
				}
				if (0 != (prim & PrimitiveType.TriangleEdges))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.TriangleEdges));
					_container.SetColor(thisAttributes.TriangleEdgeColor.Value);
					draw.Draw(this, PrimitiveType.TriangleEdges);
				}
				if (0 != (prim & PrimitiveType.Edge))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.Edge));
					_container.SetColor(thisAttributes.EdgeColor.Value);
					draw.Draw(this, PrimitiveType.Edge);
				}
				if (0 != (prim & PrimitiveType.BoundingEdge))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.BoundingEdge));
					_container.SetColor(thisAttributes.BoundingEdgeColor.Value);
					draw.Draw(this, PrimitiveType.BoundingEdge);
				}
				if (0 != (prim & PrimitiveType.FeatureEdge))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.FeatureEdge));
					_container.SetColor(thisAttributes.FeatureColor.Value);
					draw.Draw(this, PrimitiveType.FeatureEdge);
				}
				if (0 != (prim & PrimitiveType.Highlight))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.Highlight));
					_container.SetColor(thisAttributes.HighlightColor.Value);
					draw.Draw(this, PrimitiveType.Highlight);
				}

				if (0 != (prim & PrimitiveType.Normal))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.Normal));
					_container.SetColor(thisAttributes.NormalColor.Value);
					draw.Draw(this, PrimitiveType.Normal);
				}
				if (0 != (prim & PrimitiveType.Point))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.Point));
					_container.SetColor(thisAttributes.PointColor.Value);
					draw.Draw(this, PrimitiveType.Point);
				}
				if (0 != (prim & PrimitiveType.CustomMaterial))
				{
					_container.SetPerVertexColorEnabled(0 != (perVertexColorPrim & PrimitiveType.CustomMaterial));
					_container.SetMaterial(thisAttributes.CustomMaterial.Value);
					draw.Draw(this, PrimitiveType.CustomMaterial);
				}
			}
			#endregion events from IRenderDraw

			#region tree walking helpers
			/// <summary>
			/// Pushes the child's attributes and applies only the GL state that differs from the
			/// level above.
			/// </summary>
			protected override IRenderAttributes PushAttributes(IRenderAttributes childRAs)
			{
				var previousAttributes = PeekAttributes();
				var thisAttributes =  base.PushAttributes(childRAs);
				ApplyAttributeDifferences(thisAttributes, previousAttributes);
				return thisAttributes;
			}
			/// <summary>
			/// After popping, re-applies the parent's values so state set inside a child does not
			/// carry over to its siblings.
			/// </summary>
			protected override IRenderAttributes PopAttributes()
			{
				var thisAttributes = base.PopAttributes();
				var previousAttributes = PeekAttributes();
				ApplyAttributeDifferences(previousAttributes, thisAttributes);
				return thisAttributes;
			}

			/// <summary>
			/// Point size is the only GL state tracked here; a null old set, as on the first push,
			/// forces it to be applied.
			/// </summary>
			protected virtual void ApplyAttributeDifferences(IRenderAttributes newRAs, IRenderAttributes oldRAs)
			{
				if (null == oldRAs || newRAs.PointSize != oldRAs.PointSize)
				{
					GL.PointSize(newRAs.PointSize.Value);
				}
			}

			/// <summary>
			/// Set by RenderScene while drawing a viewport's graph; null means the presenter's main
			/// camera.
			/// </summary>
			public Camera CurrentCamera { get; set; }

			/// <summary>
			/// Each push or pop re-uploads the model and model-view-projection matrices for the new
			/// top of the stack, so every draw sees the transformation of its own level.
			/// </summary>
			protected override void PushMatrix(Matrix4 m4)
			{
				base.PushMatrix(m4);
				_container.SetModelViewProjectionMatrix(PeekMatrix(), CurrentCamera ?? _container.CameraTransform);
			}

			protected override void PopMatrix()
			{
				base.PopMatrix();
				_container.SetModelViewProjectionMatrix(PeekMatrix(), CurrentCamera ?? _container.CameraTransform);
			}

			#endregion tree walking helpers
			#region IRenderContext implementation

			/// <summary>
			/// VAOs made here belong to this presenter and use its context when disposed.
			/// </summary>
			public IVertexArrayObject CreateNewVertexArrayObject()
			{
				return new VertextArrayObject(_container);
			}

			#endregion IRenderContext implementation

			IRenderAttributes IRenderContext.PeekAttributes()
			{
				return PeekAttributes();
			}

			Matrix4 IRenderContext.PeekMatrix()
			{
				return PeekMatrix();
			}


			protected Graphic3dMVPPresenterBase _container;
		}
		#endregion Helper Methods
		#region CameraController
		/// <summary>
		/// The main camera; each viewport carries its own.
		/// </summary>
		public virtual Camera CameraTransform { get { return _currentCamera; } }
		/// <summary>
		/// A zero length removes the gnomon from the internal root; the first non-zero value
		/// creates it there, and later values resize it. Reads 0 while none exists.
		/// </summary>
		public double GnomonLength
		{
			get
			{
				if (null == _gnomon)
					return 0.0;
				return _gnomon.Length;
			}
			set
			{
				if (MathUtil.IsZero(value))
				{
					if (null != _gnomon)
					{
						_internalRootGraphNode.Children.Remove(_gnomon);
						_gnomon = null;
					}
					return;
				}
				if (null == _gnomon)
				{
					_gnomon = new Gnomon3d(value);
					_internalRootGraphNode.Children.Add(_gnomon);
					return;
				}
				_gnomon.Length = value;
			}
		}
		#endregion CameraController
		#region MouseWork

		/// <summary>
		/// Pick: a left click selects the item under the cursor, replacing the selection unless
		/// Ctrl is held. Rotate: records the camera and the arcball anchor. Area: starts a rubber
		/// band with both corners at the click point, so a click without movement later counts as
		/// no rectangle.
		/// </summary>
		public virtual void MouseButtonDown(MouseEventArgs e)
		{
			switch (_currentOp)
			{
				case OperationType.Pick:
					if (MouseButtons.Left == e.Button)
					{
						if (0 == (Control.ModifierKeys & Keys.Control))
							ClearSelection();
						PersistableTuple<Matrix4, IRenderBase> itemToAdd = MouseHitTest(e.Location);
						if (null != itemToAdd)
						{
							AddToSelection(itemToAdd);
						}
					}
					break;
				case OperationType.Rotate:
					_lastCamera.SetCanonical(_currentCamera);
					_arcBall.click(e.Location);
					_mouseDragStart = e.Location;
					break;
				case OperationType.Area:
					_mouseDragStart = e.Location;
					_mouseDragLast = _mouseDragStart;
					break;
			}
		}

		public virtual void MouseButtonUp(MouseEventArgs e)
		{
			// Ends an Area drag: if a rectangle was drawn it is passed to the view once more and
			// the camera zooms to it, then the mode reverts to the one active before Area. Any
			// other release just requests an immediate redraw.
			if (_currentOp == OperationType.Area && MouseButtons.None != e.Button)
			{
				// mouse has escaped screen and we may not know where the mouse button came up.
				if (_mouseDragLast != _mouseDragStart)
				{
					// Width and height come out negative when the drag went left or up.
					Rectangle r = new Rectangle(_mouseDragStart.X, _mouseDragStart.Y,
						 _mouseDragLast.X - _mouseDragStart.X, _mouseDragLast.Y - _mouseDragStart.Y);
					InternalGetView().RubberbandDraw(r);
					CameraTransform.ZoomWindow(r);
				}
				CurrentOp = _previousOp;
			}
			else
				UpdateScene(true);
		}

		/// <summary>
		/// Picks the deepest entry of the path, the item whose colour was hit; overrides can return
		/// an ancestor instead. Null or empty input gives null.
		/// </summary>
		public virtual PersistableTuple<Matrix4, IRenderBase> FilterSelection(PersistableTuple<Matrix4, IRenderBase>[] ancestors)
		{
			PersistableTuple<Matrix4, IRenderBase> itemToAdd = null;
			if (null != ancestors && 0 != ancestors.Length)
			{
				itemToAdd = ancestors[ancestors.Length-1];
			}
			return itemToAdd;
		}

		/// <summary>
		/// Highlights the item with the transformation of its parent level, as recorded by the pick
		/// walk.
		/// </summary>
		public virtual void AddToSelection(PersistableTuple<Matrix4, IRenderBase> itemToAdd)
		{
			_selectedHighlight.AddToHighlight(itemToAdd.Item1, itemToAdd.Item2);
			UpdateScene(false);
		}

		public virtual void ClearSelection()
		{
			_selectedHighlight.ClearHighlight();
			UpdateScene(false);
		}

		/// <summary>
		/// Needs _selectBuffer, which exists only after CurrentOp has been set to Pick.
		/// </summary>
		protected PersistableTuple<Matrix4, IRenderBase> MouseHitTest(Point mp)
		{
			PersistableTuple<Matrix4, IRenderBase> itemToAdd = null;
			PersistableTuple<Matrix4, IRenderBase>[] ancestors = _selectBuffer.QueryObject(mp.X, mp.Y);
			if (null != ancestors && 0 != ancestors.Length)
			{
				itemToAdd = FilterSelection(ancestors);
			}
			return itemToAdd;
		}

		/// <summary>
		/// Holds the scene lock for the whole event. Pick: rebuilds the preview highlight and
		/// redraws only if it changed. Rotate with a button held: right pans, left spins by the
		/// arcball rotation since the previous point, middle zooms. Area: handles the previous
		/// rubber band, then draws a new one fitted to the camera's aspect ratio.
		/// </summary>
		public virtual void MouseMove(MouseEventArgs e)
		{
			LockSceneGraph();
			if (OperationType.Pick == _currentOp)
			{
				bool updateImage = false;
				if (0 != _previewHighlight.ChildCount)
				{
					_previewHighlight.ClearHighlight();
					updateImage = true;
				}

				PersistableTuple<Matrix4, IRenderBase> itemToAdd = MouseHitTest(e.Location);
				if (null != itemToAdd)
				{
					_previewHighlight.AddToHighlight(itemToAdd.Item1, itemToAdd.Item2);
					updateImage = true;
				}
				if (updateImage)
				{
					UpdateScene(true);
				}
			}
			else if (OperationType.Rotate == _currentOp && MouseButtons.None != e.Button)
			{
				switch (e.Button)
				{
					case MouseButtons.Right:
						{
							_currentCamera.PanView(new Point3d(_mouseDragStart.X, _mouseDragStart.Y, 0.0),
															new Point3d(e.Location.X, e.Location.Y, 0.0));
						}
						break;
					case MouseButtons.Left:
						{
							Quat4f thisRot = new Quat4f();
							// Re-anchoring the arcball at the previous position makes each event
							// apply only the increment since then; a zero w component is treated
							// as no rotation.
							_arcBall.click(_mouseDragStart);
							_arcBall.drag(e.Location, thisRot);
							if (!MathUtil.IsZero(thisRot.w))
							{
								_currentCamera.Spin(new OpenTK.Quaterniond((double)thisRot.x, (double)thisRot.y, (double)thisRot.z, (double)thisRot.w));
							}
						}
						break;
					case MouseButtons.Middle:
						{
							// The zoom sign comes from the drag angle: between -45° and 135°, that
							// is up or right, gives one direction, anything else the other. The
							// size is 100 times drag length over window diagonal; in a 640 by 480
							// window (diagonal 800) an 80-pixel drag to the right gives Zoom(+10).
							double dragY = (_mouseDragStart.Y - e.Location.Y);
							var vertX = MathUtil.RadiansToDegrees(System.Math.Atan2(dragY, e.Location.X - _mouseDragStart.X));
							var diag = System.Math.Sqrt((_height * _height) + (_width * _width));
							_currentCamera.Zoom((float)(((vertX < 135.0) && (vertX > -45.0) ? 1.0 : -1.0) * 100.0 * System.Math.Sqrt(System.Math.Pow(_mouseDragStart.Y - e.Location.Y, 2) + System.Math.Pow(e.Location.X - _mouseDragStart.X, 2)) / diag));
						}
						break;
				}
				// Moves the anchor so the next event measures from here.
				_mouseDragStart = e.Location;
			}
			else if (OperationType.Area == _currentOp && MouseButtons.None != e.Button)
			{
				// Passes the previous rectangle to RubberbandDraw before the new one; on the first
				// move there is none, because both corners are still equal.
				if (_mouseDragLast != _mouseDragStart)
				{
					InternalGetView().RubberbandDraw(
						new Rectangle(
							_mouseDragStart.X,
							_mouseDragStart.Y,
							_mouseDragLast.X - _mouseDragStart.X,
							_mouseDragLast.Y - _mouseDragStart.Y
							)
						);
				}
				Rectangle r = CameraTransform.GetRectangleAtAspectRatio(new Rectangle(_mouseDragStart.X, _mouseDragStart.Y,
					e.Location.X - _mouseDragStart.X, e.Location.Y - _mouseDragStart.Y));
				InternalGetView().RubberbandDraw(r);
				// Stores the adjusted corner, not the mouse position, so MouseButtonUp zooms to
				// the aspect-corrected rectangle.
				_mouseDragLast = new Point(r.Right, r.Bottom);
			}
			UnlockSceneGraph();
		}

		/// <summary>
		/// Mouse wheel zooms (Zoom)
		/// CTRL key moves the target (MoveTarget)
		/// SHIFT key adjusts near clip (NearClip)
		/// ALT key adjusts FOV.
		/// </summary>
		/// <param name="e">System generated event arguments.</param>
		public void MouseWheel(MouseEventArgs e)
		{
			// One wheel notch reports 120, so clicks counts notches and is negative when the wheel
			// turns toward the user.
			float clicks = ((float)e.Delta) / 120.0F;
			if (Keys.Control == (Control.ModifierKeys & Keys.Control))
			{
				_currentCamera.MoveTarget(1.0F * clicks);
			}
			else if (Keys.Shift == (Control.ModifierKeys & Keys.Shift))
			{
				// Each event scales the near plane by 0.8 when rolling back and by 1.2 otherwise,
				// whatever the number of notches.
				_currentCamera.NearClip *= (clicks < 0.0) ? 0.8 : 1.2;
			}
			else if (Keys.Alt == (Control.ModifierKeys & Keys.Alt))
			{
				// Maps the field of view through tan around 90°, adds the notches and maps back,
				// so the result stays strictly between 0 and π. At 90° with one notch, tan(0) + 1
				// = 1 and atan(1) + π/2 gives 135°.
				_currentCamera.FieldOfView = System.Math.Atan(System.Math.Tan(_currentCamera.FieldOfView - 0.5 * System.Math.PI) + clicks) + 0.5 * System.Math.PI;
			}
			else
			{
				_currentCamera.Zoom(5.0f * clicks);
			}
		}

		/// <summary>
		/// Creates the timer on first use. System.Timers.Timer raises Elapsed on a thread-pool
		/// thread, so each tick and its UpdateScene(true) run off the UI thread.
		/// </summary>
		public void StartTimer(double intervalMS)
		{
			UpdateTimerInterval(intervalMS);
			_timer.Enabled = true;
		}

		/// <summary>
		/// Returns the previous interval, or 0 when the timer is created here. The new value is
		/// truncated to whole milliseconds, so 16.7 becomes 16.
		/// </summary>
		protected double UpdateTimerInterval(double newIntervalMS)
		{
			double old = 0.0;
			if (null == _timer)
			{
				_timer = new System.Timers.Timer();
				_timer.Elapsed += _timer_Elapsed;
			}
			else
			{
				old = _timer.Interval;
			}
			_timer.Interval = (int)newIntervalMS;
			return old;
		}

		/// <summary>
		/// Redraws only when the tick reports a change.
		/// </summary>
		private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// we need to return true if we need to render.
			if (AnimationTickUpdate())
			{
				UpdateScene(true);
			}
		}
		
		public void StopTimer()
		{
			if (null != _timer)
				_timer.Enabled = false;
		}

		/// <summary>
		/// The default asks for a redraw on every tick.
		/// </summary>
		protected virtual bool AnimationTickUpdate()
		{
			return true;
		}
		#endregion MouseWork
		#region ModelViewProjectionMatrixManagement
		/// <summary>
		/// OpenTK uses row vectors, so the product reads model, then view, then projection. The
		/// model matrix is also sent on its own because lighting and clip distances are computed in
		/// world space.
		/// </summary>
		private void SetModelViewProjectionMatrix(Matrix4 modelMatrix, Camera cam)
		{
			OpenTK.Matrix4 modelViewProjectionMatrix = modelMatrix * cam.ViewMatrix * cam.ProjectionMatrix;
			GL.UniformMatrix4(GL.GetUniformLocation(_shaderProgramHandle, _uniformModelViewProjMatrix), false, ref modelViewProjectionMatrix);
			GL.UniformMatrix4(GL.GetUniformLocation(_shaderProgramHandle, _uniformModelMatrix), false, ref modelMatrix);
		}

		/// <summary>
		/// Uploads the material's colours, then tells the shader whether a texture is present and
		/// binds it when it is.
		/// </summary>
		private void SetMaterial(IMaterial mat)
		{
			SetColor(mat.Shading, mat.Emission, mat.Ambient, mat.Diffuse, mat.Specular, mat.Shininess);
			var texLocation = GL.GetUniformLocation(_shaderProgramHandle, _uniformTextureAvail);
			if (null != mat.Texture)
			{
				GL.Uniform1(texLocation, 1);
				mat.Texture.Bind();
			}
			else
			{
				GL.Uniform1(texLocation, 0);
			}
		}

		private void SetTexCoordAvail(bool avail)
		{
			GL.Uniform1(GL.GetUniformLocation(_shaderProgramHandle, _uniformTexCoordAvail), avail ? 1 : 0);
		}
		/// <summary>
		/// Flat colour: shading off, so the shader reads only the emissive value.
		/// </summary>
		private void SetColor(Color theColor)
		{
			SetColor(false, theColor, theColor, theColor, theColor, 0.0F);
		}

		/// <summary>
		/// Colours are scaled from 0-255 to 0-1, so R = 128 becomes about 0.502. Ambient, diffuse,
		/// specular and shininess are uploaded only when shading is on, since the unlit branch
		/// never reads them.
		/// </summary>
		private void SetColor(bool shading, Color emissive, Color ambient, Color diffuse, Color specular, float shininess)
		{
			GL.Uniform1(GL.GetUniformLocation(_shaderProgramHandle, _uniformShadingEnabled), shading ? 1 : 0);
			GL.Uniform4(GL.GetUniformLocation(_shaderProgramHandle, _uniformMatEmColor), emissive.R / 255.0F, emissive.G / 255.0F, emissive.B / 255.0F, emissive.A / 255.0F);
			if (shading)
			{
				GL.Uniform4(GL.GetUniformLocation(_shaderProgramHandle, _uniformMatAmbColor), ambient.R / 255.0F, ambient.G / 255.0F, ambient.B / 255.0F, ambient.A / 255.0F);
				GL.Uniform4(GL.GetUniformLocation(_shaderProgramHandle, _uniformMatDifColor), diffuse.R / 255.0F, diffuse.G / 255.0F, diffuse.B / 255.0F, diffuse.A / 255.0F);
				GL.Uniform4(GL.GetUniformLocation(_shaderProgramHandle, _uniformMatSpecColor), specular.R / 255.0F, specular.G / 255.0F, specular.B / 255.0F, specular.A / 255.0F);
				GL.Uniform1(GL.GetUniformLocation(_shaderProgramHandle, _uniformMatShininess), shininess);
			}
		}

		/// <summary>
		/// Whether the current primitive kind should use vertex colours; the shader combines it
		/// with per_vertex_color_available set by Bind.
		/// </summary>
		private void SetPerVertexColorEnabled(bool falseColoring)
		{
			GL.Uniform1(GL.GetUniformLocation(_shaderProgramHandle, _uniformPerVertexColorEnabled), falseColoring ? 1 : 0);
		}

		private void SetPerVertexColorAvailable(bool falseColoring)
		{
			GL.Uniform1(GL.GetUniformLocation(_shaderProgramHandle, _uniformPerVertexColorAvailable), falseColoring ? 1 : 0);
		}

		/// <summary>
		/// Light and eye positions are in world space, the same space as vertex_position.
		/// </summary>
		private void SetLight(IPoint3d lightPos, IPoint3d eyePos, Color ambient, Color diffuse, Color specular)
		{
			GL.Uniform3(GL.GetUniformLocation(_shaderProgramHandle, _uniformLightPos), (float)lightPos.X, (float)lightPos.Y, (float)lightPos.Z);
			GL.Uniform3(GL.GetUniformLocation(_shaderProgramHandle, _uniformEyePos), (float)eyePos.X, (float)eyePos.Y, (float)eyePos.Z);
			GL.Uniform4(GL.GetUniformLocation(_shaderProgramHandle, _uniformLightAmbColor), ambient.R / 255.0F, ambient.G / 255.0F, ambient.B / 255.0F, ambient.A / 255.0F);
			GL.Uniform4(GL.GetUniformLocation(_shaderProgramHandle, _uniformLightDifColor), diffuse.R / 255.0F, diffuse.G / 255.0F, diffuse.B / 255.0F, diffuse.A / 255.0F);
			GL.Uniform4(GL.GetUniformLocation(_shaderProgramHandle, _uniformLightSpecColor), specular.R / 255.0F, specular.G / 255.0F, specular.B / 255.0F, specular.A / 255.0F);
		}
		#endregion ModelViewProjectionMatrixManagement
		#region RenderScene and IRenderable implementation.
		/// <summary>
		/// Draws a frame only if the scene lock is free at once; if another thread holds it the
		/// frame is skipped and 0 is returned instead of waiting. Order: clear the whole window,
		/// draw the user root and then the internal root with the main camera, then each viewport
		/// on top with only depth cleared. Returns the sum of leaf counts from the walks;
		/// exceptions are logged and the lock is still released.
		/// </summary>
		public int RenderScene()
		{
			int numLeaves = 0;
			if (LockSceneGraph(0))
			{
				try
				{
				MakeCurrent();
				GL.Viewport(0, 0, (int)_currentCamera.ViewportWidth, (int)_currentCamera.ViewportHeight);
				GL.Scissor(0, 0, (int)_currentCamera.ViewportWidth, (int)_currentCamera.ViewportHeight);
				GL.ClearColor(ClearColor);
				GL.ClearDepth(1.0);
				GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
				RenderPreDisplayList();
				// Sets the matrices for the root level before the walk starts pushing its own.
				SetModelViewProjectionMatrix(Matrix4.Identity, _currentCamera);

				// Set lighting at eye for fake headlamp in orthographic
				SetLight(_currentCamera.Position, _currentCamera.Position
					, Color.FromArgb(51, 51, 51), Color.White, Color.White);


				// The draw visitor is created once and reused for every frame and viewport.
				if (null == _rvd)
				{
					_rvd = new RenderVisitorDraw(this);
				}
				numLeaves += _rvd.ProcessRenderGraph(_rootGraphNode);
				numLeaves += _rvd.ProcessRenderGraph(_internalRootGraphNode);

				foreach (var vp in _viewPorts)
				{
					// GL.Viewport counts from the window's lower-left corner, so Position.Y is
					// measured from the bottom. Clearing only depth lets the viewport draw over
					// the main scene without being hidden behind it.
					GL.Viewport(vp.Position.X, vp.Position.Y, (int)vp.CameraTransform.ViewportWidth, (int)vp.CameraTransform.ViewportHeight);
					GL.Scissor(vp.Position.X, vp.Position.Y, (int)vp.CameraTransform.ViewportWidth, (int)vp.CameraTransform.ViewportHeight);
					GL.Clear(ClearBufferMask.DepthBufferBit);

					SetModelViewProjectionMatrix(Matrix4.Identity, vp.CameraTransform);
					// Makes the visitor's matrix pushes use this viewport's camera until it is
					// reset to null below.
					_rvd.CurrentCamera = vp.CameraTransform;
					numLeaves += _rvd.ProcessRenderGraph(vp.RootNode);
					_rvd.CurrentCamera = null;
				}

				RenderPostDisplayList();
				GL.Flush();
				}
				catch (Exception ex)
				{
					FenleLio.Framework.Utilities.Debug.WriteLine(ex.ToString());
				}

				UnlockSceneGraph();
			}
			return numLeaves;
		}

		protected virtual void RenderPreCameraTransformation()
		{
		}
		protected virtual void RenderPostCameraTransformation()
		{
		}
		protected virtual void RenderPreDisplayList()
		{
		}
		protected virtual void RenderPostDisplayList()
		{
		}
		#endregion RenderScene and IRenderable implementation.
		#region display stuff
		/// <summary>
		/// Stores the pixel size used by off-screen buffers, pick-row flipping and zoom scaling,
		/// then updates the arcball bounds and the main camera's viewport.
		/// </summary>
		public void OnClientResized(float width, float height)
		{
			_width =  width;
			_height = height;
			_arcBall.setBounds(_width, _height);
			_currentCamera.SetViewPort(width, height);
			UpdateScene(true);
		}
		#endregion display stuff
		#region IDisposable implementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Frees resources only on explicit disposal with a current context: every node under both
		/// roots is disposed depth-first, then the program and shaders are deleted and their
		/// handles zeroed. Both roots are set to null along the way.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// free managed resources
				if (MakeCurrent())
				{
					RecursiveDisposeSceneGraphBranch(_rootGraphNode);
					_rootGraphNode = null;
					RecursiveDisposeSceneGraphBranch(_internalRootGraphNode);
					_internalRootGraphNode = null;
					GL.UseProgram(0);
					GL.DeleteShader(_vertexShaderHandle);
					_vertexShaderHandle = 0;
					GL.DeleteShader(_fragmentShaderHandle);
					_fragmentShaderHandle = 0;
					GL.DeleteProgram(_shaderProgramHandle);
					_shaderProgramHandle = 0;
				}
			}
		}

		/// <summary>
		/// Queues the recursive disposal through SafeInvokeAsync, so a caller on any thread can
		/// request it.
		/// </summary>
		protected void SafeRecursiveDisposeSceneGraphBranch(IRenderBase rb)
		{
			SafeInvokeAsync(new RecursiveDisposeSceneGraphDelegate(RecursiveDisposeSceneGraphBranch), new object[] { rb });
		}
		private delegate void RecursiveDisposeSceneGraphDelegate(IRenderBase rb);
		/// <summary>
		/// Post-order: a node's children first, then a composite's parts (the third tuple item),
		/// then the item itself if it is IDisposable.
		/// </summary>
		private static void RecursiveDisposeSceneGraphBranch(IRenderBase rb)
		{
			var rn = rb as IRenderNode;
			var cmp = rb as IRenderComposite;
			IDisposable dsp = rb as IDisposable;
			if (null != rn && null != rn.Children)
			{
				foreach (var rbb in rn.Children)
				{
					RecursiveDisposeSceneGraphBranch(rbb);
				}
			}
			if (null != cmp)
			{
				foreach (var rbb in cmp.Children)
				{
					RecursiveDisposeSceneGraphBranch(rbb.Item3);
				}
			}
			if (null != dsp)
				dsp.Dispose();
		}

		#endregion IDisposable implementation
		#region IRenderableContainer implementation

		/// <summary>
		/// Blocks until the mutex is owned; each call must be paired with UnlockSceneGraph on the
		/// same thread.
		/// </summary>
		public bool LockSceneGraph()
		{
			return _rootGraphNodeMutex.WaitOne();
		}
		/// <summary>
		/// Returns false if the mutex was not obtained within the timeout, in which case the caller
		/// must not unlock.
		/// </summary>
		public bool LockSceneGraph(int millisecondsTimeout)
		{
			return _rootGraphNodeMutex.WaitOne(millisecondsTimeout);
		}

		public void UnlockSceneGraph()
		{
			_rootGraphNodeMutex.ReleaseMutex();
		}
		public IRenderNode RootNode
		{
			get
			{
				return _rootGraphNode; ;
			}
		}
		/// <summary>
		/// The walk runs under the lock; the text is built from the visitor after the lock is
		/// released.
		/// </summary>
		public string ShowRenderGraph()
		{
			LockSceneGraph();
			var renderGraph = new RenderVisitorShowGraph();
			renderGraph.ProcessRenderGraph(RootNode);
			UnlockSceneGraph();

			return renderGraph.Graph.ToString();
		}

		#endregion IRenderableContainer implementation
		#region BoundingBox

		/// <summary>
		/// Returns the bounds cached in the camera, refreshed whenever either root reports a scene
		/// update; it does not walk the graph.
		/// </summary>
		public Extent3d BoundingBox()
		{
			return _currentCamera.ViewGeometryBounds;
		}

		private Extent3d ComputeBoundingBox()
		{
			LockSceneGraph();
			RenderVisitorBoundingBox renderGraph = new RenderVisitorBoundingBox();
			renderGraph.ProcessRenderGraph(RootNode);
			UnlockSceneGraph();
			return new Extent3d(renderGraph.Min, renderGraph.Max);
		}
		#endregion BoundingBox
		#region Standard GL Controls

		#region FitScene
		/// <summary>
		/// Fits the camera to the cached bounds or, when clipping planes exist, to the part of that
		/// box the planes leave.
		/// </summary>
		public void FitScene()
		{
			LockSceneGraph();
			Extent3d b = BoundingBox();

			if (0 != _clippingPlanes.Count)
			{
				// Check bounding sphere against each clipping planes.
				// Intersect all planes, plus the viewing volume bounds and throw out verimces that are no on the bounds
				// form a volume based on combining clipping planes with viewing box
				// Pick max bounds based on that.
				var planes = new List<Geometry.Plane>(_clippingPlanes);
				// Adds the six box faces. Every trio of planes is then intersected, a pair giving
				// a line and the line meeting the third plane, and points inside the box are kept
				// as corner candidates. With 2 clipping planes that is 8 planes and 56 trios.
				planes.Add(new Geometry.Plane(new Point3DVal(b.Min.X, 0.0, 0.0), Vector3DVal.UnitX));
				planes.Add(new Geometry.Plane(new Point3DVal(0.0, b.Min.Y, 0.0), Vector3DVal.UnitY));
				planes.Add(new Geometry.Plane(new Point3DVal(0.0, 0.0, b.Min.Z), Vector3DVal.UnitZ));
				planes.Add(new Geometry.Plane(new Point3DVal(b.Max.X, 0.0, 0.0), -Vector3DVal.UnitX));
				planes.Add(new Geometry.Plane(new Point3DVal(0.0, b.Max.Y, 0.0), -Vector3DVal.UnitY));
				planes.Add(new Geometry.Plane(new Point3DVal(0.0, 0.0, b.Max.Z), -Vector3DVal.UnitZ));
				var pointsOnBox = new List<Point3DVal>();
				for (int i = 0; planes.Count != i; i++)
				{
					for (int j = i + 1; planes.Count != j; j++)
					{
						Geometry.ILine line = planes[i].FindIntersection(planes[j]);
						if (null != line)
						{
							for (int k = j + 1; planes.Count != k; k++)
							{
								Point3DVal pt = new Point3DVal();
								if (line.FindIntersection(planes[k], out pt) && b.ContainsPoint(pt, MathUtil.EffZero))
								{
									pointsOnBox.Add(pt);
								}
							}
						}
					}
				}
				// Go through all points, find only points that pass through all the user clipping planes and build a new Extent with those points.
				b = new Extent3d();
				// Keeps candidates whose DistanceTo is at most EffZero for every clipping plane
				// and builds the new box from them. If none survive the box stays invalid and the
				// camera is left as it was.
				foreach (var pt in pointsOnBox)
				{
					bool pass = true;
					foreach (var cp in _clippingPlanes)
					{
						if (cp.DistanceTo(pt) > MathUtil.EffZero)
						{
							pass = false;
							break;
						}
					}
					if (pass)
						b.IncludePoint(pt);
				}
			}
			if (b.IsValid)
			{
				_currentCamera.FitToBox(b.Min, b.Max);
			}
			UnlockSceneGraph();
		}
		#endregion FitScene

		public Color ClearColor
		{
			get
			{
				return _clearColor;
			}
			set
			{
				if (value != _clearColor)
				{
					_clearColor = value;
					UpdateScene(true);
				}
			}
		}


		/// <summary>
		/// Created the first time Pick mode is entered and kept afterwards.
		/// </summary>
		FrameBufferSelect _selectBuffer;
		/// <summary>
		/// Records the old mode first so MouseButtonUp can return from Area mode. Entering Pick
		/// creates the pick buffer if needed; the preview highlight is cleared and a redraw
		/// requested before the new mode is stored.
		/// </summary>
		public OperationType CurrentOp
		{
			get
			{
				return _currentOp;
			}
			set
			{
				_previousOp = _currentOp;
				if (OperationType.Pick == value && null == _selectBuffer)
				{
					_selectBuffer = new FrameBufferSelect(this);
				}
				_previewHighlight.ClearHighlight();
				UpdateScene(true);
				_currentOp = value;
			}
		}

		private void ClippingPlane()
		{
		}

		/// <summary>
		/// Rejects a seventh plane before taking the lock. The plane is copied into the list and
		/// every plane is uploaded again. Returns true whenever it does not throw.
		/// </summary>
		public bool AddClippingPlane(Geometry.IPlane plane)
		{
			if (_clippingPlanes.Count >= _clipPlaneCaps.Length)
			{
				throw new InvalidOperationException("Maximum number of clipping planes has been exceeded.");
			}
			LockSceneGraph();
			bool ok = true;
			{
				_clippingPlanes.Add(new Geometry.Plane(plane));
				UploadClippingPlaneData(new Matrix4());
			}
			UnlockSceneGraph();
			UpdateScene(true);
			return ok;
		}

		/// <summary>
		/// Writes num_clips and, for each plane, a point on it and its unit normal. The shader's
		/// dot(point - position, normal) is non-negative, and so kept by GL, on the side opposite
		/// the normal. Normal (0, 0, 1) with PlaneConstant 2 gives point (0, 0, 2), and vertices
		/// with z up to 2 are kept.
		/// </summary>
		private void UploadClippingPlaneData(Matrix4 viewCameraMatrix)
		{
			// Without a GL context (no view yet) the planes are only kept for FitScene.
			if (!MakeCurrent())
				return;
			GL.Uniform1(GL.GetUniformLocation(_shaderProgramHandle, _uniformClipPlaneCount), _clippingPlanes.Count);
			for (int i = 0; i != _clippingPlanes.Count; i++)
			{
				GL.Enable(_clipPlaneCaps[i]);
				// Clipping points and normals are in world coordinates, so we don't need to multiply by the viewCameraMatrix
				// We DO need to use pure row vectors (1x4) on the left modelViewProjectionMatrix to make the transform
				// And don't put a scale on the point or it won't come out right.
				float openGLCoeff = (float)_clippingPlanes[i].PlaneConstant;
				OpenTK.Vector4 glPt = new OpenTK.Vector4((float)_clippingPlanes[i].Normal.X * openGLCoeff, (float)_clippingPlanes[i].Normal.Y * openGLCoeff, (float)_clippingPlanes[i].Normal.Z * openGLCoeff, 1.0f);
				
				// The point is uploaded with w = 0 and the normal also has w = 0, so the w term of
				// the shader's subtraction drops out of the dot product.
				GL.Uniform4(
					GL.GetUniformLocation(_shaderProgramHandle, string.Format("{0}[{1}]", _uniformClipPlanePt, i)),
					new OpenTK.Vector4(glPt.Xyz, 0.0f)
						);
				// Normal should be normalized, independent of the PlaneConstant.
				OpenTK.Vector3 glNorm = new OpenTK.Vector3((float)_clippingPlanes[i].Normal.X, (float)_clippingPlanes[i].Normal.Y, (float)_clippingPlanes[i].Normal.Z);
				glNorm.Normalize();

				GL.Uniform4(
					GL.GetUniformLocation(_shaderProgramHandle, string.Format("{0}[{1}]", _uniformClipPlaneNorm, i)),
					new OpenTK.Vector4(glNorm, 0.0f));
			}
		}

		/// <summary>
		/// Disables each enabled clip distance when a context is current, empties the list, and
		/// uploads a count of 0 so the shader's loop writes no distances.
		/// </summary>
		public bool RemoveAllClippingPlanes()
		{
			LockSceneGraph();
			bool ok = true;
			{
				if (MakeCurrent())
				for (int i = 0; i != _clippingPlanes.Count; i++)
				{
					GL.Disable(_clipPlaneCaps[i]);
				}
				_clippingPlanes.Clear();
				UploadClippingPlaneData(new Matrix4());
			}
			UnlockSceneGraph();
			UpdateScene(true);
			return ok;
		}
		#endregion Standard GL Controls
		/// <summary>
		/// Draws one frame off-screen at the current window size and returns it flipped upright.
		/// The FBO created here is deleted once the frame is read.
		/// </summary>
		public Bitmap CaptureCurrent()
		{
			// Create the image that we will write to.
			var bmp = new Bitmap((int)_width, (int)_height);
			// RenderScene draws into whatever framebuffer is bound, so binding this FBO first
			// sends the frame off-screen; Unbind then restores the window before the buffers are
			// deleted.
			FrameBufferObject frameBuffer = new FrameBufferObject(this);

			frameBuffer.BindWrite();
			RenderScene();
			frameBuffer.CopyBuffer(bmp);
			// OpenGL returns images upside-down relative to GDI+
			bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
			FrameBufferObject.Unbind();
			frameBuffer.DeleteBuffers(true);

			return bmp;
		}

		/// <summary>
		/// Renders framecount frames off-screen and saves each under fileNameFormat formatted with
		/// the frame index. The base hooks report no frames, so nothing is written unless a
		/// subclass overrides them. Stops with false when AdvanceFrame fails or progress returns
		/// true; PostCaptureFrames then runs with the token from PreCaptureFrames whether or not
		/// anything was captured.
		/// </summary>
		public bool CaptureFramesToDisk(string directoryName, string fileNameFormat, ImageFormat format, CaptureFramesProgressDelegate progress, out double frameRate)
		{
			bool ret = false;
			var o = PreCaptureFrames();
			int framecount = TotalFrameCount(o);
			frameRate = FrameRate(o);
			// Needs at least one frame and a frame rate above 1e-6.
			if (0 != framecount && 0.000001 < frameRate)
			{
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				// Width and height are rounded down to even values, so a 641 by 481 window gives
				// 640 by 480 frames.
				var bmp = new Bitmap(2 * ((int)_width / 2), 2 * ((int)_height / 2));
				FrameBufferObject frameBuffer = new FrameBufferObject(this);

				frameBuffer.BindWrite();

				ret = true;
				for (var I = 0; framecount != I; I++)
				{
					if (!AdvanceFrame(o, I))
					{
						ret = false;
				break;
					}
					RenderScene();
					frameBuffer.CopyBuffer(bmp);
					// OpenGL returns images upside-down relative to GDI+
					bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
					// A format of "frame{0:D4}.png" names the third frame frame0002.png.
					bmp.Save(Path.Combine(directoryName, String.Format(fileNameFormat, I)), format);
					if (null != progress)
					{
						if (progress(framecount, I))
						{
					ret = false;
					break;
				}
					}
					// Lets the message loop run between frames so the window and any progress
					// display keep responding.
					Application.DoEvents();
				}
				FrameBufferObject.Unbind();
				frameBuffer.DeleteBuffers(true);
			}

			PostCaptureFrames(o);
			return ret;
		}

		/// <summary>
		/// Subclass hooks for frame capture; the defaults report zero frames and no rate.
		/// </summary>
		protected virtual int TotalFrameCount(object token)
		{
			return 0;
		}
		protected virtual double FrameRate(object token)
		{
			return 0.0;
		}
		protected virtual object PreCaptureFrames()
		{
			return null;
		}

		protected virtual void PostCaptureFrames(object token)
		{
		}

		protected virtual bool AdvanceFrame(object token, int frameNumber)
		{
			return false;
		}
		/// <summary>
		/// Viewports are drawn in the order added, each over the previous, and a change in any of
		/// them requests a deferred redraw.
		/// </summary>
		public void AddViewport(IViewport vp)
		{
			vp.UpdateScene += vp_UpdateScene;
			_viewPorts.Add(vp);
		}

		/// <summary>
		/// Unhooks the event only if the viewport was actually in the list.
		/// </summary>
		public void RemoveViewport(IViewport vp)
		{
			if (_viewPorts.Remove(vp))
			{
				vp.UpdateScene -= vp_UpdateScene;
			}
		}

		private void vp_UpdateScene(object sender)
		{
			UpdateScene(false);
		}
	}
}
