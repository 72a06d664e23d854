using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Hydrodynamic kernel data set based on MAESTRO format. The mesh is composed of panels that represent the wetted surface of the ship.
	/// </summary>
	/// <remarks>
	/// Minimal set of data to be associated to each kernel flow state (per panel flow) is:
	/// • Velocity Potential (velocity = gradient of velocity potential)
	/// • Free Surface Elevation
	/// • Pressure (pressure = Bernoulli velocity potential– • free-surface elevation - world coordinate tipping moments&heights )
	/// • Panel Height (laterally averaged distance below wave contour to panel — used for partial wetting)
	/// Maestro software applies the above mentioned flow state to the mesh to obtain several forces/moments.
	/// Primarily used data is pressure.
	/// </remarks>
	[NoAutoRoundTripTest]
	public class MaestroWettedPanels<TRecord> : CellCenteredDataMesh<TRecord> where TRecord : class, IPersistable
	{
		private string _fileName;
		private List<MaestroEntityInfo> _nodes;
		private List<MaestroEntityInfo> _elements;
		private Point3DVal _cg;
		private double _speed;
		private double _heading;
		private double _frequency;
		private IDictionary<MotionType, Complex> _displacements;
		private IDictionary<MotionType, Complex> _accelerations;

		/// <summary>
		/// Construct an empty mesh.
		/// </summary>
		public MaestroWettedPanels()
		{
			_fileName = string.Empty;
			_nodes = new List<MaestroEntityInfo>();
			_elements = new List<MaestroEntityInfo>();
			_recordDescriptors = new List<StateVariableDescriptor>();
			_speed = Double.NaN;
			_heading = Double.NaN;
			_frequency = Double.NaN;
			_displacements = new Dictionary<MotionType, Complex>();
			_accelerations = new Dictionary<MotionType, Complex>();
			foreach (MotionType motion in
				new[] {MotionType.Heave, MotionType.Pitch, MotionType.Roll, MotionType.Surge, MotionType.Sway, MotionType.Yaw}
				)
			{
				// All six motions are seeded with zero, so the writers can index any MotionType
				// without a missing-key error.
				_displacements.Add(new KeyValuePair<MotionType,Complex>(motion, Complex.Zero));
				_accelerations.Add(new KeyValuePair<MotionType, Complex>(motion, Complex.Zero));
			}
			// LoadDistributions is set by this constructor and taken over by the copy constructor.
			// The data constructor leaves it null unless it is assigned later, and the writer
			// checks for null.
			LoadDistributions = new Dictionary<string, IDictionary<double, Complex>>();
		}

		/// <summary>
		/// Construct a mesh from VTK composing data
		/// </summary>
		/// <param name="descriptors">state variable descriptors of its channels</param>
		/// <param name="vertices">collection of points belonging to the mesh</param>
		/// <param name="faceLists">collection of faces of the mesh, each face specifies a list of indices to its consituting vertices</param>
		public MaestroWettedPanels(IEnumerable<StateVariableDescriptor> descriptors, IList<Point3DVal> vertices,
			IList<IList<int>> faceLists, IList<Record<TRecord>> data, IList<MaestroEntityInfo> nodes, IList<MaestroEntityInfo> elements,
			double speed = Double.NaN, double heading = Double.NaN, double frequency = Double.NaN)
			: base(descriptors, vertices, faceLists, data)
		{
			// Nodes and elements must pair with vertices and faces one for one, because
			// FindVertexSlot and the element index both rely on this.
			if (nodes.Count != vertices.Count)
			{
				throw new ArgumentException("Number of nodes must match the number of vertices.");
			}
			if (elements.Count != faceLists.Count)
			{
				throw new ArgumentException("Number of elements must match the number of faceLists.");
			}
			_fileName = string.Empty;
			_nodes = new List<MaestroEntityInfo>(nodes);
			_elements = new List<MaestroEntityInfo>(elements);
			_speed = speed;
			_heading = heading;
			_frequency = frequency;
			_displacements = new Dictionary<MotionType, Complex>();
			_accelerations = new Dictionary<MotionType, Complex>();
			foreach (MotionType motion in
				new[] { MotionType.Heave, MotionType.Pitch, MotionType.Roll, MotionType.Surge, MotionType.Sway, MotionType.Yaw }
				)
			{
				_displacements.Add(new KeyValuePair<MotionType, Complex>(motion, Complex.Zero));
				_accelerations.Add(new KeyValuePair<MotionType, Complex>(motion, Complex.Zero));
			}
		}

		/// <summary>
		/// Construct a copy of the maestro mesh.  This is used internally to prevent side-effects of applying transformations or other state-producing operators
		/// to the source.
		/// </summary>
		public MaestroWettedPanels(MaestroWettedPanels<TRecord> other)
			: base(other)
		{
			_fileName = other._fileName;
			_nodes = new List<MaestroEntityInfo>(other._nodes);
			_elements = new List<MaestroEntityInfo>(other._elements);
			_speed = other._speed;
			_heading = other._heading;
			_frequency = other._frequency;
			// The motion dictionaries are copied so that design-wave and phase operations on the
			// copy leave the source's motions unchanged. LoadDistributions is taken over as it is.
			_displacements = new Dictionary<MotionType, Complex>(other._displacements);
			_accelerations = new Dictionary<MotionType, Complex>(other._accelerations);
			LoadDistributions = other.LoadDistributions;
		}

		public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
		{
			// The geometry is placed on a copy, so this mesh is left unchanged.
			MaestroWettedPanels<TRecord> res = new MaestroWettedPanels<TRecord>(this);
			res.Place(axis2Placement);
			return res;
		}

		public override IGeometry GetTransformedGeometry(ITransformation transformation)
		{
			MaestroWettedPanels<TRecord> res = new MaestroWettedPanels<TRecord>(this);
			res.Transform(transformation);
			return res;
		}

		// Getters and setters

		public List<MaestroEntityInfo> Nodes
		{
			get { return _nodes; }
		}

		public Point3DVal CG
		{
			get { return _cg; }
		}

		public List<MaestroEntityInfo> Elements
		{
			get { return _elements; }
		}

		public double Speed
		{
			get { return _speed; }
			set { _speed = value; }
		}

		public double Heading
		{
			get { return _heading; }
			set { _heading = value; }
		}

		public double Frequency
		{
			get { return _frequency; }
			set { _frequency = value; }
		}

		public IDictionary<MotionType, Complex> Displacements
		{
			get { return _displacements; }
		}

		public IDictionary<MotionType, Complex> Accelerations
		{
			get { return _accelerations; }
		}

		public IDictionary<string, IDictionary<double, Complex>> LoadDistributions { get; set; }

		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		// Public methods

		public bool Read(string fileName)
		{
			_fileName = fileName;
			string[] items;
			int numNodes;
			int numElements;

			// Read wetted panel data (from *.mwet file) for all loadcases
			if (File.Exists(fileName))
			{
				using (StreamReader file = File.OpenText(fileName))
				{
					// The first two lines are a header and are not checked.
					file.ReadLine();
					file.ReadLine();

					items = file.ReadLine().Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
					numNodes = 0;
					// A count line without exactly two tokens fails the read. A line with two
					// tokens but a label other than NumNodes leaves the count at 0.
					if (items.Length == 2)
					{
						if (items[0] == "NumNodes")
						{
							numNodes = Int32.Parse(items[1]);
						}
					}
					else
					{
						return false;
					}

					// blank line
					file.ReadLine();
					for (int i = 0; i < numNodes; i++)
					{
						// Each node line must have five tab-separated fields: the entity label
						// with its FE ID, x, y, z, and a name.
						items = file.ReadLine().Split(new[] {'\t'}, StringSplitOptions.RemoveEmptyEntries);
						if (items.Length == 5)
						{
							string[] entityInfo = items[0].Split(new [] {' '}, StringSplitOptions.RemoveEmptyEntries);
							// Any label other than "node" is treated as a wet node.
							MaestroEntityType entityType = MaestroEntityType.WetNode;
							if (entityInfo[0] == "node")
							{
								entityType = MaestroEntityType.Node;
							}
							int feId = int.Parse(entityInfo[1]);
							double x = Double.Parse(items[1], CultureInfo.InvariantCulture);
							double y = Double.Parse(items[2], CultureInfo.InvariantCulture);
							double z = Double.Parse(items[3], CultureInfo.InvariantCulture);
							_nodes.Add(new MaestroEntityInfo(feId, items[4], entityType));
							_mesh.AddVertex(new Point3DVal(x, y, z));
						}
						else
						{
							return false;
						}
					}

					// After the nodes, the next line must be exactly "$Elements", otherwise the
					// read fails.
					if (file.ReadLine() == "$Elements")
					{
						file.ReadLine();
						string line = file.ReadLine();
						numElements = 0;
						items = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						if (items.Length == 2)
						{
							if (items[0] == "NumElements")
							{
								numElements = Int32.Parse(items[1]);
							}
						}
						else
						{
							return false;
						}
						for (int j = 0; j < numElements; j++)
						{
							items = file.ReadLine().Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

							bool isRemCenter = false;

							// Each element line must have 12 tab-separated fields: the ID, four
							// node FE IDs, three CG coordinates, and a name in field 11.
							if (items.Length == 12)
							{
								// ELEMENT line format (2016) parameters include:
								// ElementID e.g., Element 11001
								var eType = items[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1];
								int eId = Int32.Parse(eType);

								if (eId < 0)
								{
									isRemCenter = true;
								}

								int node1Id = Int32.Parse(items[1]);
								int node2Id = Int32.Parse(items[2]);
								int node3Id = Int32.Parse(items[3]);
								int node4Id = Int32.Parse(items[4]);

								node1Id = FindVertexSlot(node1Id);
								node2Id = FindVertexSlot(node2Id);
								node3Id = FindVertexSlot(node3Id);
								node4Id = FindVertexSlot(node4Id);

								// Every element line carries the same CG columns, so _cg keeps
								// only the values from the last element read.
								_cg = new Point3DVal(Double.Parse(items[5], CultureInfo.InvariantCulture), Double.Parse(items[6], CultureInfo.InvariantCulture), Double.Parse(items[7], CultureInfo.InvariantCulture));

								// Remove degenerate vertices (node 0) and duplicates
								List<int> vertexSlots = new List<int>() {node1Id, node2Id, node3Id, node4Id};
								for (int i = 0; i < vertexSlots.Count; i++)
								{
									for (int k = 0; k < vertexSlots.Count; k++)
									{
										// Drops a later duplicate of an earlier slot, or a node ID
										// that matched no vertex (FindVertexSlot gives
										// int.MinValue). Only one entry is removed per pass of i,
										// and the list shrinks while i runs. So a quad with nodes
										// 5,5,7,9 becomes the triangle 5,7,9, while a list that is
										// left with fewer than 3 slots throws below.
										if ((i != k && vertexSlots[i] == vertexSlots[k]) || vertexSlots[k] == Int32.MinValue)
										{
											vertexSlots.RemoveAt(k);
											break;
										}
									}
								}

								//Flip the order if the element ID is negative
								if (isRemCenter)
								{
									// A negative element ID makes the remaining vertices be stored
									// in reverse order. This happens after degenerate corners are
									// removed, so a reversed triangle keeps its three distinct
									// slots.
									vertexSlots.Reverse();
								}

								// Only triangles and quads are accepted, because GetPanel reads
								// exactly three corners unless a face has four.
								if (vertexSlots.Count != 3 && vertexSlots.Count != 4)
									throw new ArgumentException("Degenerate element found at FEID " + eId.ToString(CultureInfo.InvariantCulture));
								_elements.Add(new MaestroEntityInfo(eId, items[11], MaestroEntityType.WetElement));
								_mesh.AddFaceList(vertexSlots);
							}
							else
							{
								return false;
							}
						}
					}
					else
					{
						return false;
					}
				}
			}
			else
			{
				// A missing file throws, while a malformed file returns false. Nodes and faces
				// added before the failure stay in the mesh.
				throw new FileNotFoundException("MaestroWetted Panel file not found.");
			}

			return true;
		}

		public bool WritePressureFile(String fileName, int channelIndex)
		{
			// The writer is created here, and it is closed because closeWhenFinished is true.
			StreamWriter file = File.CreateText(fileName);
			return WritePressureFile(file, channelIndex, 1, true);
		}

		public bool WriteMAESTROv9PressureFile(String filename, int channelindex)
		{
			StreamWriter file = File.CreateText(filename);
			return WriteMAESTROv9PressureFile(file, channelindex, 1, true);
		}

		public bool WriteMAESTROv9PressureFile(StreamWriter output, int channelIndex, int loadCaseNumber, bool closeWhenFinished)
		{
			// Maestro version 9.2 input file format
			output.WriteLine("% units: ips/fps/nmm/in lb/ft lb, if none unts=n-m");
			output.WriteLine("units n-m");
			output.WriteLine("loadcase " + loadCaseNumber.ToString(CultureInfo.InvariantCulture));
			output.WriteLine("%             dx(surge)     dy(heave)   dz   rx(roll,degree)  ry(yaw, degree)    rz (pitch, degree)   ");
			string outLine = string.Format(CultureInfo.InvariantCulture, "displacement  {0}     {1}     {2}     {3}     {4}     {5}",
				_displacements[MotionType.Surge].Real, _displacements[MotionType.Heave].Real,
				_displacements[MotionType.Sway].Real, _displacements[MotionType.Roll].Real,
				_displacements[MotionType.Yaw].Real, _displacements[MotionType.Pitch].Real);
			output.WriteLine(outLine);

			output.WriteLine("%                ax         ay           az         arx(rad/s^2)     ary(rad/s^2)      arz(rad/s^2)  coordinate-system(W==>world, S or none ==>Ship)");
			string outLine1 = string.Format(CultureInfo.InvariantCulture, "acceleration  {0}     {1}     {2}     {3}     {4}     {5} {6}",
				_accelerations[MotionType.Surge].Real, _accelerations[MotionType.Heave].Real,
				_accelerations[MotionType.Sway].Real, _accelerations[MotionType.Roll].Real,
				_accelerations[MotionType.Yaw].Real, _accelerations[MotionType.Pitch].Real, "W");
			output.WriteLine(outLine1);
			output.WriteLine("%\t\t  elm_ID\t real_pressure");

			for (int i = 0; i < _data.Count; i++)
			{
				// This cast through object gives null unless TRecord is Complex. With any other
				// record type the indexer throws.
				Complex comp = ((object)_data[i] as Record<Complex>)[channelIndex];
                // The v9 format has no imaginary column, so only the real part is tested and
                // written. Panels with NaN or zero real pressure are left out.
                if (!Double.IsNaN(comp.Real) && !MathUtil.IsZero(comp.Real))
				{
					output.WriteLine(string.Format(CultureInfo.InvariantCulture, "elmpressure    {0}      {1}", i, comp.Real));
				}
			}
			output.Flush();
			if (closeWhenFinished)
			{
				output.Close();
			}
			// Header lines and elmpressure lines carry only the real parts of the motions and
			// pressures.
			return true; // it will always return true
		}


		public bool WritePressureFile(StreamWriter output, int channelIndex, int loadCaseNumber, bool closeWhenFinished)
		{

			// Maestro version 2012A input file format (same with 2016)

			if (loadCaseNumber == 1)
			{
				output.WriteLine("% units: ips/fps/nmm/in lb/ft lb, if none unts=n-m");
				output.WriteLine("units n-m");
				int dynamicBaseLoadNumber = 1;
				output.WriteLine("dynamicbaseload {0}", dynamicBaseLoadNumber);
			}
			output.WriteLine("loadcase " + loadCaseNumber.ToString(CultureInfo.InvariantCulture));

			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "speed {0}", _speed));
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "heading {0}", _heading));
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "frequency {0}", _frequency));
			// The column order written here is surge, heave, sway, roll, yaw, pitch. That differs
			// from the order of the dictionary keys, so keep the argument order in step with this
			// header line.
			output.WriteLine("%             dx(surge)     dy(heave)   dz   rx(roll,degree)  ry(yaw, degree)    rz (pitch, degree)   ");
			string outLine = string.Format(CultureInfo.InvariantCulture, "displacement  {0}     {1}     {2}     {3}     {4}     {5}",
				_displacements[MotionType.Surge].Real, _displacements[MotionType.Heave].Real,
				_displacements[MotionType.Sway].Real, _displacements[MotionType.Roll].Real,
				_displacements[MotionType.Yaw].Real, _displacements[MotionType.Pitch].Real);
			output.WriteLine(outLine);
			outLine = string.Format(CultureInfo.InvariantCulture, "displacementimag  {0}     {1}     {2}     {3}     {4}     {5}",
				_displacements[MotionType.Surge].Imaginary, _displacements[MotionType.Heave].Imaginary,
				_displacements[MotionType.Sway].Imaginary, _displacements[MotionType.Roll].Imaginary,
				_displacements[MotionType.Yaw].Imaginary, _displacements[MotionType.Pitch].Imaginary);
			output.WriteLine(outLine);

			output.WriteLine("%                ax         ay           az         arx(rad/s^2)     ary(rad/s^2)      arz(rad/s^2)  coordinate-system(W==>world, S or none ==>Ship)");
			string outLine1 = string.Format(CultureInfo.InvariantCulture, "acceleration  {0}     {1}     {2}     {3}     {4}     {5} {6}",
				_accelerations[MotionType.Surge].Real, _accelerations[MotionType.Heave].Real,
				_accelerations[MotionType.Sway].Real, _accelerations[MotionType.Roll].Real,
				_accelerations[MotionType.Yaw].Real, _accelerations[MotionType.Pitch].Real, "W");
			output.WriteLine(outLine1);
			outLine1 = string.Format(CultureInfo.InvariantCulture, "accelerationimag  {0}     {1}     {2}     {3}     {4}     {5} {6}",
				_accelerations[MotionType.Surge].Imaginary, _accelerations[MotionType.Heave].Imaginary,
				_accelerations[MotionType.Sway].Imaginary, _accelerations[MotionType.Roll].Imaginary,
				_accelerations[MotionType.Yaw].Imaginary, _accelerations[MotionType.Pitch].Imaginary, "W");
			output.WriteLine(outLine1);

			// Output distributed Loads
			if (LoadDistributions != null && LoadDistributions.Count > 0)
			{
				output.WriteLine("% load_type      station_location      real_part      imag_part");
				foreach (var distroName in LoadDistributions.Keys)
				{
					if (LoadDistributions[distroName] != null)
					{
						foreach (var statLoc in LoadDistributions[distroName].Keys)
						{
							// Each distribution is written as one line per station, in the
							// enumeration order of its dictionary. Null distributions are skipped.
							var distroValue = LoadDistributions[distroName][statLoc];
							output.WriteLine(
								distroName + "     " + statLoc.ToString(CultureInfo.InvariantCulture) + "     " + distroValue.Real.ToString(CultureInfo.InvariantCulture) + "      " + distroValue.Imaginary.ToString(CultureInfo.InvariantCulture));
						}
					}
				}
			}

			output.WriteLine("%\t\t  elm_ID\t real_pressure   imag_pressure");

			for (int i = 0; i < _mesh.FaceListCount; i++)
			{
				Complex comp = _data[i][channelIndex] as Complex;
				// A panel is written when both its real and imaginary parts are non-NaN and at least
				// one is non-zero, so a purely real pressure such as (3, 0) is kept.
				if (!Double.IsNaN(comp.Real) && !Double.IsNaN(comp.Imaginary) && !(MathUtil.IsZero(comp.Real) && MathUtil.IsZero(comp.Imaginary)))
				{
					output.WriteLine(string.Format(CultureInfo.InvariantCulture, "elmpressure    {0}      {1}     {2}", i, comp.Real, comp.Imaginary));
				}
			}
			output.Flush();
			if (closeWhenFinished)
			{
				output.Close();
			}
			return true; // it will always return true
		}

		// Private methods

		private int FindVertexSlot(int feId)
		{
			// This is a linear search over every vertex for each corner, so reading the elements
			// costs about elements × nodes comparisons. It relies on _nodes and the mesh vertices
			// being appended together, index for index.
			for (int i = 0; i < _mesh.VertexCount; i++)
			{
				if (_nodes[i].FeId == feId)
				{
					return i;
				}
			}
			// int.MinValue marks an FE ID with no vertex. It is never a valid slot, so the element
			// parser can strip it as a degenerate corner.
			return int.MinValue;
		}

		/// <summary>
		/// Creates a mesh with phase shift applied
		/// </summary>
		/// <param name="deltaPhi">Additional phase to apply</param>
		public MaestroWettedPanels<TRecord> AddPhaseShift(double deltaPhi)
		{
		    MaestroWettedPanels<TRecord> result = new MaestroWettedPanels<TRecord>(this);
			// A zero shift just returns an unchanged copy, which skips the per-panel rebuild.
			if (MathUtil.IsNotZero(deltaPhi))
			{
				for (int index = 0; index < _mesh.FaceListCount; index++)
				{
					result.AddPhaseShift(index, deltaPhi);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates a copy of this panel, which has a design wave of the specified height with the specified phase applied.
		/// The mesh data is assumed to have unit height waves.
		/// </summary>
		/// <param name="a">The design wave height</param>
		/// <param name="phase">The design wave phase</param>
		/// <param name="recordIndex">index of record to apply the phase / amplitude shift</param>
		public MaestroWettedPanels<TRecord> ApplyDesignWave(double a, double phase, int recordIndex)
		{
			MaestroWettedPanels<TRecord> result = new MaestroWettedPanels<TRecord>(this);
            // Only Complex records are supported; any other record type throws. Scaling assumes
            // the stored data is for a unit wave height.
            if (typeof(TRecord) == typeof(FenleLio.Math.Complex))
            {
                for (int index = 0; index < _mesh.FaceListCount; index++)
                {
                    Complex recordValue = result._data[index][recordIndex] as Complex;
                    Complex shiftedValue = new Complex();
                    // The panel value is rotated back by the phase. For example, modulus 2 with
                    // arg 0.5, a=3 and phase 0.2 gives modulus 6 with arg 0.3. The motions are
                    // then handled the same way on a further copy.
                    shiftedValue.SetPolarCanonical(Complex.Modulus(recordValue) * a, Complex.Arg(recordValue) - phase);
                    result._data[index][recordIndex] = shiftedValue as TRecord;
                }
            }
			else
			{
				throw new NotImplementedException("This method is not implemented for the specified type");
			}

			return result.ApplyWaveToMotions(a, phase);
		}

		/// <summary>
		/// Creates a copy of this panel, which has a design wave of the specified height with the specified phase applied.
		/// The mesh motions (displacement and acceleration) are assumed to have unit height waves.
		/// </summary>
		/// <param name="a">The design wave height</param>
		/// <param name="phase">The design wave phase</param>
		public MaestroWettedPanels<TRecord> ApplyWaveToMotions(double a, double phase)
		{
			MaestroWettedPanels<TRecord> result = new MaestroWettedPanels<TRecord>(this);

			// The keys are copied first because assigning through the indexer while enumerating
			// Keys would invalidate the enumerator.
			var motions = new List<MotionType>(result.Displacements.Keys);

			// This is the same polar transform as for pressures: modulus × a, at angle arg −
			// phase. For example, displacement 1+0i with a=2 and phase π/2 gives about 0−2i.
			Complex OnWave(Complex c) => new Complex(Complex.Abs(c) * a * System.Math.Cos(Complex.Arg(c) - phase),
				Complex.Abs(c) * a * System.Math.Sin(Complex.Arg(c) - phase));
			foreach (MotionType motion in motions)
			{
				result.Displacements[motion] = OnWave(result.Displacements[motion]);
			}
			foreach (MotionType motion in motions)
			{
				result.Accelerations[motion] = OnWave(result.Accelerations[motion]);
			}
			// The distributed loads are for a unit wave too and take the same transform, into new
			// dictionaries so that the source's loads stay unchanged.
			if (result.LoadDistributions != null)
			{
				var loads = new Dictionary<string, IDictionary<double, Complex>>();
				foreach (var distro in result.LoadDistributions)
				{
					loads[distro.Key] = distro.Value?.ToDictionary(l => l.Key, l => OnWave(l.Value));
				}
				result.LoadDistributions = loads;
			}
			return result;
		}

		/// <summary>
		/// Get a given panel.  This version will return an panel with sliced data if the data mesh is sliced.
		/// </summary>
		public override CellCenteredDataPanel<TRecord> GetPanel(int index)
		{
			IList<int> pts = _mesh.GetFaceList(index);
			List<Point3DVal> vertices = new List<Point3DVal>();
			if (pts.Count == 4)
			{
				Point3DVal p1 = _mesh[pts[0]];
				Point3DVal p2 = _mesh[pts[1]];
				Point3DVal p3 = _mesh[pts[2]];
				Point3DVal p4 = _mesh[pts[3]];
				vertices.AddRange(new[] {p1, p2, p3, p4});
			}
			else
			{
				Point3DVal p1 = _mesh[pts[0]];
				Point3DVal p2 = _mesh[pts[1]];
				Point3DVal p3 = _mesh[pts[2]];
				vertices.AddRange(new[] {p1, p2, p3});
			}

			var mf = _mesh.GetMeshFace(index);
			return new CellCenteredDataPanel<TRecord>(vertices, mf.Centroid, mf.Normal, _recordDescriptors, _data[index]);
		}

		public override double MaxDataForChannel(int index)
		{
			// Starting from 0 means the result is never below zero. NaN and missing records also
			// count as 0.
			double res = 0;

			for (int i = 0; i < _mesh.FaceListCount; i++)
			{
				double comp;
                if (_data[i] != null && _data[i].Count > 0)
                {
                    comp = (_data[i][index] as Complex).Real;
                }
                else
                {
                    comp = 0;
                }
				if (Double.IsNaN(comp))
				{
					comp = 0;
				}
				if (comp > res)
				{
					res = comp;
				}
			}

			return res;
		}

		public override double MinDataForChannel(int index)
		{
			// Starting from 0 means the result is never above zero. NaN and missing records also
			// count as 0.
			double res = 0;

			for (int i = 0; i < _mesh.FaceListCount; i++)
			{
				double comp;
                if (_data[i] != null && _data[i].Count > 0)
                {
                    comp = (_data[i][index] as Complex).Real;
                }
                else
                {
                    comp = 0;
                }
				if (Double.IsNaN(comp))
				{
					comp = 0;
				}
				if (comp < res)
				{
					res = comp;
				}
			}

			return res;
		}

		/// <summary>
		/// Add phase shift to a given panel
		/// </summary>
		public void AddPhaseShift(int index, double deltaPhi)
		{
            IList<TRecord> newList = new List<TRecord>();
            foreach (TRecord record in _data[index])
            {
                // Only Complex entries are kept. For any other TRecord the loop adds nothing, so
                // the panel's record is replaced with an empty one.
                if (typeof(TRecord) == typeof(FenleLio.Math.Complex))
                {
                    Complex recordValue = record as Complex;
                    double recordValueMod = Complex.Modulus(recordValue);
                    double recordValueArg = Complex.Arg(recordValue);
                    // This mutates the existing record object in place before the new Record is
                    // built. Anything else that shares this Complex instance sees the shift too.
                    recordValue.SetPolarCanonical(recordValueMod, recordValueArg + deltaPhi);
                    TRecord converted = (TRecord)Convert.ChangeType(recordValue, typeof(TRecord));
                    newList.Add(converted);
                }
            }
            _data[index] = new Record<TRecord>(newList);
		}
	}
}
