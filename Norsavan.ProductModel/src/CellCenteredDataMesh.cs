using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;
using FenleLio.Math;
using Troschuetz.Random;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// A geometry model that describes a mesh with data for each face of the mesh with the
    /// data describe at the centroid of the element.
    /// </summary>
    /// <remarks>The mesh can also be rectangular, so then the that subclass is used by this
    /// type and the vertices can be gotten from the vertices through the IMesh interface or
    /// from the IRectangularMesh interface.  Or, this type may be inherited to provide
    /// special rectangular attributes and function.
    /// </remarks>
    public class CellCenteredDataMesh<TRecord> : GeometryImpl, ICellCenteredDataMesh<TRecord>
        where TRecord : class, IPersistable
    {
        /// <summary>
        /// The number of data channels.
        /// </summary>
        private int _channelCount;

        /// <summary>
        /// If this model will be rectangular.
        /// <seealso cref="IRectangularMesh"/>
        /// <seealso cref="RectangularCellCenteredDataMesh{TRecord}"/>
        /// </summary>
        protected bool _isRectangular;

        /// <summary>
        /// If this model is rectangular, this is the number of rows.
        /// </summary>
        protected int _rowCount;

        /// <summary>
        /// If this model is rectangular, this is the number of columns.
        /// </summary>
        protected int _columnCount;

        /// <summary>
        /// The mesh of polyhedron space cells (panels) for this data model.
        /// <seealso cref="IMesh"/>
        /// </summary>
        protected Mesh _mesh;

        /// <summary>
        /// Collection of records (i.e. list of lists); one per cell on the mesh.
        /// </summary>
        protected List<Record<TRecord>> _data;

        /// <summary>
        /// Collection of descriptors that describe each channel of data that is stored
        /// in the record.
        /// </summary>
        protected List<StateVariableDescriptor> _recordDescriptors;


        /// <summary>
        /// Makes a new instance of the class with no data.
        /// </summary>
        public CellCenteredDataMesh()
            : base()
        {
            _channelCount = 0;
            _recordDescriptors = new List<StateVariableDescriptor>();
            _mesh = new Mesh();
            _data = new List<Record<TRecord>>();
        }

        /// <summary>
        /// Constructor that allocates the number of channels allowed per record.
        /// </summary>
        public CellCenteredDataMesh(int numberChannels)
            : base()
        {
            _channelCount = numberChannels;
            _recordDescriptors = new List<StateVariableDescriptor>(numberChannels);
            _mesh = new Mesh();
            _data = new List<Record<TRecord>>();
        }

        /// <summary>
        /// Builds from descriptors, a mesh and one record per face. The face count must equal the
        /// record count or an ArgumentException is thrown before any field is set. The channel
        /// count is taken from the descriptors.
        /// </summary>
        public CellCenteredDataMesh(IEnumerable<StateVariableDescriptor> descriptors,
            IMesh mesh, IList<Record<TRecord>> data)
            : base()
        {
            // This dereferences mesh before the null test further down, so a null mesh fails here
            // with a NullReferenceException.
            if (mesh.FaceListCount != data.Count)
            {
                throw new System.ArgumentException(
                    "The number of faces in the mesh must be equal to the number of data records " +
                    "in order to construct a CellCenteredDataMesh");
            }

            // A rectangular mesh is checked first and returns early, so the later rectangular
            // branch is never reached by a rectangular mesh.
            if (mesh is IRectangularMesh)
            {

                _isRectangular = false;
                // Row and column counts are read from the rectangular mesh, but the flag above
                // stays false. IsRectangular looks at the mesh type rather than this flag.
                _rowCount = (mesh as IRectangularMesh).RowCount;
                _columnCount = (mesh as IRectangularMesh).ColCount;

                _recordDescriptors = new List<StateVariableDescriptor>(descriptors);
                _channelCount = _recordDescriptors.Count;

                _mesh = new RectangularMesh((mesh as IRectangularMesh));
                // For now we should copy all the items in the array to data to avoid
                // array out of bounds issues
                _data = new List<Record<TRecord>>(data);

                return;
            }

            if (mesh != null)
            {
                _isRectangular = false;
                _recordDescriptors = new List<StateVariableDescriptor>(descriptors);
                _channelCount = _recordDescriptors.Count;

                // In this branch the mesh is copied as a plain Mesh. Any rectangular shape is
                // lost, and the row and column counts stay 0.
                _mesh = new Mesh(mesh);
                _data = new List<Record<TRecord>>();
                for (int i = 0; i < data.Count; i++)
                {
                    // Each record is copied through its public Record<TRecord>(Record<TRecord>)
                    // constructor, found by reflection. If that constructor is missing,
                    // GetConstructor returns null and the Invoke call throws.
                    Record<TRecord> item =
                           typeof(Record<TRecord>).GetConstructor(
                            new Type[] { typeof(Record<TRecord>) }).Invoke(new object[] { 
                                data[i] }) as Record<TRecord>;
                    _data.Add(item);
                }
                return;
            }

            if (mesh is IRectangularMesh)
            {

                _isRectangular = false;
                _rowCount = (mesh as IRectangularMesh).RowCount;
                _columnCount = (mesh as IRectangularMesh).ColCount;

                _recordDescriptors = new List<StateVariableDescriptor>(descriptors);
                _channelCount = _recordDescriptors.Count;

                _mesh = new RectangularMesh((mesh as IRectangularMesh));
                // For now we should copy all the items in the array to data to avoid
                // array out of bounds issues
                _data = new List<Record<TRecord>>(data);
            }
        }


        /// <summary>
        /// Builds a plain, non-rectangular mesh from raw vertices and face index lists. The number
        /// of face lists must equal the number of records. Every record is copied.
        /// </summary>
        public CellCenteredDataMesh(IEnumerable<StateVariableDescriptor> descriptors,
            IList<Point3DVal> vertices, IList<IList<int>> faceLists, IList<Record<TRecord>> data)
            : base()
        {
            if (faceLists.Count != data.Count)
            {
                throw new System.ArgumentException(
                    "The number of faces in the mesh must be equal to the number of data records " +
                    "in order to construct a CellCenteredDataMesh");
            }

            _isRectangular = false;
            _rowCount = 0;
            _columnCount = 0;

            _recordDescriptors = new List<StateVariableDescriptor>(descriptors);
            _channelCount = _recordDescriptors.Count;

            _mesh = new Mesh((IEnumerable<Point3DVal>)vertices, (IEnumerable<IList<int>>)faceLists);
            _data = new List<Record<TRecord>>();
            for (int i = 0; i < data.Count; i++)
            {
                Record<TRecord> item =
                       typeof(Record<TRecord>).GetConstructor(
                        new Type[] { typeof(Record<TRecord>) }).Invoke(new object[] { 
                            data[i] }) as Record<TRecord>;
                _data.Add(item);
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="dataMesh">The <see cref="CellCenteredDataMesh{TRecord}"/>
        /// to copy.</param>
        public CellCenteredDataMesh(ICellCenteredDataMesh<TRecord> dataMesh)
            : base()
        {
            _isRectangular = false;
            _rowCount = 0;
            _columnCount = 0;

            _recordDescriptors = new List<StateVariableDescriptor>(dataMesh.RecordDescriptors);
            _channelCount = _recordDescriptors.Count;

            _mesh = new Mesh(dataMesh.Vertices, dataMesh.FaceLists);
            _data = new List<Record<TRecord>>();
            for (int i = 0; i < _mesh.FaceListCount; i++)
            {
                Record<TRecord> item =
                   typeof(Record<TRecord>).GetConstructor(
                    new Type[] { typeof(Record<TRecord>) }).Invoke(new object[] { 
                        dataMesh.GetPanelData(i) }) as Record<TRecord>;
                _data.Add(item);
            }
        }

        /// <summary>
        /// Get an active panel from the panel index.
        /// </summary>
        /// <param name="index"><see cref="System.Int32"/> containing the panel index.</param>
        /// <returns><see cref="CellCenteredDataPanel{TRecord}"/> corresponding to that index.</returns>
        /// <seealso cref="CellCenteredDataPanel{TRecord}"/>
        public virtual CellCenteredDataPanel<TRecord> GetPanel(int index)
        {
            IList<Point3DVal> vertices = new List<Point3DVal>();
            MeshFace meshFace = _mesh.GetMeshFace(index);
            foreach (int vertexIndex in meshFace.VertexList)
            {
                vertices.Add(_mesh[vertexIndex]);
            }

            return new CellCenteredDataPanel<TRecord>(vertices, meshFace.Centroid,
                meshFace.Normal, _recordDescriptors, _data[index]);
        }

        /// <summary>
        /// Gets the record at the specified index.
        /// </summary>
        /// <param name="index">The <see cref="System.Int32"/> index of the
        /// record desired.  0 &lt;= index &lt; 
        /// <see cref="ICellCenteredDataMesh{TRecord}.PanelCount"/></param>
        /// <returns>Record (of the of the generic type TRecord) at the
        /// specified index.  I.e. this returns a record at a panel of the of the
        /// mesh.</returns>
        /// <remarks>The ordering of the records matches ordering of panels
        /// in the mesh.</remarks>
        public Record<TRecord> GetPanelData(int index) {
            return _data[index];
        }

        /// <summary>
        /// Stores a copy of the value, so later changes to the caller's record do not reach this
        /// mesh. GetPanelData, by contrast, hands back the stored instance itself.
        /// </summary>
        public virtual void SetPanelData(int index, Record<TRecord> value) {
            _data[index] = new Record<TRecord>(value);
        }

        /// <summary>
        /// The number of panels in the data mesh.
        /// </summary>
        public int PanelCount
        {
            get
            { return _mesh.FaceListCount; }
        }


        /// <summary>
        /// An enumeration of vertex values in the mesh.
        /// <remarks>
        /// Note that these values are not (yet) managed and should <b>not</b> be
        /// modified through this interface nor should any collection-changed event
        /// handlers be added or changed.  Doing so may corrupt the structure holding
        /// this data.  Use the specific methods added in the managed interface instead.
        /// </remarks>
        /// </summary>
        public IEnumerable<Point3DVal> Vertices
        {
            get { return _mesh.Vertices; }
        }

        /// <summary>
        /// An enumeration of lists of indices into the <see cref="Vertices"/> vertices
        /// collection property, one for each face.
        /// <remarks>
        /// Note that this value are not (yet) managed and should <b>not</b> be
        /// modified through this interface nor should any collection-changed event
        /// handlers be added or changed.  Doing so may corrupt the structure holding
        /// this data.  Use the specific methods added in the managed interface instead.
        /// </remarks>
        /// </summary>
        public IEnumerable<IList<int>> FaceLists
        {
            get { return _mesh.FaceLists; }
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller change this mesh's descriptors.
        /// </summary>
        public IList<StateVariableDescriptor> RecordDescriptors
        {
            get {  return _recordDescriptors; }
        }

        /// <summary>
        /// Get the maximum value of data across all panels for the given channel.
        /// </summary>
        /// <param name="index">The channel index.</param>
        /// <returns>Max data at the given channel.</returns>
        /// <exception cref="System.IndexOutOfRangeException">Channel index is
        /// out of range for the record descriptors.</exception>
        public virtual double MaxDataForChannel(int index)
        {
            // The test uses '>' rather than '>=', so index == Count passes this check and fails
            // later at the record indexer instead.
            if (index > _recordDescriptors.Count || index < 0)
            {
                throw new IndexOutOfRangeException("channelIndex out of range.");
            }

            double max = Double.NegativeInfinity;
            for (int i = 0; i < PanelCount; i++)
            {
                TRecord temp = GetPanelData(i)[index];
                double tempVal = 0.0;
                if (typeof(TRecord) == typeof(Complex))
                {
                    tempVal = (temp as Complex).Real;
                }
                else
                {
                    tempVal = Convert.ToDouble(temp);
                }
                if (tempVal > max)
                {
                    max = tempVal;
                }
            }

            return max;
        }

        /// <summary>
        /// Get the minimum value of data across all panels for the given channel.
        /// </summary>
        /// <param name="index">The channel index.</param>
        /// <returns>Min data at the given channel.</returns>
        /// <exception cref="System.IndexOutOfRangeException">Channel index is
        /// out of range for the record descriptors.</exception>
        public virtual double MinDataForChannel(int index)
        {
            if (index > _recordDescriptors.Count || index < 0)
            {
                throw new IndexOutOfRangeException("channelIndex out of range.");
            }

            double min = Double.PositiveInfinity;
            for (int i = 0; i < PanelCount; i++)
            {
                TRecord temp = GetPanelData(i)[index];
                double tempVal = 0.0;
                if (typeof(TRecord) == typeof(Complex))
                {
                    tempVal = (temp as Complex).Real;
                }
                else
                {
                    tempVal = Convert.ToDouble(temp);
                }
                if (tempVal < min)
                {
                    min = tempVal;
                }
            }

            return min;
        }

        /// <summary>
        /// Used for deserialization.
        /// Sets the values of this cell-centered data model to the incoming data.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public void SetCanonical(IEnumerable<StateVariableDescriptor> descriptors,
            IMesh mesh, IList<Record<TRecord>> data)
        {
            if (mesh.FaceListCount != data.Count)
            {
                throw new System.ArgumentException(
                    "The number of faces in the mesh must be equal to the number of data records " +
                    "in order to construct a CellCenteredDataMesh");
            }

            _recordDescriptors = new List<StateVariableDescriptor>(descriptors);
            _channelCount = _recordDescriptors.Count;

            _mesh = new Mesh(mesh);
            _data = new List<Record<TRecord>>(data);
        }

        #region ICellCenteredDataMesh implementation
        public virtual bool IsRectangular
        {
            get
            {
                // Determined by the runtime type of the mesh, not by the serialized _isRectangular
                // flag.
                return _mesh is IRectangularMesh;
            }
        }

        public virtual int RowCount {
            get
            {
                return _rowCount;
            }
        }

        public virtual int ColumnCount
        {
            get
            {
                return _columnCount;
            }
        }
        #endregion  // ICellCenteredDataMesh implementation

        #region IPlaceabeGeometry implementation

        /// <summary>
        /// Get the instance of the geometry that is placed into the world coordinate
        /// system based on the placement defined by the <paramref name="axis2Placement"/>
        /// parameter.
        /// </summary>
        /// <returns>An instance of the geometry that is placed.</returns>
        /// <param name="axis2Placement">Axis 2 placement data needed to
        /// place the geometry.
        /// <seealso cref="FenleLio.Geometry.IAxis2Placement"/></param>
        /// <remarks>The geometry is actually placed into the last coordinate system
        /// that the geometry exists in.  So place the geometry first before
        /// transformations.</remarks>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            // Returns a new data mesh built around the placed copy of the mesh. That constructor
            // copies each record when the placed mesh is not rectangular.
            return new CellCenteredDataMesh<TRecord>(_recordDescriptors,
                _mesh.GetPlacedGeometry(axis2Placement) as IMesh, _data);
        }

        public override void Place(IAxis2Placement axis2Placement)
        {
            _mesh.Place(axis2Placement);
        }

        #endregion  // IPlaceabeGeometry

        #region ITransformableGeometry implementation

        /// <summary>
        /// Get the transformed geometry resulting from a transformation
        /// applied to the geometry.  This is not placement, use
        /// <see cref="IPlaceableGeometry.Place"/> and
        /// <see cref="IPlaceableGeometry.GetPlacedGeometry"/> to
        /// implement placement.
        /// </summary>
        /// <param name="transformation">The
        /// <see cref="ITransformation"/> object
        /// to use in the transformation.</param>
        /// <returns><see cref="IGeometry"/> instance of the geometry transformed
        /// by the transformation.</returns>
        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            return new CellCenteredDataMesh<TRecord>(_recordDescriptors,
                _mesh.GetTransformedGeometry(transformation) as IMesh, _data);
        }

        /// <summary>
        /// Applies the transformation to this geometry instance.
        /// </summary>
        /// <param name="transformation">The transformation to apply to this
        /// geometry instance.</param>
        /// <remarks>This operation is destructive and will change the original structure.
        /// If first prepares the original structure for the destructive opeartion and
        /// will notify non-destructive clients that they need to create new instances
        /// with respect to the modified original.</remarks>
        public override void Transform(ITransformation transformation)
        {
            ((GeometryImpl)_mesh).Transform(transformation);
        }

        #endregion  // ITransformableGeometry implementation

        #region IPersistable implementation

        /// <summary>
        /// Deserializes the simple (numeric, enumeration) type members
        /// of the persistable object.
        /// </summary>
        /// <param name="reader">The reader to use to deserialize the
        /// data.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // Each field changes only when its key is present in the stream, so a missing key
            // keeps the value set by the constructor.
            base.DeserializeSimpleTypeMembers(reader);

            int numChannels = 0;
            if(reader.ReadValue("numberChannels", out numChannels))
            {
                _channelCount = numChannels;
            }

            bool isRect = false;
            if (reader.ReadValue("isRectangular", out isRect))
            {
                _isRectangular = isRect;
            }
            // The numChannels local is reused here as a scratch variable for row and column
            // counts.
            if (reader.ReadValue("rowCount", out numChannels))
            {
                _rowCount = numChannels;
            }
            if (reader.ReadValue("columnCount", out numChannels))
            {
                _columnCount = numChannels;
            }
        }

        /// <summary>
        /// Deserializes the compound type members
        /// of the persistable object.
        /// </summary>
        /// <param name="reader">The reader to use to deserialize the
        /// data.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // Items are read into the existing lists. This relies on the lists being empty, as
            // they are straight after the parameterless constructor. The read order must match
            // SerializeCompoundTypeMembers.
            SerializationHelper.ReadGenericCollection<StateVariableDescriptor>(
                reader, "Descriptors", _recordDescriptors);

            IFenleLioSerializable value;
            reader.ReadAndCreateInstance("Mesh", out value);
            // If the stored instance is not a Mesh, the current mesh is kept.
            if (value is Mesh)
            {
                _mesh = value as Mesh;
            }

            SerializationHelper.ReadGenericCollection<Record<TRecord>>(reader, "Records", _data);
        }

        /// <summary>
        /// Serialize the simple (numeric, enumeration) type members
        /// of the persistable object.
        /// </summary>
        /// <param name="writer">Object to use to serialize the simple
        /// types.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // The key names written here must match the ones DeserializeSimpleTypeMembers reads.
            writer.WriteValue("numberChannels", _channelCount);

            writer.WriteValue("isRectangular", _isRectangular);
            writer.WriteValue("rowCount", _rowCount);
            writer.WriteValue("columnCount", _columnCount);
        }

        /// <summary>
        /// Serialize the compound type members of the persistable object.
        /// </summary>
        /// <param name="writer">Object to use to serialize the compound
        /// types.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            SerializationHelper.WriteGenericCollection<StateVariableDescriptor>(writer,
                "Descriptors", _recordDescriptors);

            writer.WriteSerializableInstance("Mesh", _mesh);

            SerializationHelper.WriteGenericCollection<Record<TRecord>>(writer, "Records", _data);
        }
        #endregion // IPersistable implementation

        #region IMesh implementation

        /// <summary>
        /// Add a list of indices into a collection of three-dimensional points.  The
        /// indices of this list correspond to points that form a planar polygon.
        /// Avoid self-intersection and do not include any dangling references.
        /// </summary>
        /// <param name="facelist">An <see cref="System.Collections.Generic.IList{T}"/>
        /// of <see cref="System.Int32"/> indices 0 &lt;= index &lt; <see cref="VertexCount"/>
        /// representing a polygon with counterclockwise ordering.  The polygon face
        /// to be added.</param>
        /// <remarks>
        /// No data record is added for the new face.</remarks>
        [Obsolete]
        public void AddFaceList(IList<int> facelist)
        {
            _mesh.AddFaceList(facelist);
        }

        /// <summary>
        /// The face is added before the record count is checked. When the check fails, the mesh is
        /// left with one more face than there are records.
        /// </summary>
        public void AddFaceList(IList<int> facelist, Record<TRecord> data)
        {
            _mesh.AddFaceList(facelist);
            if (_recordDescriptors.Count != data.Count)
            {
                throw new ArgumentOutOfRangeException(
                    "The number of record descriptors does not match the " +
                    "number of items in the record");
            }
            // The record is stored without copying it.
            _data.Add(data);
        }

        /// <summary>
        /// Adds a new vertex.  May violate the vertex audit constraint.
        /// </summary>
        /// <param name="vertex"><see cref="Point3DVal"/> value to add.</param>
        public void AddVertex(Point3DVal vertex)
        {
            _mesh.AddVertex(vertex);
        }

        /// <summary>
        /// Append a mesh to me.  The vertices and polygon lists are appended.
        /// </summary>
        /// <param name="mesh">Mesh to append to me.</param>
        public void Append(IMesh mesh)
        {
            _mesh.Append(mesh);
        }

        /// <summary>
        /// The number of polygonal faces in this mesh.
        /// </summary>
        public int FaceListCount
        {
            get { return _mesh.FaceListCount; }
        }

        /// <summary>
        /// Get the indexed list of indices describing face
        /// </summary>
        /// <param name="index">The index of the list to get.</param>
        /// <returns>The list of indices corresponding to the
        /// vertex indicies of a polygonal face.</returns>
        public IList<int> GetFaceList(int index)
        {
            return _mesh.GetFaceList(index);
        }

        /// <summary>
        /// Intersect this mesh with a plane.
        /// </summary>
        /// <param name="plane">Plane to intersect with.</param>
        /// <param name="tolerance">Optional point tolerance for 
        /// placing locations really near the plane onto the plane.</param>
        /// <param name="faceNormals">Normal vectors at the vertices of
        /// the intersection curve that are obtained by interpolating
        /// the mesh vertex normal vectors along the polx intersection
        /// curve.</param>
        /// <returns>The collection (IList) of curves of intersection.</returns>
        public IList<IPolyline> IntersectWithPlane(IPlane plane, double? tolerance,
            out IList<IList<Vector3DVal>> faceNormals)
        {
            return _mesh.IntersectWithPlane(plane, tolerance, out faceNormals);
        }

        /// <summary>
        /// Intersect this mesh with a plane.
        /// </summary>
        /// <param name="plane">Plane to intersect with.</param>
        /// <param name="tolerance">Optional point tolerance for 
        /// placing locations really near the plane onto the plane.</param>
        /// <returns>The collection (IList) of curves of intersection.</returns>
        public IList<IPolyline> IntersectWithPlane(IPlane plane, double? tolerance = null)
        {
            return _mesh.IntersectWithPlane(plane, tolerance);
        }

        /// <summary>
        /// Remove a list of indices from this mesh.  The data records are not changed.
        /// </summary>
        /// <param name="index">The index of the list to remove.
        /// 0 &lt;= index &lt; <see cref="FaceListCount"/></param>
        /// <remarks>The ordering after deletion is not preserved!</remarks>
        public void RemoveFaceListAt(int index)
        {
            _mesh.RemoveFaceListAt(index);
        }

        /// <summary>
        /// Remove a vertex from this mesh at <paramref name="index"/>
        /// </summary>
        /// <param name="index">The index of the vertex to remove.
        /// 0 &lt;= <paramref name="index"/> &lt; <see cref="VertexCount"/>                        
        /// </param>
        /// <remarks>The ordering after deletion <b>is</b> preserved.</remarks>
        public void RemoveVertexAt(int index)
        {
            _mesh.RemoveVertexAt(index);
        }

        /// <summary>
        /// The number of vertices in this mesh.
        /// </summary>
        public int VertexCount
        {
            get { return _mesh.VertexCount; }
        }

        /// <summary>
        /// Get a vertex at an indexed position.
        /// </summary>
        /// <param name="index">Index of the vertex to get, 0 &lt;= i &lt;
        /// <see cref="VertexCount"/></param>
        /// <returns><see cref="Point3DVal"/> at that position.</returns>
        public Point3DVal this[int index]
        {
            get { return _mesh[index]; }
            set { throw new NotSupportedException("CellCenteredDataMesh doesn't support this operation."); }
        }
        #endregion

        #region ISurface implementation

        /// <summary>
        /// Calculates the 3D point on a parametric surface at given parameters.
        /// The (u, v) parameter are defined on the interval [0,1]
        /// </summary>
        /// <param name="u">On the interval [0,1].</param>
        /// <param name="v">On the interval [0,1].</param>
        /// <param name="pointOnSurface"><see cref="Point3DVal"/>, filled upon return</param>
        /// <returns><b>true</b> if the parameters are valid and the evaluation was successful,
        /// <b>false</b> otherwise.</returns>
        public bool Evaluate(double u, double v, out Point3DVal pointOnSurface)
        {
            return _mesh.Evaluate(u, v, out pointOnSurface);
        }

        /// <summary>
        /// The parametric extents of an object.
        /// </summary>
        public IExtent3d Extents
        {
            get { return _mesh.Extents; }
        }


        /// <summary>
        /// <b>true</b> if the mesh is closed.
        /// </summary>
        public bool IsClosed
        {
            get { return _mesh.IsClosed; }
        }

        /// <summary>
        /// Change the state of the surface so that r(u,v) ==> r(v,u)
        /// </summary>
        /// <param name="direction"><see cref="SurfaceDirection"/> enumeration</param>
        /// <remarks>This operation is not supported on this geometry.</remarks>
        public void ReverseOrder(int direction)
        {
            throw new NotSupportedException("This method is not supported on this geometry");
        }

        #endregion  // ISurface implementation
    }
}
