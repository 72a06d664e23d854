using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public static class AnalysisMeshHelper
    {
        public static IContour ProjectToPlane(AnalysisMesh aMesh, IPlane plane, AnalysisClassification classification, CoordinateFrame coordinateFrame)
        {
            // A frame other than World or Body gives null instead of throwing.
            switch (coordinateFrame)
            {
                case CoordinateFrame.World:
                    return ProjectWorldToPlane(aMesh, plane, classification);
                case CoordinateFrame.Body:
                    return ProjectBodyToPlane(aMesh, plane, classification);
                default:
                    return null;
            }
        }

        private static IContour ProjectBodyToPlane(AnalysisMesh aMesh, IPlane plane, AnalysisClassification classification)
        {
            // These are the mesh's body points; projection is done onto the plane without any
            // change of frame.
            IList<Point3DVal> bodyPointsOnPlane = aMesh.BodyPoints;
            IList<Point3DVal> projPoints = new List<Point3DVal>();
            // Whole faces of the requested classification add every vertex they have.
            for (int i = 0; i < aMesh.AnalysisFaces.Count; ++i)
            {
                if (aMesh.AnalysisFaces[i].Classification == classification)
                {
                    foreach (int j in aMesh.AnalysisFaces[i].VertexList)
                        projPoints.Add(plane.ClosestPointTo(bodyPointsOnPlane[j]));
                }
            }

            // Mixed faces straddle the boundary, so only those of their vertices that carry the
            // requested classification are projected.
            for (int k = 0; k < aMesh.MixedFaces.Count; ++k)
            {
                foreach (int j in aMesh.MixedFaces[k].VertexList)
                {
                    if (aMesh.AnalysisData[j].Classification == classification)
                        projPoints.Add(plane.ClosestPointTo(bodyPointsOnPlane[j]));
                }
            }

            // The projected points are gathered but not returned; callers always get null from
            // this path.
            return null;
        }

        private static IContour ProjectWorldToPlane(AnalysisMesh aMesh, IPlane plane, AnalysisClassification classification)
        {
            IList<Point3DVal> worldPointsOnPlane = aMesh.WorldPoints;

            IList<Point3DVal> projPoints = new List<Point3DVal>();
            for (int i = 0; i < aMesh.AnalysisFaces.Count; ++i)
            {
                if (aMesh.AnalysisFaces[i].Classification == classification)
                {
                    foreach (int j in aMesh.AnalysisFaces[i].VertexList)
                        projPoints.Add(plane.ClosestPointTo(worldPointsOnPlane[j]));
                }
            }

            for (int k = 0; k < aMesh.MixedFaces.Count; ++k)
            {
                foreach (int j in aMesh.MixedFaces[k].VertexList)
                {
                    if (aMesh.AnalysisData[j].Classification == classification)
                        projPoints.Add(plane.ClosestPointTo(worldPointsOnPlane[j]));
                }
            }

            return null;
        }
    }
}
