/*
 * A structured grid surface addressed by row and column, from which one row or column can be
 * extracted as a polyline.
 */
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface IRectangularMesh : ISurface
    {
        Point3DVal this[int row, int column] { get; set; }
        int RowCount { get; }
        int ColCount { get; }
        IPolyline ExtractRow(int row);
        IPolyline ExtractCol(int col);
    }
}
