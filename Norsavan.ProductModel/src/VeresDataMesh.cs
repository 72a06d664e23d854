using System;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Cell-centred mesh of strip-theory panel results, reordered section by section, with the
    /// hydrostatic pressure added to each panel.
    /// </summary>
    public class VeresDataMesh<TRecord> : CellCenteredDataMesh<TRecord>
        where TRecord : class, IPersistable
    {
        #region Fields...

        private double _rho;
        private double _gravity;
        private double _draft;

        private double _sectionTolerance;

        #endregion

        #region Constructors...

        /// <summary>
        /// Protected constructor to support deserialization.
        /// </summary>
        protected VeresDataMesh()
            : base() { }

        /// <summary>
        /// Rho, gravity and draft set the hydrostatic term rho*g*(draft - z) added to each panel.
        /// </summary>
        public VeresDataMesh(double rho, double gravity, double draft, IEnumerable<StateVariableDescriptor> descriptors, IMesh mesh, IList<Record<TRecord>> data)
            : base(descriptors, mesh, data)
        {
            // Vertices whose X values lie within this distance belong to the same section.
            _sectionTolerance = 1e-6;
            _rho = rho;
            _gravity = gravity;
            _draft = draft;

            bool sortVerified = false;
            try
            {
                // Make sure the sort is legal.
                sortVerified = sortVeres();
            }
            catch
            {
                // Any exception during sorting is treated as an invalid mesh and becomes the
                // exception below.
                sortVerified = false;
            }

            if (!sortVerified)
                throw new InvalidOperationException("Could not create a VeresDataMesh. Check to make sure Mesh is rectangular and that all data values are Complex.");
        }

        private bool sortVeres()
        {
            // Section container.
            List<List<Point3DVal>> bins = new List<List<Point3DVal>>();
            bool binFound = false;

            // Find the feasible sections in the vertices.
            foreach (Point3DVal pt in this._mesh.Vertices)
            {
                foreach (List<Point3DVal> bin in bins)
                {
                    // A vertex is compared only with the first point in each bin.
                    if (Math.Abs(pt.X - bin[0].X) <= this._sectionTolerance)
                    {
                        binFound = true;

                        // Make sure we don't add duplicates.
                        if (bin.Contains(pt)) break;

                        bin.Add(pt);
                        break;
                    }

                    // binFound is reset only after a bin fails, so with no bins yet it keeps the
                    // value from the previous vertex.
                    binFound = false;
                }

                // No bin found.
                if (!binFound)
                {
                    List<Point3DVal> bin = new List<Point3DVal>();
                    bin.Add(pt);
                    bins.Add(bin);
                }
            }

            // New container for properly-sorted points.
            List<Point3DVal> sortList = new List<Point3DVal>();

            // Ensure things are rectangular.
            int cols = bins.Count;
            // The first section fixes the row count; every later section must match it.
            int rows = bins[0].Count;

            // We're keeping the first section as is.
            sortList.AddRange(bins[0]);

            // Subsequent sections need to run in the opposite direction, 
            // i.e. port to starboard
            for (int i = 1; i < bins.Count; i++)
            {
                List<Point3DVal> vals = bins[i];

                // Lengths must match...
                if (vals.Count != rows)
                    return false;

                // Swap the ordering...
                vals.Reverse();

                // Put these in the new list.
                sortList.AddRange(vals);
            }

            // New list of data.
            List<IList<int>> faceList = new List<IList<int>>();

            // Cycle through the face lists.
            for (int i = 0; i < _mesh.FaceListCount; i++)
            {
                // What are the vertices here?
                IList<int> fl = _mesh.GetFaceList(i);

                // Faces are taken as quadrilaterals; a face list with fewer than four indices
                // throws and the mesh is rejected.
                Point3DVal vis = _mesh[fl[0]];
                Point3DVal vjs = _mesh[fl[1]];
                Point3DVal vks = _mesh[fl[2]];
                Point3DVal vls = _mesh[fl[3]];
                Record<TRecord> panelData = _data[i];

                // Find the points.
                if (sortList.Contains(vis))
                    fl[0] = sortList.IndexOf(vis);
                else
                    return false;
                if (sortList.Contains(vjs))
                    fl[1] = sortList.IndexOf(vjs);
                else
                    return false;
                if (sortList.Contains(vks))
                    fl[2] = sortList.IndexOf(vks);
                else
                    return false;
                if (sortList.Contains(vls))
                    fl[3] = sortList.IndexOf(vls);
                else
                    return false;

                double da = 0;
                IAxis2Placement pf = null;
                Vector2DVal mf = default(Vector2DVal);

                Polyline facePoly = new Polyline(new Point3DVal[] { vis, vjs, vks, vls, vis });

                // Protect this from changing.
                Point3DVal pos;
                // The panel centroid from the area properties gives the depth used for the
                // hydrostatic term.
                if (facePoly.AreaProperties(out da, out pf, out mf))
                    pos = pf.Origin;
                else
                    return false;

                // Depth below the draft; for draft 5, z 2, rho 1.025 and g 9.81 the term is about
                // 30.2.
                double ad = _draft - pos.Z;
                Complex dc = new Complex(_rho * _gravity * ad, 0);

                // A Complex payload must be a reference type here, otherwise the whole sort fails.
                if (!panelData[0].GetType().IsValueType && panelData[0].GetType().Equals(typeof(Complex)))
                {
                    // Re-cast.
                    Complex pr = new Complex(panelData[1] as Complex);

                    // Do not include any panels where the potential is zero.
                    // They would just get muliplied by zero and are therefore unnecessary.
                    if (Complex.Modulus(pr) > 0)
                        // Add the hydrostatic term to the dyn. pressure.
                        panelData[0] = (TRecord)Convert.ChangeType(pr + dc, typeof(TRecord));
                }
                else
                    return false;

                // Replace the old data.
                this._data[i] = panelData;

                // The face indices are rewritten in place, so they now point into the sorted
                // vertex list.
                faceList.Add(fl);
            }

            // Re-create the mesh in the correct order.
            _mesh = new Mesh(sortList, faceList);

            // Need to set these for the rectangularity property to return the correct value.
            _columnCount = cols - 1;
            // Vertex counts are turned into cell counts; 4 sections of 5 points give 3 by 4 cells.
            _rowCount = rows - 1;
            _isRectangular = true;

            // Make sure this thing is rectangular...
            if (_columnCount * _rowCount != _mesh.FaceListCount) return false;

            return true;
        }

        #endregion

        #region IFenleLioSerializable implementation...

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // These names must match the ones read back in DeserializeSimpleTypeMembers.
            writer.WriteValue("Rho", this._rho);
            writer.WriteValue("Gravity", this._gravity);
            writer.WriteValue("Draft", this._draft);
            writer.WriteValue("SectionTolerance", this._sectionTolerance);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            reader.ReadValue("Rho", out this._rho);
            reader.ReadValue("Gravity", out this._gravity);
            reader.ReadValue("Draft", out this._draft);
            reader.ReadValue("SectionTolerance", out this._sectionTolerance);
        }

        #endregion
    }
}
