/*
 * Rebuilds the wet or dry display mesh of an AnalysisMesh so that lid polygons can be fanned into
 * triangles and cell windings flipped. Every vertex channel is re-attached as it is, and every
 * cell channel is re-attached by looking up each new cell's source cell. The file also routes
 * plane projections by coordinate frame. World or body vertex positions are gathered from faces
 * with a given classification, and from mixed-face vertices whose own classification matches, and
 * each is projected to its closest point on the plane.
 */
using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public static class AnalysisMeshHelper
    {
        /// <summary>
        /// The wet or dry mesh in body coordinates, as <see cref="AnalysisMesh.ExtractWetOrDryMeshData(bool, bool, bool)"/>.
        /// With convertLidsToTriangles the lids (faces on the free surface) are included and split
        /// into triangles fanned from their first vertex; with reverseNormals every cell is listed
        /// in reverse order, which turns its normal round. Cell channels follow their cells.
        /// </summary>
        public static MeshData ExtractWetOrDryMeshData(this AnalysisMesh aMesh, bool wetOrDry, bool reverseNormals, bool convertLidsToTriangles)
        {
            // The two-flag overload on AnalysisMesh does the extraction; the lid flag is passed on
            // so that lids are already in the data before they are split here.
            MeshData data = aMesh.ExtractWetOrDryMeshData(wetOrDry, convertLidsToTriangles);
            // With neither option set, the extracted data is already the answer, so the rebuild
            // below is skipped.
            if (!reverseNormals && !convertLidsToTriangles)
            {
                return data;
            }

            // Copied to a list so the classification of the cell being visited can be read by
            // position; index is kept in step with DisplayCells for this.
            var classification = new List<int>(data.DisplayCellIntegers["Classification"]);
            var cells = new List<IList<int>>();
            // parentCell[n] holds the source cell index of output cell n, which is what lets every
            // cell channel be expanded again after cells are split.
            var parentCell = new List<int>();
            int index = 0;
            foreach (var cell in data.DisplayCells)
            {
                var pieces = new List<IList<int>>();
                // Only cells with more than three vertices whose classification is Unknown are
                // fanned; triangles and all classified cells pass through whole.
                if (convertLidsToTriangles && cell.Count > 3 && classification[index] == (int)AnalysisClassification.Unknown)
                {
                    // Fans from vertex 0: a five-vertex cell [a,b,c,d,e] runs k = 1, 2, 3 and
                    // gives (a,b,c), (a,c,d), (a,d,e), that is Count - 2 triangles.
                    for (int k = 1; k + 1 < cell.Count; k++)
                    {
                        pieces.Add(new List<int> { cell[0], cell[k], cell[k + 1] });
                    }
                }
                else
                {
                    // A copy, so that reversing it below leaves the extracted cell list untouched.
                    pieces.Add(new List<int>(cell));
                }

                foreach (var piece in pieces)
                {
                    // Reversing the vertex order flips the winding, and so the direction of the
                    // face normal.
                    if (reverseNormals)
                    {
                        ((List<int>)piece).Reverse();
                    }
                    cells.Add(piece);
                    parentCell.Add(index);
                }
                index++;
            }

            // Splitting and reversing leave vertices unchanged, so vertex positions and all vertex
            // channels are carried across as they are.
            var result = new MeshData(data.DisplayVertices, cells);
            foreach (var pair in data.DisplayVertexScalars) result.AddVertexData(pair.Key, pair.Value);
            foreach (var pair in data.DisplayVertexIntegers) result.AddVertexData(pair.Key, pair.Value);
            foreach (var pair in data.DisplayVertexVectors) result.AddVertexData(pair.Key, pair.Value);
            foreach (var pair in data.DisplayCellScalars)
            {
                var values = new List<double>(pair.Value);
                // Each output cell takes its source cell's value, so a cell split into three
                // triangles gets that value three times.
                result.AddCellData(pair.Key, parentCell.Select(i => values[i]));
            }
            foreach (var pair in data.DisplayCellIntegers)
            {
                var values = new List<int>(pair.Value);
                result.AddCellData(pair.Key, parentCell.Select(i => values[i]));
            }
            foreach (var pair in data.DisplayCellVectors)
            {
                var values = new List<Vector3DVal>(pair.Value);
                // Only the channel named FaceNormal is negated when windings are reversed, so it
                // keeps matching the new vertex order; other vector channels are copied as they
                // are.
                result.AddCellData(pair.Key, parentCell.Select(i => reverseNormals && pair.Key == "FaceNormal" ? -1.0 * values[i] : values[i]));
            }

            return result;
        }

        public static IContour ProjectToPlane(AnalysisMesh aMesh, IPlane plane, AnalysisClassification classification, CoordinateFrame coordinateFrame)
        {
            // Dispatches on the frame; any frame other than World or Body gives null.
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
            // Body-frame vertex positions, indexed by the same vertex numbers that the faces'
            // VertexList entries use.
            IList<Point3DVal> bodyPointsOnPlane = aMesh.BodyPoints;
            IList<Point3DVal> projPoints = new List<Point3DVal>();
            for (int i = 0; i < aMesh.AnalysisFaces.Count; ++i)
            {
                if (aMesh.AnalysisFaces[i].Classification == classification)
                {
                    foreach (int j in aMesh.AnalysisFaces[i].VertexList)
                        projPoints.Add(plane.ClosestPointTo(bodyPointsOnPlane[j]));
                }
            }

            // Mixed faces straddle the classification, so their vertices are filtered one at a
            // time by each vertex's own AnalysisData classification rather than by the face's.
            for (int k = 0; k < aMesh.MixedFaces.Count; ++k)
            {
                foreach (int j in aMesh.MixedFaces[k].VertexList)
                {
                    if (aMesh.AnalysisData[j].Classification == classification)
                        projPoints.Add(plane.ClosestPointTo(bodyPointsOnPlane[j]));
                }
            }

            return null;
        }

        private static IContour ProjectWorldToPlane(AnalysisMesh aMesh, IPlane plane, AnalysisClassification classification)
        {
            // Same gathering as the body version, but from world-frame vertex positions.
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
