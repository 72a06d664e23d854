/*
 * Treats two homogeneous poles as a line segment and maps metapoles to one parameter along it. The
 * frame sits at the first pole, with its plane normal along the segment. The domain runs from 0 to
 * the second pole's frame-local Z. ProjectPoleOntoDomain uses a pole's local Z as its parameter,
 * and its local X and Y, mapped back out, as the offset.
 */
using System;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Math.Blossoming;

namespace FenleLio.Geometry
{
    public class LinearMetapoleString : MetapoleCollectionBase
    {
        public LinearMetapoleString()
        {
        }

        public LinearMetapoleString(HPoint ptA, HPoint ptB) : 
            base(new HPoint[] { ptA, ptB })
        {
            // Do nothing.
        }

        protected override void SetupFrameAndDomain()
        {
            var ptA = HPointConverter.ToPoint3DVal(_metapoles[0]);
            // Both poles must share a weight, so that their difference has weight 0. Otherwise
            // ToVector3DVal throws.
            var vB = HPointConverter.ToVector3DVal(_metapoles[1] - _metapoles[0]);
            var vN = Vector3DVal.Normalize(vB);

            _frame = new Axis2Placement(new Plane(ptA, vN).GetPlacement());
            var ptB = (ptA + vB) * _frame.Value.Inverse;
            var ptC = HPoint.New1D(0.0, 1.0);
            var ptD = HPoint.New1D(ptB.Z, 1.0);

            _domain = new Domain<HPoint>(new HPoint[] { ptC, ptD });
        }

        protected override HPoint ProjectPoleOntoDomain(HPoint polePt, out HPoint offset)
        {
            Point3DVal baseVec = HPointConverter.ToPoint3DVal(polePt) * _frame.Value.Inverse;

            offset = HPointConverter.FromVector3DVal(new Vector3DVal(baseVec.X, baseVec.Y, 0.0) * _frame.Value);

            return HPoint.New1D(baseVec.Z, 1.0);
        }
    }
}
