/*
 * Builds a panel for one mesh face from its vertex positions and holds the closed outline
 * polyline, area, centroid, normal, and the face's descriptors and data record. Each constructor
 * first turns the vertices into the polyline and then derives the area properties from it. One
 * constructor keeps the computed centroid and normal. The other keeps the caller's centroid and
 * normal and uses only the computed area. Descriptors and record are stored as given.
 */
using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public class CellCenteredDataPanel<TRecord> where TRecord : class, IPersistable
    {
        private Polyline _polyFace;
        private Point3DVal _centroid;
        private Vector3DVal _normal;
        private double _area;
        private IList<StateVariableDescriptor> _descriptor;
        private Record<TRecord> _data;
        public CellCenteredDataPanel(IList<Point3DVal> vertices,
            IList<StateVariableDescriptor> descriptor,
            Record<TRecord> data)
        {
            // The polyline must be set first because ComputePanelProperties reads it through
            // PolyFace; swapping these steps would hand it a null outline.
            _polyFace = CreatePolyLineFromVertices(vertices);

            _descriptor = descriptor;
            _data = data;

            Point3DVal centroid;
            Vector3DVal normal;
            ComputePanelProperties(out _area, out centroid, out normal);


            _centroid = centroid;
            _normal = normal;
        }
        public CellCenteredDataPanel(IList<Point3DVal> vertices,
            Point3DVal centroid, Vector3DVal normal,
            IList<StateVariableDescriptor> descriptor,
            Record<TRecord> data)
        {
            _polyFace = CreatePolyLineFromVertices(vertices);

            _descriptor = descriptor;
            _data = data;

            Point3DVal c;
            Vector3DVal n;
            // Only the area is kept from this call; the computed centroid and normal are discarded
            // so the values passed in take their place.
            ComputePanelProperties(out _area, out c, out n);


            _centroid = centroid;
            _normal = normal;
        }

        /// <exception cref="InvalidOperationException"></exception>
        private void ComputePanelProperties(out double area, out Point3DVal centroid,
            out Vector3DVal normal)
        {
            IAxis2Placement a = new Axis2Placement();
            Vector2DVal v = new Vector2DVal();
            // AreaProperties fills the area and a placement whose origin is taken as the centroid.
            // A false result throws, and the exception leaves through either constructor, so no
            // panel is made.
            if (PolyFace.AreaProperties(out area, out a, out v))
            {
                centroid = a.Origin;
            }
            else
            {
                throw new InvalidOperationException(
                    "Not able to compute the cell-centered panel centroid.  The ordering of the " +
                    "vertices in the polyline may be incorrect.");
            }

            // The normal comes from the best-fit plane of the closed outline.
            normal = PolyFace.BestFitPlane.Normal;
            if (MathUtil.IsZero(normal.Length - 1.0))
            {
                normal = normal.ScalarMultiply(normal.Length);
            }
        }

        public Polyline PolyFace
        {
            get
            {
                return _polyFace;
            }
        }
        /// <summary>
        /// Always computed from the polyline, even when centroid and normal came from the caller.
        /// </summary>
        public double Area
        {
            get
            {
                return _area;
            }
        }

        public Point3DVal Centroid
        {
            get
            {
                return _centroid;
            }
        }

        public Vector3DVal Normal
        {
            get
            {
                return _normal;
            }
        }

        public IList<StateVariableDescriptor> Descriptor
        {
            get
            {
                return _descriptor;
            }
        }

        public Record<TRecord> Data
        {
            get
            {
                return _data;
            }
        }

        /// <exception cref="ArgumentException"></exception>
        private Polyline CreatePolyLineFromVertices(IList<Point3DVal> vertices)
        {
            // Fewer than three vertices throws; exactly three is accepted.
            if (vertices.Count < 3)
            {
                throw new ArgumentException(
                    "The number of vertices in a panel must be greater than 3");
            }

            // Close the polyline on a copy, so the caller's list is left as it is
            List<Point3DVal> closed = new List<Point3DVal>(vertices);
            closed.Add(vertices[0]);

            // For example, a triangle's three points reach the Polyline as four, the last equal to
            // the first.
            return new Polyline(closed);
        }
    }
}
