/*
 * Transforms a section's contours into the BVP frame, counts their panels and returns per-panel
 * lengths, BVP centers and normals flattened across contours. The constructor builds the frame
 * transforms, wraps each contour as a PotentialContour and checks that every panel center lies in
 * the section plane. The Aggregate methods read those contours in list order, so panel indices
 * match across the arrays they return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.ProductModel;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class holds computed stuff that helps to speed up the computation when doing a Strip Theory analysis.
    /// The strip is derived from a Body, basically, and then some data is computed and saved.
    /// </summary>
    public class StripTheorySectionBase
    {

        private IAxis2Placement _bvp2cg;
        private IAxis2Placement _bvp2world;
        private IAxis2Placement _bvp2body;

        private int _nPanels;
        private double _xLoc;

        private IList<PotentialContour> _contours;

        public StripTheorySectionBase(ISection section, IAxis2Placement toCG, IAxis2Placement toBVP = null, IAxis2Placement toWorld = null)
        {
            var toBody = toCG; // Body frame is defined as Body plc World, because comuptations are done at 0,0,0

            // A null toBVP falls back to a default placement, and a null toWorld falls back to the
            // BVP placement.
            var bvp = toBVP != null ? toBVP : new Axis2Placement();
            var world = toWorld != null ? toWorld : bvp;
            _bvp2body = bvp.Inverse;
            // Composes the inverse BVP placement with the body placement; the inverse of this
            // result is what each contour's geometry is transformed by below.
            _bvp2cg = new Axis2Placement(_bvp2body.Value * toBody.Value);
            _bvp2world = new Axis2Placement(_bvp2body.Value * world.Value);

            var bvp2cg = _bvp2cg.Inverse;

            _contours = new List<PotentialContour>();
            _nPanels = 0;
            // Section plane X in the body frame; every panel center must lie within 1E-8 of it, or
            // construction throws.
            _xLoc = section.PlaneConstant + toCG.Origin.X;
            foreach (var contour in section.Contours)
            {
                var g = contour.GetPlacedGeometry(toBody) as IContour;
                var pcon = new PotentialContour(g, HydrodynamicDeckCalculationType.NoModification, false, null);
                pcon.ComputeTransformedGeometry(bvp2cg);
                _contours.Add(pcon);

                // The panel count is the number of centers, summed over contours in order.
                _nPanels += pcon.Centers.Count;
                foreach (var c in pcon.Centers)
                {
                    if (Math.Abs(_xLoc - c.X) > 1E-8)
                    {
                        throw new InvalidOperationException("Error in StripTheorySectionBase constructor or the section is out of plane with the body frame.");
                    }
                }
            }
        }

        public int PanelCount
        {
            get { return _nPanels; }
        }

        public double X
        {
            get { return _xLoc; }
        }

        public IList<PotentialContour> PotentialContours
        {
            get { return _contours; }
        }

        public double[] GetAggregateLengths()
        {
            return _contours.SelectMany(x => x.Lengths).ToArray();
        }

        public Point3DVal[] GetAggregateBVPCenters()
        {
            return _contours.SelectMany(x => x.BvpCenters).ToArray();
        }

        /// <summary>
        /// Returns a 4 x PanelCount table: rows 0-2 hold the normal's X, Y and Z, and row 3 holds
        /// the X component of the Rx normal; scaled picks the Scaled variants. Panels are numbered
        /// consecutively across contours, so the second contour's first panel follows the first
        /// contour's last panel.
        /// </summary>
        public double[,] GetAggregateCGNormals(bool scaled = true)
        {
            var results = new double[4, _nPanels];
            int iPanel = 0;
            foreach (var con in _contours)
            {
                for (int jPanel = 0; jPanel < con.Lengths.Count; jPanel++)
                {
                    Vector3DVal normal;
                    Vector3DVal rx;
                    if (scaled)
                    {
                        normal = con.ScaledNormals[jPanel];
                        rx = con.ScaledRxNormals[jPanel];
                    }
                    else
                    {
                        normal = con.Normals[jPanel];
                        rx = con.RxNormals[jPanel];
                    }
                    results[0, iPanel] = normal.X;
                    results[1, iPanel] = normal.Y;
                    results[2, iPanel] = normal.Z;
                    results[3, iPanel] = rx.X;
                    iPanel++;
                }
            }
            return results;
        }

    }
}
