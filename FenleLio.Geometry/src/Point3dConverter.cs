using System.ComponentModel;
using FenleLio.Framework;

namespace FenleLio.Geometry
{
    /// <summary>
    /// A concrete <see cref="ExpandableObjectConverter"/> specific for 
    /// the Point3d class.
    /// </summary>
    public class Point3dConverter : Vector3dConverter
    {
    }
}
