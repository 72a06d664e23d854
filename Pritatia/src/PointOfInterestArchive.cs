using Rhino;
using Rhino.FileIO;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia
{
    /// <summary>
    /// Writes points of interest to the document archive.
    /// </summary>
    public static class PointOfInterestArchive
    {
        /// <summary>
        /// Writes the point: name, flags and body location; <see cref="PointOfInterest.Read(RhinoDoc, BinaryArchiveReader, FileReadOptions, Pritatia.PlugIn.b0)"/> reads it back.
        /// </summary>
        public static bool Write(this IPointOfInterest point, RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
        {
            archive.Write3dmChunkVersion(1, 0);
            archive.WriteString(point.Name ?? string.Empty);
            archive.WriteBool(point.Calculate);
            archive.WriteBool(point.IsDownflood);
            archive.WriteDouble(point.BodyLocation.X);
            archive.WriteDouble(point.BodyLocation.Y);
            archive.WriteDouble(point.BodyLocation.Z);
            return true;
        }

        /// <summary>
        /// Writes the point through the host's older SDK, in the same layout as <see cref="Write(IPointOfInterest, RhinoDoc, BinaryArchiveWriter, FileWriteOptions)"/>.
        /// </summary>
        public static bool Write(this IPointOfInterest point, MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
        {
            return archive.Write3dmChunkVersion(1, 0)
                && archive.WriteString(point.Name ?? string.Empty)
                && archive.WriteBool(point.Calculate)
                && archive.WriteBool(point.IsDownflood)
                && archive.WriteDouble(point.BodyLocation.X)
                && archive.WriteDouble(point.BodyLocation.Y)
                && archive.WriteDouble(point.BodyLocation.Z);
        }
    }
}
