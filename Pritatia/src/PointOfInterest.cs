using System.ComponentModel;
using FenleLio.Geometry;
using Rhino;
using Rhino.FileIO;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia
{
    /// <summary>
    /// A point of interest kept with the document.
    /// </summary>
    public class PointOfInterest : IPointOfInterest
    {
        /// <summary>
        /// The same list serves for the object's whole life; neither Read method changes it.
        /// </summary>
        private readonly BindingList<FenleLio.ProductModel.I2dCurveSegment> downfloodOpenings = new BindingList<FenleLio.ProductModel.I2dCurveSegment>();

        public PointOfInterest()
        {
            // The defaults are an empty name, the origin, Calculate on and IsDownflood off.
            Name = string.Empty;
            BodyLocation = new Point3d();
            Calculate = true;
        }

        public PointOfInterest(string name, IPoint3d bodyLocation, bool calculate, bool isDownflood)
        {
            Name = name;
            BodyLocation = bodyLocation;
            Calculate = calculate;
            IsDownflood = isDownflood;
        }

        /// <summary>
        /// The location is copied into a new Point3d so the copy does not share it. Downflood
        /// openings are not copied.
        /// </summary>
        public PointOfInterest(IPointOfInterest other)
            : this(other.Name, new Point3d(other.BodyLocation), other.Calculate, other.IsDownflood)
        {
        }

        public bool Calculate { get; set; }

        public string Name { get; set; }

        public IPoint3d BodyLocation { get; set; }

        public bool IsDownflood { get; set; }

        public BindingList<FenleLio.ProductModel.I2dCurveSegment> DownfloodOpenings
        {
            get { return downfloodOpenings; }
        }

        /// <summary>
        /// Reads the point back as <see cref="PointOfInterestArchive.Write(IPointOfInterest, RhinoDoc, BinaryArchiveWriter, FileWriteOptions)"/> wrote it.
        /// </summary>
        public bool Read(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options, Pritatia.PlugIn.DocumentReadMode readMode)
        {
            archive.Read3dmChunkVersion(out int major, out int minor);
            // Only major version 1 is read.
            if (major != 1)
                return false;
            // The field order is name, Calculate, IsDownflood, then x, y, z.
            Name = archive.ReadString();
            Calculate = archive.ReadBool();
            IsDownflood = archive.ReadBool();
            // Fields are assigned as they are read, so a failed read can leave this point partly
            // changed.
            double x = archive.ReadDouble();
            double y = archive.ReadDouble();
            double z = archive.ReadDouble();
            BodyLocation = new Point3d(x, y, z);
            return !archive.ReadErrorOccured;
        }

        /// <summary>
        /// Reads the point through the host's older SDK, as <see cref="PointOfInterestArchive.Write(IPointOfInterest, MRhinoDoc, OnBinaryArchive, IRhinoFileWriteOptions)"/> wrote it.
        /// </summary>
        public bool Read(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, Pritatia.PlugIn.DocumentReadMode readMode)
        {
            int major = 0, minor = 0;
            string name = string.Empty;
            bool calculate = false, isDownflood = false;
            double x = 0, y = 0, z = 0;
            if (!archive.Read3dmChunkVersion(ref major, ref minor) || major != 1)
                return false;
            bool ok = archive.ReadString(ref name) && archive.ReadBool(ref calculate) && archive.ReadBool(ref isDownflood)
                && archive.ReadDouble(ref x) && archive.ReadDouble(ref y) && archive.ReadDouble(ref z);
            // Nothing is assigned until every read succeeds, so a failed read leaves the point
            // unchanged.
            if (!ok)
                return false;
            Name = name;
            Calculate = calculate;
            IsDownflood = isDownflood;
            BodyLocation = new Point3d(x, y, z);
            return true;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
