using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using FenleLio.Geometry;

namespace Pritatia.Utilities
{
    /// <summary>
    /// Writes panel meshes as a GEO panel file: a title line, the panel count, then each
    /// quadrilateral panel as its four corner points (x y z), one per line.
    /// </summary>
    public static class PrecalGeoMesh
    {
        /// <summary>False (and no file) when a face is not a quadrilateral or the file cannot be written.</summary>
        public static bool WritePrecalGeoMesh(IList<IMesh> meshes, string title, string fileName)
        {
            if (meshes == null || string.IsNullOrEmpty(fileName))
                return false;
            CultureInfo invariant = CultureInfo.InvariantCulture;
            StringBuilder panels = new StringBuilder();
            int count = 0;
            foreach (IMesh item in meshes)
            {
                IMesh mesh = item;
                if (mesh == null)
                    return false;
                for (int f = 0; f < mesh.FaceListCount; f++)
                {
                    IList<int> face = mesh.GetFaceList(f);
                    if (face.Count != 4)
                        return false;
                    foreach (int index in face)
                    {
                        Point3DVal p = mesh[index];
                        panels.AppendLine(string.Format(invariant, "{0:R} {1:R} {2:R}", p.X, p.Y, p.Z));
                    }
                    count++;
                }
            }
            if (count == 0)
                return false;
            try
            {
                File.WriteAllText(fileName, (title ?? "") + Environment.NewLine + count.ToString(invariant) + Environment.NewLine + panels);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
